/*
 * Parses extended status reports, either as one packet or, through CreateDual and CreateDualGen2,
 * as two packets built from the same raw packet. Each instance reads a 10-byte status block from
 * the payload. Only instances built with the tail flag go on to read RSSI and LQI, and the Gen2
 * type reads a product code and a functional code type after those. The dual factories build the
 * tail-less instance first and pass it to the second, which copies its tail values into it so both
 * report the same values.
 */
using System.Collections.Generic;
using System;

using CalvaVo;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion
{
    public class ExtendedStatusReceivedPacket : ParsedTransceiverReceivedPacket
    {
        public ExtendedStatusReceivedPacket(MeFramingPacket rawPacket) : this(rawPacket, readRssi: true, other: null) { }

        /// <summary>
        /// other may be null. When it is given, it receives the RSSI and LQI that this instance
        /// read.
        /// </summary>
        protected ExtendedStatusReceivedPacket(MeFramingPacket rawPacket, bool readRssi, ExtendedStatusReceivedPacket other) : base(rawPacket)
        {
            var stream = rawPacket.Payload;

            var statusData = new Byte[10];
            stream.Read(statusData, 0, statusData.Length);
            this.Status = Status.Parse(statusData);

            if (readRssi)
            {
                this.CC1101RSSI = (byte)stream.ReadByte();
                this.LQI = (byte)stream.ReadByte();
                if (other != null)
                {
                    other.CC1101RSSI = this.CC1101RSSI;
                    other.LQI = this.LQI;
                }
            }
        }

        public static IEnumerable<ParsedTransceiverReceivedPacket> CreateDual(MeFramingPacket rawPacket)
        {
            var modules = new List<ParsedTransceiverReceivedPacket>();

            // Built without the tail, so it reads only its status block; the second instance fills
            // in its RSSI and LQI below.
            var common = new ExtendedStatusReceivedPacket(rawPacket, false, null);

            modules.Add(common.AdjustSerialNumber(isFirst: true));
            modules.Add(new ExtendedStatusReceivedPacket(rawPacket, readRssi: true, other: common).AdjustSerialNumber(isFirst: false));

            return modules;
        }

        public Byte CC1101RSSI { get; set; }

        public Status Status { get; private set; }

        public Byte LQI { get; set; }
    }

    public class Gen2ExtendedStatusReceivedPacket : ExtendedStatusReceivedPacket
    {
        public Gen2ExtendedStatusReceivedPacket(MeFramingPacket rawPacket) : this(rawPacket, true, null) { }

        /// <summary>
        /// The base constructor runs first, so a tail-reading Gen2 instance consumes 14 bytes: 10
        /// status bytes, RSSI, LQI, product code and functional code type.
        /// </summary>
        protected Gen2ExtendedStatusReceivedPacket(MeFramingPacket rawPacket, bool readTail, Gen2ExtendedStatusReceivedPacket other) : base(rawPacket, readTail, other)
        {
            if (readTail)
            {
                var stream = rawPacket.Payload;
                this.ProductCode = (byte)stream.ReadByte();
                this.FunctionalCodeType = (byte)stream.ReadByte();
                if (other != null)
                {
                    other.ProductCode = this.ProductCode;
                    other.FunctionalCodeType = this.FunctionalCodeType;
                }
            }
        }

        public static IEnumerable<ParsedTransceiverReceivedPacket> CreateDualGen2(MeFramingPacket rawPacket)
        {
            var modules = new List<ParsedTransceiverReceivedPacket>();

            var common = new Gen2ExtendedStatusReceivedPacket(rawPacket, false, null);

            modules.Add(common.AdjustSerialNumber(isFirst: true));
            modules.Add(new Gen2ExtendedStatusReceivedPacket(rawPacket, readTail: true, other: common).AdjustSerialNumber(isFirst: false));

            return modules;
        }

        public byte FunctionalCodeType { get; set; }

        public byte ProductCode { get; set; }
    }
}
