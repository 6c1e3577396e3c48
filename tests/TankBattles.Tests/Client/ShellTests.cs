/*
 * Exercises the client shell against the meta server: start and login screens, registration,
 * logout, session takeover, saved login, the room lobby and audio settings. Each fact starts and
 * disposes its own GameClient, and most register a fresh account first. In lobby tests a second
 * connection (TestPlayer or OtherPlayer) plays the other side by sending lobby messages directly.
 * The client side is driven by clicks and typing and observed through GameApp state. Waits go
 * through Until, since server replies arrive in real time.
 */
using TankBattles.Client.Audio;
using TankBattles.Shared.Content;
using TankBattles.Shared.Protocol;
using TankBattles.Tests.Meta;
using UnityEngine.UIElements;
using Xunit;

namespace TankBattles.Tests.Client;

/// <summary>Start, login, rooms and settings, through GameApp as Bootstrap creates it.</summary>
[Collection(ClientCollection.Name)]
public sealed class ShellTests
{
    /// <summary>
    /// Supplies only the server URL; each fact builds its own client inside a using statement.
    /// </summary>
    readonly ClientMeta _meta;
    public ShellTests(ClientMeta meta) => _meta = meta;

    [Fact]
    public void StartShowsTheLoginScreen()
    {
        using var c = GameClient.Start(_meta.Url);
        Assert.True(c.HasText("Вход в игру"));
        Assert.NotNull(c.Button("РЕГИСТРАЦИЯ"));
        Assert.Null(c.App.Account);
    }

    [Fact]
    public void EscapeOnLoginAsksThenQuits()
    {
        using var c = GameClient.Start(_meta.Url);
        // Escape on the login screen must ask for confirmation, and confirming must set
        // Player.QuitRequested.
        UnityStandIn.InputInjection.Tap(UnityEngine.InputSystem.Key.Escape);
        c.Frames(2);
        Assert.True(c.HasText("Закрыть игру?"));
        c.Click("Выйти");
        Assert.True(UnityStandIn.Player.QuitRequested);
    }

    [Fact]
    public void RegisterOpensTheHangar_AnInvalidNicknameShowsTheRule()
    {
        using var c = GameClient.Start(_meta.Url);
        // A nickname containing a space is refused: the status must start with the length rule,
        // and no account may exist.
        c.SubmitLogin("a b", "secret1", register: true);
        c.Frames(3);
        Assert.StartsWith("Ник: от 3 до 24 символов", c.Status);
        Assert.Null(c.App.Account);

        var nick = GameClient.NewNick();
        var account = c.Register(nick);
        Assert.Equal(nick, account.Nickname);
        Assert.True(c.HasText(nick));
        // After registration, a vehicle the account owns must be preselected.
        Assert.Contains(account.Vehicles, v => v.VehicleId == c.App.SelectedVehicleId);
    }

    [Fact]
    public void LogOutReturnsToLogin_LogInOpensTheHangarAgain()
    {
        using var c = GameClient.Start(_meta.Url);
        var nick = c.Register().Nickname;

        // Logout takes a confirmation, then must drop the account and disconnect the lobby.
        c.Click("МЕНЮ");
        c.Click("Выход из аккаунта");
        c.Click("Выйти");
        c.Until(() => c.OnLogin, "login screen");
        Assert.Null(c.App.Account);
        Assert.False(c.App.Meta.LobbyConnected);

        // A wrong password must leave a status message and no account; the retry uses the password
        // that Register set.
        c.SubmitLogin(nick, "wrong-password", register: false);
        c.Until(() => c.Status != "", "refusal");
        Assert.Null(c.App.Account);
        c.SubmitLogin(nick, "secret1", register: false);
        c.Until(() => c.InHangar, "hangar");
        Assert.Equal(nick, c.App.Account.Nickname);
    }

    [Fact]
    public void LoginFromAnotherClientReturnsToLoginWithTheReason()
    {
        using var c = GameClient.Start(_meta.Url);
        var nick = c.Register().Nickname;
        // A second connection logging in with the same credentials and joining the lobby must push
        // this client back to login, with the reason in the status line.
        using var other = new TestPlayer(_meta.Url);
        c.Await(() => other.Meta.Login(nick, "secret1"));
        c.Await(() => other.Meta.ConnectLobby());
        c.Until(() => c.OnLogin, "login screen");
        Assert.Equal("Выполнен вход с другого клиента", c.Status);
        Assert.Null(c.App.Account);
    }

    [Fact]
    public void RememberedLoginResumesAtTheNextStart()
    {
        string nick;
        using (var first = GameClient.Start(_meta.Url))
            nick = first.Register().Nickname;

        // keepPrefs keeps the preferences the first client stored, so the saved login must reach
        // the hangar without typing.
        using var c = GameClient.Start(_meta.Url, keepPrefs: true);
        c.Until(() => c.InHangar, "hangar without typing");
        Assert.Equal(nick, c.App.Account.Nickname);
    }

