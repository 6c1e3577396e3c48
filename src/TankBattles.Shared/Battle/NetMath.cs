namespace TankBattles.Shared.Battle;

using System;
using System.Numerics;
using LiteNetLib.Utils;

/// <summary>Vector and rotation packing for the battle protocol: full floats for the own vehicle, quantized
/// forms for remote vehicles (position 7 bytes, rotation 6, velocity 4, angle 2). Every Get reads exactly what
/// its Put wrote.</summary>
public static class NetMath
{
    /// <summary>Margin of the position range past the map's half size: walls, slopes and falls.</summary>
    public const float PositionMargin = 16f;
    /// <summary>Velocity range of <see cref="PutVelocity32"/>, m/s.</summary>
    public const float MaxVelocity = 64f;

    // ---------------------------------------------------------------- full precision

    /// <summary>12 bytes.</summary>
    public static void Put(NetDataWriter w, Vector3 v)
    {
        w.Put(v.X);
        w.Put(v.Y);
        w.Put(v.Z);
    }

    public static Vector3 GetVector3(NetDataReader r) => new Vector3(r.GetFloat(), r.GetFloat(), r.GetFloat());

    /// <summary>16 bytes.</summary>
    public static void Put(NetDataWriter w, Quaternion q)
    {
        w.Put(q.X);
        w.Put(q.Y);
        w.Put(q.Z);
        w.Put(q.W);
    }

    public static Quaternion GetQuaternion(NetDataReader r) => new Quaternion(r.GetFloat(), r.GetFloat(), r.GetFloat(), r.GetFloat());

    // ---------------------------------------------------------------- position: 56 bits

    /// <summary>The position range sent in the welcome message for a map of the given half size.</summary>
    public static float PositionHalfSizeFor(float mapHalfSize) => mapHalfSize + PositionMargin;

    /// <summary>7 bytes: x and z in 20 bits each, y in 16 bits, each over [−h, h] and clamped.</summary>
    public static void PutPosition56(NetDataWriter w, Vector3 p, float halfSize)
    {
        ulong x = Quantize(p.X, halfSize, 20), y = Quantize(p.Y, halfSize, 16), z = Quantize(p.Z, halfSize, 20);
        ulong bits = x | (z << 20) | (y << 40);
        for (int i = 0; i < 7; i++) w.Put((byte)(bits >> (8 * i)));
    }

    public static Vector3 GetPosition56(NetDataReader r, float halfSize)
    {
        ulong bits = 0;
        for (int i = 0; i < 7; i++) bits |= (ulong)r.GetByte() << (8 * i);
        return new Vector3(
            Dequantize(bits & 0xFFFFF, halfSize, 20),
            Dequantize((bits >> 40) & 0xFFFF, halfSize, 16),
            Dequantize((bits >> 20) & 0xFFFFF, halfSize, 20));
    }

    // ---------------------------------------------------------------- rotation: 48 bits

    private const float SmallestThreeRange = 0.70710678f;   // |component| ≤ 1/√2 when it is not the largest

    /// <summary>6 bytes, smallest-three: the index of the largest component in 2 bits, the other three in
    /// 15 bits each; the largest is made positive and rebuilt from the unit length.</summary>
    public static void PutRotation48(NetDataWriter w, Quaternion q)
    {
        q = Quaternion.Normalize(q);
        float[] c = { q.X, q.Y, q.Z, q.W };
        int largest = 0;
        for (int i = 1; i < 4; i++)
            if (Math.Abs(c[i]) > Math.Abs(c[largest])) largest = i;
        float sign = c[largest] < 0f ? -1f : 1f;
        ulong bits = (ulong)largest;
        int shift = 2;
        for (int i = 0; i < 4; i++)
        {
            if (i == largest) continue;
            bits |= Quantize(c[i] * sign, SmallestThreeRange, 15) << shift;
            shift += 15;
        }
        for (int i = 0; i < 6; i++) w.Put((byte)(bits >> (8 * i)));
    }

    public static Quaternion GetRotation48(NetDataReader r)
    {
        ulong bits = 0;
        for (int i = 0; i < 6; i++) bits |= (ulong)r.GetByte() << (8 * i);
        int largest = (int)(bits & 0b11);
        var c = new float[4];
        float sum = 0f;
        int shift = 2;
        for (int i = 0; i < 4; i++)
        {
            if (i == largest) continue;
            c[i] = Dequantize((bits >> shift) & 0x7FFF, SmallestThreeRange, 15);
            sum += c[i] * c[i];
            shift += 15;
        }
        c[largest] = MathF.Sqrt(Math.Max(0f, 1f - sum));
        return Quaternion.Normalize(new Quaternion(c[0], c[1], c[2], c[3]));
    }

    // ---------------------------------------------------------------- velocity: 32 bits

    /// <summary>4 bytes: x 11 bits, y 10 bits, z 11 bits over ±64 m/s, clamped.</summary>
    public static void PutVelocity32(NetDataWriter w, Vector3 v)
    {
        uint bits = (uint)Quantize(v.X, MaxVelocity, 11)
                    | ((uint)Quantize(v.Y, MaxVelocity, 10) << 11)
                    | ((uint)Quantize(v.Z, MaxVelocity, 11) << 21);
        w.Put(bits);
    }

    public static Vector3 GetVelocity32(NetDataReader r)
    {
        uint bits = r.GetUInt();
        return new Vector3(
            Dequantize(bits & 0x7FF, MaxVelocity, 11),
            Dequantize((bits >> 11) & 0x3FF, MaxVelocity, 10),
            Dequantize((bits >> 21) & 0x7FF, MaxVelocity, 11));
    }

    // ---------------------------------------------------------------- angles: 16 bits

    /// <summary>Any angle in degrees, wrapped to [0, 360), in 1/65536 turns.</summary>
    public static ushort AngleToUShort(float deg)
    {
        double turns = deg / 360.0;
        turns -= Math.Floor(turns);
        return (ushort)((int)Math.Round(turns * 65536.0) & 0xFFFF);
    }

    public static float UShortToAngle(ushort value) => value * (360f / 65536f);

    // ---------------------------------------------------------------- helpers

    /// <summary>Maps [−range, range] onto 0 … 2^bits − 1, clamped, rounding to the nearest step.</summary>
    private static ulong Quantize(float value, float range, int bits)
    {
        uint max = (1u << bits) - 1;
        float t = (Math.Max(-range, Math.Min(range, value)) + range) / (2f * range);
        if (float.IsNaN(t)) t = 0.5f;
        return (ulong)Math.Min(max, (uint)Math.Round(t * max));
    }

    private static float Dequantize(ulong q, float range, int bits)
    {
        uint max = (1u << bits) - 1;
        return (float)q / max * 2f * range - range;
    }
}
