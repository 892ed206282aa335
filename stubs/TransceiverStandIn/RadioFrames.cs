// Stands in for: the byte layout an Orion radio transceiver uses on its host link (TCP 1533),
// as the program's TransceiverProtocol, MeFramingPacket, KeepAliveFramingPacket, CeFramingPacket
// and TCommandGenerator read and write it.
using System;
using System.Collections.Generic;
using System.IO;

namespace TransceiverStandIn
{
    /// <summary>
    /// Frames the transceiver sends and the commands it reads.
    /// ME message: 'R' 00 L dest(u32) source(u32) type payload RSSI CS channel, L = 9 + payload,
    /// CS = low byte of the sum of every byte before it.
    /// Keep-alive: 'K' 00 L then L bytes. CE message: 'C' 00 L payload CS.
    /// </summary>
    public static class RadioFrames
    {
        public static readonly byte[] MeHeader = { 0x52, 0x00 };
        public static readonly byte[] KeepAliveHeader = { 0x4B, 0x00 };
        public static readonly byte[] CeHeader = { 0x43, 0x00 };

        public static byte Sum(IEnumerable<byte> bytes)
        {
            byte sum = 0;
            foreach (var b in bytes) sum += b;
            return sum;
        }

        public static byte[] Me(uint destination, uint source, byte type, byte[] payload, byte rssi, byte channel)
        {
            var ms = new MemoryStream();
            ms.Write(MeHeader, 0, MeHeader.Length);
            ms.WriteByte((byte)(9 + payload.Length));
            WriteU32(ms, destination);
            WriteU32(ms, source);
            ms.WriteByte(type);
            ms.Write(payload, 0, payload.Length);
            ms.WriteByte(rssi);
            ms.WriteByte(Sum(ms.ToArray()));
            ms.WriteByte(channel);
            return ms.ToArray();
        }

        public static byte[] KeepAlive()
        {
            return new byte[] { KeepAliveHeader[0], KeepAliveHeader[1], 0 };
        }

        public static byte[] Ce(byte[] payload)
        {
            var ms = new MemoryStream();
            ms.Write(CeHeader, 0, CeHeader.Length);
            ms.WriteByte((byte)payload.Length);
            ms.Write(payload, 0, payload.Length);
            ms.WriteByte(Sum(ms.ToArray()));
            return ms.ToArray();
        }

        public static void WriteU16(Stream s, ushort v) { s.WriteByte((byte)v); s.WriteByte((byte)(v >> 8)); }
        public static void WriteU24(Stream s, uint v) { s.WriteByte((byte)v); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)(v >> 16)); }
        public static void WriteU32(Stream s, uint v) { WriteU16(s, (ushort)v); WriteU16(s, (ushort)(v >> 16)); }
        public static uint ReadU32(byte[] b, int i) { return (uint)(b[i] | b[i + 1] << 8 | b[i + 2] << 16 | b[i + 3] << 24); }
        public static ushort ReadU16(byte[] b, int i) { return (ushort)(b[i] | b[i + 1] << 8); }

        /// <summary>Seconds since 2000-01-01 UTC (the program's OrionMeTime).</summary>
        public static uint OrionMeTime(DateTime utc)
        {
            return (uint)(utc - new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }
    }

    /// <summary>
    /// One command read from the program. Kind 'T' (endpoint command: Destination, Type, Payload),
    /// 'C' channel setup, 'R' queue resize, 0xB4 transceiver bootload (Type = opcode).
    /// </summary>
    public class HostCommand
    {
        public byte Kind;
        public uint Destination;
        public byte Type;
        public byte[] Payload = new byte[0];
        public byte[] Raw;
        public bool ChecksumOk;

        /// <summary>
        /// Reads the next command; null at the end of the stream. Bytes that start no command are
        /// skipped.
        /// </summary>
        public static HostCommand Read(Stream input)
        {
            while (true)
            {
                var first = input.ReadByte();
                if (first < 0) return null;
                var raw = new List<byte> { (byte)first };
                switch (first)
                {
                    case 0x54: // 'T' 00 L data(L) CS CR
                        {
                            if (!Take(input, raw, 2)) return null;
                            int length = raw[2];
                            if (!Take(input, raw, length + 2)) return null;
                            var cmd = Finish((byte)first, raw, raw.Count - 2);
                            if (length >= 9)
                            {
                                cmd.Destination = RadioFrames.ReadU32(cmd.Raw, 3);
                                cmd.Type = cmd.Raw[11];
                                cmd.Payload = Slice(cmd.Raw, 12, length - 9);
                            }
                            return cmd;
                        }
                    case 0x43: // 'C' L channels(L-2) CS CR
                        {
                            if (!Take(input, raw, 1)) return null;
                            if (!Take(input, raw, Math.Max(raw[1], (byte)2))) return null;
                            var cmd = Finish((byte)first, raw, raw.Count - 2);
                            cmd.Payload = Slice(cmd.Raw, 2, raw.Count - 4);
                            return cmd;
                        }
                    case 0x52: // 'R' L data(L-1) CS CR
                    case 0xB4: // B4 L opcode+data(L-1) CS CR
                        {
                            if (!Take(input, raw, 1)) return null;
                            if (!Take(input, raw, Math.Max(raw[1], (byte)1) + 1)) return null;
                            var cmd = Finish((byte)first, raw, raw.Count - 2);
                            if (first == 0xB4) cmd.Type = raw[2];
                            return cmd;
                        }
                }
            }
        }

        private static HostCommand Finish(byte kind, List<byte> raw, int checksumIndex)
        {
            var bytes = raw.ToArray();
            return new HostCommand
            {
                Kind = kind,
                Raw = bytes,
                ChecksumOk = RadioFrames.Sum(Slice(bytes, 0, checksumIndex)) == bytes[checksumIndex]
            };
        }

        private static bool Take(Stream input, List<byte> raw, int count)
        {
            for (int i = 0; i < count; i++)
            {
                var b = input.ReadByte();
                if (b < 0) return false;
                raw.Add((byte)b);
            }
            return true;
        }

        private static byte[] Slice(byte[] b, int offset, int count)
        {
            var r = new byte[Math.Max(0, Math.Min(count, b.Length - offset))];
            Array.Copy(b, offset, r, 0, r.Length);
            return r;
        }
    }
}