    [Fact]
    public void RoomIsCreated_JoinedByASecondClient_ChattedIn_Left()
    {
        using var c = GameClient.Start(_meta.Url);
        var me = c.Register();
        c.Click("КОМНАТЫ");
        // The name field is found by its default prefix. Typing appends to it, so the expected
        // name is the default plus " custom".
        c.Type(c.All<TextField>().First(f => f.value.StartsWith("Комната ")), " custom");
        var dropdowns = c.All<DropdownField>();
        // Dropdowns in order: map, mode, team size. Index 1 must give Catalog.Maps[1], index 2
        // BattleModes.Assault and index 3 a team size of 4. The single toggle turns bots on, and
        // the typed password sets HasPassword.
        dropdowns[0].index = 1;
        dropdowns[1].index = 2;
        dropdowns[2].index = 3;
        c.Click(c.All<Toggle>().Single());
        c.Type(c.All<TextField>().Last(f => f.isPasswordField), "pw");

        // Another room appears: the list is rebuilt, and the form keeps what was typed.
        using var other = new OtherPlayer(c, _meta.Url);
        var otherRoom = "Комната " + GameClient.NewNick();
        // The other player's room forces a list rebuild while the form is filled. The tuple check
        // after creation proves the form kept everything; the other player leaves its room first.
        other.Player.Meta.SendLobby("createRoom", new CreateRoomRequest { Name = otherRoom, MapId = Catalog.Maps[0].Id, TeamSize = 1 });
        c.Until(() => c.HasText(otherRoom), "room list update");
        other.Player.Meta.SendLobby("leaveRoom", null);
        c.Click("СОЗДАТЬ");
        c.Until(() => c.App.Room != null, "own room");
        var room = c.App.Room;
        Assert.Equal(me.Id, room.OwnerId);
        Assert.Equal(("Комната " + me.Nickname + " custom", Catalog.Maps[1].Id, BattleModes.Assault, 4, true, true), (room.Name, room.MapId, room.Mode, room.TeamSize, room.Bots, room.HasPassword));

        other.Player.Meta.SendLobby("joinRoom", new JoinRoomRequest { RoomId = room.Id, Password = "pw" });
        c.Until(() => c.App.Room.Members.Count == 2, "second member");
        // The rooms tab title must carry the member count.
        Assert.True(c.HasTextStarting("КОМНАТЫ ·2"));

        var chat = c.All<TextField>().Last();
        c.Type(chat, "привет");
        c.Click("ОТПРАВИТЬ");
        // other.Wait blocks until the second player receives a chat event with this text, whose
        // sender must be this client's nickname.
        var line = other.Wait<ChatEvent>("chat", e => e.Text == "привет");
        Assert.Equal(me.Nickname, line.Nickname);
        other.Player.Meta.SendLobby("chat", new ChatRequest { Text = "к бою" });
        c.Until(() => c.All<Label>("chat__line").Any(l => l.text.EndsWith("к бою")), "chat line");
        // an account update rebuilds the tab: a draft in the chat field stays
        c.Type(c.All<TextField>().Last(), "черновик");
        // Installing the same account again triggers the rebuild that the draft must survive.
        c.App.SetAccount(c.App.Account);
        Assert.Equal("черновик", c.All<TextField>().Last().value);

        c.Click("ПОКИНУТЬ КОМНАТУ");
        c.Until(() => c.App.Room == null, "room left");
        // After leaving, the other player must remain as sole member, and this client's chat
        // history must be empty.
        other.Wait<RoomDto>("room", r => r.Members.Count == 1 && r.Members[0].AccountId == other.Account.Id);
        Assert.Empty(c.App.ChatHistory);
    }

    [Fact]
    public void RoomWithAPasswordIsJoinedFromTheList_AWrongPasswordShowsTheServersMessage()
    {
        using var c = GameClient.Start(_meta.Url);
        c.Register();
        using var owner = new OtherPlayer(c, _meta.Url);
        var name = "Комната " + GameClient.NewNick();
        owner.Player.Meta.SendLobby("createRoom", new CreateRoomRequest { Name = name, MapId = Catalog.Maps[0].Id, TeamSize = 2, Password = "tiger" });
        c.Click("КОМНАТЫ");
        // Password rooms are listed with a suffix after two spaces, so the row is matched by its
        // name prefix.
        c.Until(() => c.HasText(name + "  · с паролем"), "room in the list");

        c.Click(c.All<VisualElement>("list-row").First(r => r.Q<Label>().text.StartsWith(name)));
        var password = c.All<TextField>().First(f => f.isPasswordField);
        c.Type(password, "wrong");
        c.Click("ВОЙТИ В КОМНАТУ");
        // The server's refusal arrives as a toast, and no room may be joined. The password field
        // is looked up again before the retry.
        c.Until(() => c.Toasts.Contains("Неверный пароль"), "refusal");
        Assert.Null(c.App.Room);

        password = c.All<TextField>().First(f => f.isPasswordField);
        // Assigning value replaces the earlier wrong text, rather than appending to it as Type
        // does.
        password.value = "tiger";
        // A room appearing meanwhile keeps the typed password.
        var otherRoom = "Комната " + GameClient.NewNick();
        using var other = new OtherPlayer(c, _meta.Url);
        other.Player.Meta.SendLobby("createRoom", new CreateRoomRequest { Name = otherRoom, MapId = Catalog.Maps[0].Id, TeamSize = 1 });
        c.Until(() => c.HasText(otherRoom), "room list update");
        c.Click("ВОЙТИ В КОМНАТУ");
        c.Until(() => c.App.Room?.Name == name, "joined");
        Assert.Equal(owner.Account.Id, c.App.Room.OwnerId);
    }

