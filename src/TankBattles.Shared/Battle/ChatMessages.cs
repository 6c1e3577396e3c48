using LiteNetLib.Utils;
using TankBattles.Shared.Content;

namespace TankBattles.Shared.Battle
{
    /// <summary>
    /// One in-battle communication message fanned out to the clients: plain chat on a channel,
    /// or a quick command with a target marker, a map cell and a numeric value.
    /// </summary>
    public struct ChatMsg
    {
        public const byte NoTarget = 255;
        public const byte NoCell = 255;

        public byte Sender;
        public ChatChannel Channel;
        public ChatKind Kind;
        public QuickCommand Command;
        public byte Target;            // marker, or NoTarget
        public byte Cell;              // packed map cell, or NoCell
        public ushort Value;           // numeric value
        public string Text;            // plain chat only

        public void Write(NetDataWriter w)
        {
            w.Put((byte)BattleMsg.Chat);
            w.Put(Sender);
            w.Put((byte)Channel);
            w.Put((byte)Kind);
            w.Put((byte)Command);
            w.Put(Target);
            w.Put(Cell);
            w.Put(Value);
            w.Put(Text ?? "", 0);
        }

        public static ChatMsg Read(NetDataReader r)
            => new ChatMsg
            {
                Sender = r.GetByte(),
                Channel = (ChatChannel)r.GetByte(),
                Kind = (ChatKind)r.GetByte(),
                Command = (QuickCommand)r.GetByte(),
                Target = r.GetByte(),
                Cell = r.GetByte(),
                Value = r.GetUShort(),
                Text = r.GetString(),
            };
    }

    /// <summary>The client's send (BattleMsg.ChatSend): the wire twin of the fan-out's header.</summary>
    public struct ChatSendMsg
    {
        public ChatChannel Channel;
        public ChatKind Kind;
        public QuickCommand Command;
        public byte Target;
        public byte Cell;
        public string Text;

        public void Write(NetDataWriter w)
        {
            w.Put((byte)BattleMsg.ChatSend);
            w.Put((byte)Channel);
            w.Put((byte)Kind);
            w.Put((byte)Command);
            w.Put(Target);
            w.Put(Cell);
            w.Put(Text ?? "", 200);
        }

        public static bool TryRead(NetDataReader r, out ChatSendMsg msg)
        {
            msg = default;
            if (r.AvailableBytes < 5) return false;
            msg.Channel = (ChatChannel)r.GetByte();
            msg.Kind = (ChatKind)r.GetByte();
            msg.Command = (QuickCommand)r.GetByte();
            msg.Target = r.GetByte();
            msg.Cell = r.GetByte();
            return r.TryGetString(out msg.Text);
        }
    }
}