    [Fact]
    public void MemberChangesVehicle_GetsReady_ChangesTeam_AndIsKickedWithANotice()
    {
        using var c = GameClient.Start(_meta.Url);
        var me = c.Register();
        using var owner = new OtherPlayer(c, _meta.Url);
        var name = "Комната " + GameClient.NewNick();
        owner.Player.Meta.SendLobby("createRoom", new CreateRoomRequest { Name = name, MapId = Catalog.Maps[0].Id, TeamSize = 2 });
        c.Click("КОМНАТЫ");
        c.Until(() => c.HasText(name), "room in the list");
        c.Click(c.All<VisualElement>("list-row").First(r => r.Q<Label>().text == name));
        c.Click("ВОЙТИ В КОМНАТУ");
        c.Until(() => c.App.Room?.Name == name, "joined");
        // Reads this player's entry from the latest room state on each call.
        RoomMemberDto Mine() => c.App.Room.Members.Single(m => m.AccountId == me.Id);
        Assert.Equal(c.App.SelectedVehicleId, Mine().VehicleId);

        var before = Mine().VehicleId;
        var vehicles = c.All<DropdownField>().Single();
        vehicles.index = 1 - vehicles.index; // «Ваша машина»: другая из двух
        // The dropdown change must reach the server and also move the hangar selection to the same
        // vehicle.
        c.Until(() => Mine().VehicleId != before, "vehicle changed");
        Assert.Equal(c.App.SelectedVehicleId, Mine().VehicleId);

        c.Click("ГОТОВ!");
        c.Until(() => Mine().Ready, "ready");
        int team = Mine().Team;
        // The team is compared with the one read after becoming ready.
        c.Click("ПЕРЕЙТИ");
        c.Until(() => Mine().Team != team, "other team");

        // A kick sent by the owner must drop the room on this client and leave a toast describing
        // it.
        owner.Player.Meta.SendLobby("kickMember", new KickMemberRequest { AccountId = me.Id });
        c.Until(() => c.App.Room == null, "kicked");
        Assert.Contains("исключил", c.Toasts);
    }

    [Fact]
    public void AudioSettingsPersist()
    {
        // Settings changed in the menu must survive this client's shutdown and be read back into
        // AudioBus at the next start with keepPrefs.
        using (var c = GameClient.Start(_meta.Url))
        {
            c.Register();
            c.Click("МЕНЮ");
            c.Click("Настройки");
            var master = c.All<Slider>().First(s => s.label == "Общая");
            master.value = 0.4f;
            c.All<Slider>().First(s => s.label == "Музыка").value = 0f;   // muted
            c.All<Toggle>().First(t => t.label == "Доклады экипажа голосом").value = false;
            c.Frames(1);
        }
        UnityEngine.PlayerPrefs.SetFloat("tb.audio.master", 1f); // not saved: the next start reads the file again
        using var again = GameClient.Start(_meta.Url, keepPrefs: true);
        // Master volume is compared to three decimal places.
        Assert.Equal(0.4f, AudioBus.Master, 3);
        Assert.Equal(0f, AudioBus.UserVolume(AudioBus.Group.Music));
        Assert.False(AudioBus.CrewVoice);
    }

    [Fact]
    public void TheHostProgramWithBattleIdIsTheBattleServerThatMetaStarts()
    {
        using var c = GameClient.Start(_meta.Url);
        c.Register();
        c.Click("КОМНАТЫ");
        c.All<DropdownField>()[2].index = 0; // один на один
        c.All<Toggle>().First(t => t.label == "Добить команды ботами").value = true;
        c.Click("СОЗДАТЬ");
        c.Until(() => c.App.Room != null, "own room");
        c.Click("В БОЙ!");
        // The assignment comes only after the battle server (UnityPlayer -battleId …) fetched its roster and reported ready.
        c.Until(() => c.App.HasAssignment, "battle assignment", 90);
    }
}
