/*
 * Drives a meter endpoint over an infrared serial link, one request and one response per call, all
 * through the shared comLayer. Most getters and setters build an OrionCeIRRequest, write a
 * two-byte little-endian address, two zero bytes and a byte count or value, then parse the
 * response stream: Get methods mostly use message type 8 and Set methods message type 9. The
 * profile download is layered: GetProfileReads gathers the clock, status and count and may split
 * the job in two; CaptureProfileReads pulls CRC-checked frames and re-requests the bad ones;
 * ParseCeProfileFrame turns frame bytes into dated reads. Dispose releases the comLayer, so no
 * request should follow it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using CalvaVo.FieldSoftware.Communications;
using System.Security.Cryptography;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Each instance wraps one ISuspendedCommunications layer that it configures on construction
    /// and releases on Dispose.
    /// </summary>
    public class OrionCeIRCommunications : IOrionCeIRCommunications
    {
        /// <summary>
        /// Shared by every request in the class; set to null by Dispose(true), after which any
        /// further request fails.
        /// </summary>
        private ISuspendedCommunications comLayer;

        /// <summary>
        /// Installs a wake-up sender and a wake-up delay on the injected layer, so the caller's
        /// layer is changed, not copied.
        /// </summary>
        public OrionCeIRCommunications (ISuspendedCommunications comLayer)
        {
            this.comLayer = comLayer;
            this.comLayer.WakeupSender = new OrionCeWakeUpSender ();
            this.comLayer.WakeupDelay = 1000;
        }

        /// <summary>
        /// Passes false so the finalizer never touches comLayer, another managed object that may
        /// already have been finalized.
        /// </summary>
        ~OrionCeIRCommunications ()
        {
            Dispose (false);
        }

        /// <summary>
        /// The Disposed flag makes repeat calls no-ops; comLayer is released only on an explicit
        /// Dispose, never from the finalizer.
        /// </summary>
        protected virtual void Dispose (bool disposing)
        {
            if ( !Disposed ) {
                if (disposing) {
                    comLayer.SafeDispose ();
                    comLayer = null;
                }

                Disposed = true;
            }
        }

        protected bool Disposed { get; private set; }

        /// <summary>
        /// Creates the OrionCeIRCommunications interface using the defaults for this instrument.
        /// </summary>
        /// <returns></returns>
        public static IOrionCeIRCommunications Create (string port)
        {
            // Serial settings are 9600 baud, no parity, 8 data bits and one stop bit on the given
            // port name.
            IOrionCeIRCommunications ops = new OrionCeIRCommunications (
                                               new ConfiguredRawIRSerialCommunications (port,
                                                       9600,
                                                       Parity.None,
                                                       8,
                                                       StopBits.One));

            return ops;
        }

        public OperatingMode GetOperatingMode (EndpointType endpointType, uint serialNumber)
        {
            OrionCeIRRequest req = new OrionCeIRRequest (comLayer, 3);

            req.MessageType = 8;
            var stream = req.GetRequestStream ();
            // Reads one byte at address 0x219, the address that StartRadio and StopRadio write;
            // the final byte of each read request matches the number of bytes the method then
            // reads back.
            stream.WriteLittleEndian ((ushort)0x219);
            stream.WriteByte (0);
            stream.WriteByte (0);
            stream.WriteByte (1);

            IResponse res = req.GetResponse ();

            Stream n = res.GetResponseStream ();
            byte operatingMode = (byte)n.ReadByte ();
            // Only the low nibble is used in the first branch; the second branch also tests bit 7
            // of the full byte.
            byte operatingMode2 = (byte)(operatingMode & ((byte)(0x0F)));
           
            OperatingMode result = OperatingMode.Unknown;

            // Every endpoint except GasIntegral units numbered 80000000 and above decodes the low
            // nibble: 0x18 gives nibble 8 and WakeOnComsumption, 0x00 gives MobileMode, 0x03 has
            // bit 0 set and gives SleepMode, and 0x06 matches nothing and stays Unknown.
            if (endpointType != EndpointType.GasIntegral || serialNumber < 80000000) {
                if (operatingMode2 == 0x08) {
                    result = OperatingMode.WakeOnComsumption;
                } else if (operatingMode2 == 0) {
                    result = OperatingMode.MobileMode;
                } else if ((operatingMode2 & 0x01) == 0x01) {
                    result = OperatingMode.SleepMode;
                }
            } else {
                // Here bit 7 matters: 0x88 gives WakeOnComsumption, while 0x08 (bit 3 without bit
                // 7) gives SleepMode, although the first branch maps that same 0x08 to
                // WakeOnComsumption.
                if ((operatingMode & 0x88) == 0x88) {
                    result = OperatingMode.WakeOnComsumption;
                } else if ((operatingMode & ((byte)(0x0F))) == 0) {
                    result = OperatingMode.MobileMode;
                } else if ((operatingMode & 0x88) == 0x08) {
                    result = OperatingMode.SleepMode;
                }

            }
            return result;
        }

        /// <summary>
        /// Gets whether or not an instrument is a capable of profiling.
        /// </summary>
        /// <returns>True if the instrument is capable of profiling, otherwise, false.</returns>
        public bool GetProfilingAbility ()
        {
            OrionCeIRRequest req = new OrionCeIRRequest (comLayer, 3);

            req.MessageType = 8;

            var stream = req.GetRequestStream ();
            stream.WriteLittleEndian ((ushort)0x21B);
            stream.WriteByte (0);
            stream.WriteByte (0);
            stream.WriteByte (1);

            IResponse res = req.GetResponse ();
            Stream n = res.GetResponseStream ();
            int dd = n.ReadByte ();

            // Only the top bit of the byte at 0x21B counts: 0x80 or 0xFF give true, 0x7F gives
            // false.
            return (dd & 0x80) == 0x80;
        }

        public ushort GetProfileInterval ()
        {
            // Sends the same type 12 request body (1, 0, 0, 0) as GetProfileReadsCount; the two
            // methods read different offsets of the reply.
            OrionCeIRRequest req = new OrionCeIRRequest (comLayer, 7);

            req.MessageType = 12;

            var stream = req.GetRequestStream ();
            stream.WriteByte (1);
            stream.WriteByte (0);
            stream.WriteByte (0);
            stream.WriteByte (0);

            IResponse res = req.GetResponse ();

            Stream n = res.GetResponseStream ();

            // Skips the first reply byte, so the interval is taken from reply bytes 1 and 2.
            n.Seek (1, SeekOrigin.Current);

            ushort frequency = n.ReadLittleEndianUInt16 ();
            // Drops the top four flag bits that SetProfileInterval sets: bytes 0x68, 0x81 read as
            // 0x8168 and yield 0x168, which is 360.
            frequency &= 0x0FFF;
            return frequency;
        }

        public IEnumerable<OrionProfileRead> GetProfileReads (int days, ushort interval, int rollOver)
        {
            return GetProfileReads (days, interval, rollOver, new EmptyProgressReporter ());
        }

        public IEnumerable<OrionProfileRead> GetProfileReads (int days, ushort interval, int rollOver, IProgressReporter reporter)
        {
            // Progress starts at 0; MaxProgress is only set once the number of reads to fetch is
            // known.
            reporter.Progress = 0;

            IList<OrionProfileRead> list = null;

            OrionCeIRRequest req = new OrionCeIRRequest (comLayer, 4);

            req.MessageType = 8;

            var stream = req.GetRequestStream ();
            stream.WriteLittleEndian ((ushort)0x2FC);
            stream.WriteByte (0);
            stream.WriteByte (0);
            stream.WriteByte (2);

            // The two bytes at 0x2FC drive the split-download test and the segment arithmetic
            // below.
            Stream s = req.GetResponse ().GetResponseStream ();

            ushort dst = s.ReadLittleEndianUInt16 ();

            req = new OrionCeIRRequest (comLayer, 8);

            req.MessageType = 8;

            stream = req.GetRequestStream ();
            stream.WriteLittleEndian ((ushort)0x213);
            stream.WriteByte (0);
            stream.WriteByte (0);
            stream.WriteByte (6);

            s = req.GetResponse ().GetResponseStream ();
            // Six bytes from 0x213: the first holds the status bits that are tested and
            // temporarily cleared below, the next four are skipped, and the sixth is used as a
            // minute value.
            byte year4 = (byte)s.ReadByte ();
            s.Seek (4, SeekOrigin.Current);
            byte minute = (byte)s.ReadByte ();

            req = new OrionCeIRRequest (comLayer, 4);

            req.MessageType = 8;

            stream = req.GetRequestStream ();
            stream.WriteLittleEndian ((ushort)0x21C);
            stream.WriteByte (0);
            stream.WriteByte (0);
            stream.WriteByte (2);

            s = req.GetResponse ().GetResponseStream ();
            ushort dsta = s.ReadLittleEndianUInt16 ();

            // The newest read is dated UTC now minus the minute count from 0x21C, truncated to a
            // whole minute; every read's date is counted back from this.
            var time = DateTime.UtcNow.AddMinutes (dsta * -1);
            time = new DateTime (time.Year, time.Month, time.Day, time.Hour, time.Minute, 0);

            ushort all = GetProfileReadsCount ();
            ushort actual = all;

            // A days value of -1 fetches every stored read; otherwise the count is 1440 * days /
            // interval, used only if smaller, e.g. 2 days at 60 minutes gives 48.
            if (days != -1) {
                ushort d = (ushort)(1440 * days / interval);
                if (d < all) {
                    actual = d;
                }
            }

            reporter.Canceled = false;
            reporter.MaxProgress = actual;
            // Takes the two-segment path only when status bit 0x40, bit 0x200 of dst and at least
            // one of dst's top two bits are all set; otherwise a single capture fetches every
            // read.
            if ((year4 & 0x40) == 0x40
                && (dst & 0x200) == 0x200 
                && (dst & 0xC000)>0) {
                // The two-bit fields give 0, 21, 42 or 63, with 63 capped at 42; pnd comes the
                // same way from bits 12 and 13.
                int pro = ((dst >> 14) & 0x03) * 21;
                if (pro > 42) {
                    pro = 42;
                }
                int pnd = ((dst >> 12) & 0x03) * 21;
                if (pnd > 42) {
                    pnd = 42;
                }
                int fr = dst & 0x1FF;
                int te = minute / 3;
                int tc = 21 * ((dst >> 11) & 0x01);
                int seven = 0;

                ushort actual1 = actual;
                ushort all2 = actual;
                // First-segment limit, e.g. dst 0x5205 and minute 30: pro 21, pnd 21, fr 5, te 10,
                // tc 0, so 4*21 + 10 + 0 + 21*511 = 10825; a request for 500 reads stays in this
                // segment.
                int minusd = ((fr - 1) * pnd) + te + tc + (pro * 511);
                if (actual > minusd) {
                    actual1 = (ushort)minusd;
                    all2 = (ushort)minusd;
                }
                // Bit 0x40 of the status stays cleared only while the first segment is captured;
                // the finally block writes the original byte back even if the capture throws.
                SetStatus ((byte)(year4 & ~0x40));
                try {
                    list = CaptureProfileReads (actual1, all2, interval, rollOver, reporter, seven, time);
                } finally {
                    SetStatus (year4);
                }

                // What the first segment did not cover; zero when the first limit was not reached,
                // in which case the second capture is skipped.
                all2 = (ushort)(actual - all2);
                if (!reporter.Canceled && all2 > 0) {
                    // The second segment starts pro * 511 reads below the total, and its count is
                    // capped by that start minus the non-pro part of the limit.
                    actual1 = (ushort)(all - (pro * 511));
                    int minusfour = actual1 - (((fr - 1) * pnd) + te + tc);
                    if (all2 > minusfour) {
                        all2 = (ushort)minusfour;
                    }
                    // The index offset actual - minusfour shifts these reads' dates back past the
                    // first segment, and their reads are appended after it.
                    IList<OrionProfileRead> four = CaptureProfileReads (actual1, all2, interval, rollOver, reporter, actual - minusfour, time);
                    four.ForEach (list.Add);
                }
            } else {
                list = CaptureProfileReads (actual, actual, interval, rollOver, reporter, time);
            }

            // A short or long total, from a cancel or frames that never came back valid, yields
            // null instead of a partial list.
            if (list.Count != actual) {
                return null;
            }
            return list;
        }

        public ushort GetProfileReadsCount ()
        {
            OrionCeIRRequest req = new OrionCeIRRequest (comLayer, 7);

            req.MessageType = 12;

            var stream = req.GetRequestStream ();
            stream.WriteByte (1);
            stream.WriteByte (0);
            stream.WriteByte (0);
            stream.WriteByte (0);

            IResponse res = req.GetResponse ();

            Stream n = res.GetResponseStream ();

            // Skips three reply bytes, so the count comes from reply bytes 3 and 4 of the same
            // reply layout that GetProfileInterval uses.
            n.Seek (3, SeekOrigin.Current);

            ushort reads = n.ReadLittleEndianUInt16 ();

            return reads;
        }

        public uint GetReading (EndpointType endpointType)
        {
            OrionCeIRRequest req = new OrionCeIRRequest (comLayer, 12);

            // Message type 1 with an empty body; GetSerialNumber sends the same request and reads
            // other offsets of the reply.
            req.MessageType = 1;

            Stream n = req.GetResponse ().GetResponseStream ();

            n.Seek (6, SeekOrigin.Current);

            // The reading is the 24-bit little-endian value at reply offset 6; for WMM the byte
            // after it becomes bits 24 to 31.
            uint reading = n.ReadLittleEndianUInt24 ();

            if (endpointType == EndpointType.WMM) {
                reading |= (uint)n.ReadByte () << 24;
            }

            return reading;
        }

        public byte GetReadingRatioDenominator ()
        {
            OrionCeIRRequest req = new OrionCeIRRequest (comLayer, 3);
            req.MessageType = 8;
            var stream = req.GetRequestStream ();
            stream.WriteLittleEndian ((ushort)0x27B);
            stream.WriteByte (0);
            stream.WriteByte (0);
            stream.WriteByte (1);

            Stream n = req.GetResponse ().GetResponseStream ();

            return (byte)n.ReadByte ();
        }

        public byte GetReadingRatioNumerator ()
        {
            OrionCeIRRequest req = new OrionCeIRRequest (comLayer, 3);

            req.MessageType = 8;

            var stream = req.GetRequestStream ();
            stream.WriteLittleEndian ((ushort)0x27A);
            stream.WriteByte (0);
            stream.WriteByte (0);
            stream.WriteByte (1);

            Stream n = req.GetResponse ().GetResponseStream ();

            return (byte)n.ReadByte ();
        }

        public uint GetReadingRollover ()
        {
            OrionCeIRRequest req = new OrionCeIRRequest (comLayer, 6);

            req.MessageType = 8;

            var stream = req.GetRequestStream ();
            stream.WriteLittleEndian ((ushort)0x27C);
            stream.WriteByte (0);
            stream.WriteByte (0);
            stream.WriteByte (4);

            Stream n = req.GetResponse ().GetResponseStream ();

            return n.ReadLittleEndianUInt32 ();
        }

        public uint GetSerialNumber (EndpointType endpointType)
        {
            OrionCeIRRequest req = new OrionCeIRRequest (comLayer, 12);

            req.MessageType = 1;

            Stream n = req.GetResponse ().GetResponseStream ();

            // The serial number starts at reply offset 2 with 24 bits; for endpoints other than
            // WMM the byte at offset 9 supplies bits 24 to 31.
            n.Seek (2, SeekOrigin.Current);

            uint sn = n.ReadLittleEndianUInt24 ();

            /* Request more bytes to build the SN with doesnt appear to work with 800 and 805 endpoints
             *since WMM is a five byte SN.*/
            if (endpointType != EndpointType.WMM) {
                n.Seek (4, SeekOrigin.Current);
                sn |= (uint)n.ReadByte () << 24;
            }

            // Small numbers are moved up by 70000000, e.g. 1234567 becomes 71234567; numbers of
            // 10000000 and above are left as read.
            if (sn < 10000000) {
                sn += (uint)70000000;
            }

            return sn;
        }

        public CeStatus GetStatus ()
        {
            OrionCeIRRequest req = new OrionCeIRRequest (comLayer, 3);

            req.MessageType = 8;
            var stream = req.GetRequestStream ();
            stream.WriteLittleEndian ((ushort)0x213);
            stream.WriteByte (0);
            stream.WriteByte (0);
            stream.WriteByte (1);

            IResponse res = req.GetResponse ();

            Stream n = res.GetResponseStream ();

            var status = (byte)n.ReadByte ();

            // A status is treated as active when its low three bits equal 2, e.g. 0x42 or 0x0A,
            // but not 0x03.
            bool IsActive = ((status & 0x07) == 0x02);

            // Builds the byte layout handed to Status.Parse: the status byte alone, or for an
            // active status the status, numerator, denominator and a four-byte little-endian
            // rollover from offset 3.
            byte[] buffer = new byte[IsActive ? 7 : 1];

            buffer[0] = status;

            if (IsActive) {
                // Each of these three calls is a separate round trip on the shared link, so an
                // active status costs four requests.
                buffer[1] = GetReadingRatioNumerator ();
                buffer[2] = GetReadingRatioDenominator ();
                buffer.WriteLittleEndian (3, GetReadingRollover ());
            }

            // The as cast yields null if the parsed status is not a CeStatus.
            return Status.Parse (buffer) as CeStatus;
        }

        public void PauseRadio ()
        {
            OrionCeIRRequest req = new OrionCeIRRequest (comLayer, 0);
            // Message type 11 with an empty body; the response is awaited but not read.
            req.MessageType = 11;
            req.GetResponse ();
        }

        public void SetProfileInterval (ushort interval)
        {
            OrionCeIRRequest req = new OrionCeIRRequest (comLayer, 0);

            req.MessageType = 9;
            Stream stream = req.GetRequestStream ();

            // The bytes 26 and 2 form the same little-endian address 0x021A that WriteLittleEndian
            // would write, followed by the two zero bytes.
            stream.WriteByte (26);
            stream.WriteByte (2);
            stream.WriteByte (0);
            stream.WriteByte (0);

            ushort param = 0x0000;
            // The top nibble is 0x9 for 1440, 0xA for 720 and 0x8 otherwise; the low 12 bits carry
            // the interval, so 1440 (0x5A0) becomes 0x95A0 and 15 becomes 0x800F.
            switch (interval) {
            case 720:
            case 1440:
                if (interval == 1440) {
                    param = 0x9000;
                } else {
                    param = 0xA000;
                }
                break;
            default:
                param = 0x8000;
                break;
            }
            // Intervals above 4095 lose their high bits to this mask.
            param |= (ushort)(interval & 0x0FFF);
            stream.WriteLittleEndian (param);

            req.GetResponse ();
        }

        public void SetReading (uint reading, EndpointType endpointType)
        {
            OrionCeIRRequest req = new OrionCeIRRequest (comLayer, 0);

            req.MessageType = 9;

            Stream stream = req.GetRequestStream ();
            stream.WriteLittleEndian ((ushort)0x214);
            stream.WriteByte (0);
            stream.WriteByte (0);
            // Mirrors GetReading: 24 bits are written low byte first, so 0x01020304 writes 04 03
            // 02, and only WMM also gets the fourth byte.
            stream.WriteLittleEndianUInt24 (reading);

            if (endpointType == EndpointType.WMM) {
                stream.WriteByte ((byte)(reading >> 24));
            }

            req.GetResponse ();
        }

        public void SetReadingRatioDenominator (byte denominator)
        {
            OrionCeIRRequest req = new OrionCeIRRequest (comLayer, 0);

            req.MessageType = 9;
            Stream stream = req.GetRequestStream ();

            // Writes a single byte at 0x27B, the address GetReadingRatioDenominator reads.
            stream.WriteLittleEndian ((ushort)0x27B);
            stream.WriteByte (0);
            stream.WriteByte (0);
            stream.WriteByte (denominator);

            req.GetResponse ();
        }

        public void SetReadingRatioNumerator (byte numerator)
        {
            OrionCeIRRequest req = new OrionCeIRRequest (comLayer, 0);

            req.MessageType = 9;
            var stream = req.GetRequestStream ();

            // Writes a single byte at 0x27A, the address GetReadingRatioNumerator reads.
            stream.WriteLittleEndian ((ushort)0x27A);
            stream.WriteByte (0);
            stream.WriteByte (0);
            stream.WriteByte (numerator);

            req.GetResponse ();
        }

        public void SetReadingRollover (uint rollover)
        {
            OrionCeIRRequest req = new OrionCeIRRequest (comLayer, 0);

            req.MessageType = 9;
            Stream stream = req.GetRequestStream ();

            stream.WriteLittleEndian ((ushort)0x27C);
            stream.WriteByte (0);
            stream.WriteByte (0);
            // Writes all four bytes at 0x27C, the address GetReadingRollover reads back as a
            // little-endian uint.
            stream.WriteLittleEndian (rollover);
            req.GetResponse ();
        }

        public void SetStatus (byte status)
        {
            OrionCeIRRequest req = new OrionCeIRRequest (comLayer, 0);

            req.MessageType = 9;
            Stream stream = req.GetRequestStream ();

            // Writes the byte at 0x213, the status address read by GetStatus; GetProfileReads
            // calls this to clear and then restore bit 0x40.
            stream.WriteLittleEndian ((ushort)0x213);
            stream.WriteByte (0);
            stream.WriteByte (0);
            stream.WriteByte (status);
            req.GetResponse ();
        }

        public void StartRadio ()
        {
            OrionCeIRRequest req = new OrionCeIRRequest (comLayer, 0);

            req.MessageType = 9;
            var stream = req.GetRequestStream ();

            // Writes 0 to 0x219, the value that GetOperatingMode's first branch maps to
            // MobileMode.
            stream.WriteLittleEndian ((ushort)0x219);
            stream.WriteByte (0);
            stream.WriteByte (0);
            stream.WriteByte (0);

            req.GetResponse ();
        }

        public void StartHighPower (int minutes)
        {
            OrionCeIRRequest req = new OrionCeIRRequest (comLayer, 0);

            req.MessageType = 9;
            var stream = req.GetRequestStream ();

            // The bytes 211 and 2 form the little-endian address 0x02D3; a single fixed byte 0x23
            // is written there.
            stream.WriteByte (211);
            stream.WriteByte (2);
            stream.WriteByte (0);
            stream.WriteByte (0);
            stream.WriteByte ((byte)0x23);

            req.GetResponse ();
        }

        public void StopRadio ()
        {
            OrionCeIRRequest req = new OrionCeIRRequest (comLayer, 0);
            req.MessageType = 9;
            var stream = req.GetRequestStream ();
            // Writes 0x0F to 0x219; its low bit is set, so GetOperatingMode's first branch maps it
            // to SleepMode.
            stream.WriteLittleEndian ((ushort)0x219);
            stream.WriteByte (0);
            stream.WriteByte (0);
            stream.WriteByte ((byte)0x0F);

            req.GetResponse ();
        }

        #region Private Helpers

        /// <summary>
        /// Reads bytes 3 and 4 low byte first: 0x10, 0x02 gives 0x0210, which is 528.
        /// </summary>
        private ushort GetProfileStartingReadInFrame (byte[] buffer)
        {
            return (ushort)((buffer [4] << 8) | buffer [3]);
        }

        /// <summary>
        /// The first two bytes hold the received CRC high byte first, while the computed hash over
        /// the remaining bytes is assembled with element 1 as the high byte; stored 0x12, 0x34
        /// matches only a hash of 0x34, 0x12.
        /// </summary>
        private static bool GetProfileCRCCheck (byte[] buffer)
        {
            ushort actualCCITT = (ushort)((buffer [0] << 8) | buffer [1]);
            CRC16 expectedCCITTCrc = CRC16.Create ("CE");
            var expexted = expectedCCITTCrc.ComputeHash (buffer, 2, buffer.Length - 2);
            ushort expectedCCITT = (ushort)((expexted [1] << 8) | expexted [0]);

            var result = expectedCCITT == actualCCITT;

            return result;
        }

        /// <summary>
        /// Asks for readsToGet reads counting from startingRead using message type 12; any
        /// exception is swallowed and gives null, and callers ignore the returned stream and read
        /// the frames themselves.
        /// </summary>
        private System.IO.Stream StartCeProfileDownload (ushort startingRead, ushort readsToGet)
        {
            try {
                OrionCeIRRequest req = new OrionCeIRRequest (comLayer, new OrionCeVariableIRResponseReader (comLayer, 120));
                req.MessageType = 12;
                var stream = req.GetRequestStream ();
                stream.WriteLittleEndian (startingRead);
                stream.WriteLittleEndian (readsToGet);

                Stream n = req.GetResponse ().GetResponseStream ();

                return n;
            } catch (Exception) {
            }

            return null;
        }

        /// <summary>
        /// Read count in a frame from byte 2: one four-byte full reading plus one per three further
        /// bytes, e.g. 36 gives (30 / 3) + 1 = 11 reads.
        /// </summary>
        private int GetProfileFrameLength (byte[] buffer)
        {
            return (((buffer [2] - 6) / 3) + 1);
        }

        /// <summary>
        /// Both short overloads turn restartOnTotalFailure on, so a fully failed pass gets one
        /// fresh attempt.
        /// </summary>
        private IList<OrionProfileRead> CaptureProfileReads (ushort start, ushort number, int interval, int rollover, IProgressReporter reporter, DateTime readingDateTimeStart)
        {
            return CaptureProfileReads (start, number, interval, rollover, reporter, true, 0, readingDateTimeStart);
        }

        private IList<OrionProfileRead> CaptureProfileReads (ushort start, ushort number, int interval, int rollover, IProgressReporter reporter, int indexOffset, DateTime readingDateTimeStart)
        {
            return CaptureProfileReads (start, number, interval, rollover, reporter, true, indexOffset, readingDateTimeStart);
        }

        /// <summary>
        /// Reads are numbered downward: each valid frame reports its starting read number, and
        /// start drops by the frame length until it reaches 0. A run of bad frames leaves one
        /// invalid placeholder holding a starting number, and the next valid frame sets its
        /// EstimatedLength to the gap. Placeholders are then re-requested, at most five passes, and
        /// the reads of all frames are joined in order.
        /// </summary>
        private IList<OrionProfileRead> CaptureProfileReads (ushort start, ushort number, int interval, int rollover, IProgressReporter reporter, bool restartOnTotalFailure, int indexOffset, DateTime readingDateTimeStart)
        {
            var frames = new List<CeProfileFrame> ();

            StartCeProfileDownload (start, number);

            CeProfileFrame invalidFrame = null;

            do {
                try {
                    var reader = new OrionCeVariableIRResponseReader (comLayer, 120);
                    byte[] buffer = reader.ReadResponse ();
                    if (GetProfileCRCCheck (buffer)) {
                        var frame = new CeProfileFrame ();
                        frame.IsValid = true;

                        // start is always in here
                        start = GetProfileStartingReadInFrame (buffer);
                        frame.StartReadingnumber = start;
                        if (invalidFrame != null) {
                            // The gap between the placeholder's starting number and this frame's
                            // start is the number of reads the bad run lost.
                            invalidFrame.EstimatedLength = invalidFrame.StartReadingnumber - start;
                            invalidFrame = null;
                        }
                        // parse out reads
                        frame.Reads = ParseCeProfileFrame (buffer, interval, readingDateTimeStart, rollover, indexOffset);
                        start -= (ushort)frame.Length;
                        frames.Add (frame);
                        // Progress counts up as start counts down, e.g. MaxProgress 500 and start
                        // 380 gives 120.
                        reporter.Progress = reporter.MaxProgress - start;
                    } else {
                        if (invalidFrame == null) {
                            invalidFrame = new CeProfileFrame ();
                            invalidFrame.StartReadingnumber = start;
                            invalidFrame.IsValid = false;
                            // With an earlier frame known, the placeholder's start and its
                            // estimated length are both set to the next read number below that
                            // frame.
                            if (frames.Count != 0) {
                                var lastReadFrame = frames.Last ();
                                invalidFrame.EstimatedLength =
                                    invalidFrame.StartReadingnumber =
                                        (ushort)(lastReadFrame.StartReadingnumber - lastReadFrame.Length);
                            }
                            frames.Add (invalidFrame);
                        }
                    }
                } catch (Exception) {
                    // A read failure ends the loop; the frames gathered so far are kept and
                    // handled below.
                    break;
                }
            } while (start > 0 && !reporter.Canceled);

            // The query is lazy, so each Count() re-checks IsValid and frames repaired by a retry
            // pass drop out of later passes.
            var failed = frames.Where (framed => !framed.IsValid);
            // If everything is invalid, try one more time.
            if (!reporter.Canceled && failed.Count () == frames.Count) {
                if (restartOnTotalFailure) {
                    return CaptureProfileReads (start, number, interval, rollover, reporter, false, indexOffset, readingDateTimeStart);
                }
            }

            int retries = 5;
            bool readWasGood = false;
            while (!reporter.Canceled && failed.Count () > 0 && retries > 0) {
                readWasGood = false;
                foreach (var conFrame in failed) {
                    conFrame.Reads = Enumerable.Empty<OrionProfileRead> ();
                    // Each placeholder is re-requested from its starting number for its estimated
                    // count, and its reads are rebuilt from empty.
                    StartCeProfileDownload (conFrame.StartReadingnumber, (ushort)conFrame.EstimatedLength);

                    var count = conFrame.EstimatedLength;

                    while (count > 0) {
                        try {
                            var reader = new OrionCeVariableIRResponseReader (comLayer, 120);
                            byte[] buffer = reader.ReadResponse ();
                            if (GetProfileCRCCheck (buffer)) {
                                // start is always in here
                                start = GetProfileStartingReadInFrame (buffer);
                                // The first valid frame of a retry fixes the placeholder's
                                // starting number.
                                if (count == conFrame.EstimatedLength) {
                                    conFrame.StartReadingnumber = start;
                                }
                                // parse out reads
                                var reads = ParseCeProfileFrame (buffer, interval, readingDateTimeStart, rollover, indexOffset);

                                conFrame.Reads = conFrame.Reads.Concat (reads);

                                readWasGood = reads.Count () > 0;

                                count -= reads.Count ();
                                reporter.Progress += reads.Count ();
                            } else {
                                // A bad CRC drops everything gathered for this placeholder and
                                // leaves it to the next pass.
                                conFrame.Reads = new List<OrionProfileRead> ();
                                readWasGood = false;
                                break;
                            }
                        } catch (Exception) {
                            break;
                        }
                    }
                    // The placeholder becomes valid only when the last frame held reads and Length
                    // equals EstimatedLength.
                    conFrame.IsValid = readWasGood && conFrame.Length == conFrame.EstimatedLength;
                }
                retries--;
            }

            return frames.SelectMany (item => item.Reads).ToList ();
        }

        private IEnumerable<OrionProfileRead> ParseCeProfileFrame (byte[] buffer, int interval, DateTime readingDateTimeStart, int rollOver)
        {
            return ParseCeProfileFrame (buffer, interval, readingDateTimeStart, rollOver, 0);
        }

        private IEnumerable<OrionProfileRead> ParseCeProfileFrame (byte[] buffer, int interval, DateTime readingDateTimeStart, int rollOver, int indexOffset)
        {
            // Frame layout: bytes 3 and 4 hold the starting read number, byte 2 the frame length,
            // bytes 5 to 8 a full reading and then one three-byte delta per read.
            uint read;
            int accumulated = 0;
            DateTime readingDateTime;

            uint raw = 0;
            bool Tamper = false;
            bool Leak = false;
            bool hasDeviceErrors = false;

            byte flags;
            bool valid = false;
            OrionProfileRead owr = null;

            var startRead = GetProfileStartingReadInFrame (buffer);
            var numReads = startRead;

            var packetLength = GetProfileFrameLength (buffer);
            var dataLength = (ushort)packetLength;

            // Little-endian over bytes 5 to 8: the low 28 bits are the running total, bit 31 sets
            // Tamper and bit 30 sets Leak.
            read = (uint)((buffer [8] << 24) | (buffer [7] << 16) | (buffer [6] << 8) | buffer [5]);
            accumulated = (int)(read & 0x0FFFFFFF);
            Tamper = ((read & 0x80000000) == 0x80000000);
            Leak = ((read & 0x40000000) == 0x40000000);

            // Each read is dated interval minutes per step before the newest read, e.g. interval
            // 60, start read 10 and offset 0 gives 9 hours back.
            readingDateTime = readingDateTimeStart.Subtract (new TimeSpan (0, interval * (numReads - 1 + indexOffset), 0));
            owr = new OrionProfileRead () { RawReading = accumulated, FullReading = (uint)accumulated, ReadingDate = readingDateTime, Tamper = Tamper, Leak = Leak, ReverseFlow = false, DeviceError = hasDeviceErrors, Valid = true };

            var reads = new List<OrionProfileRead> ();
            reads.Add (owr);
            dataLength--;

            var length = packetLength - 1;
            var pos = 9;
            int consumption = 0;

            while (length > 0) {
                // C# evaluates the operands left to right, so the three bytes are taken low byte
                // first from pos, pos + 1 and pos + 2.
                read = (uint)(buffer [pos++] | (buffer [pos++] << 8) | (buffer [pos++] << 16));

                length--;
                numReads--;
                dataLength--;

                // 0xFFFFFF marks a missing read: it gets a date but leaves the running total
                // unchanged.
                valid = (read != 0xFFFFFF);

                readingDateTime = readingDateTimeStart.Subtract (new TimeSpan (0, interval * (numReads - 1 + indexOffset), 0));

                if (valid) {
                    // The top nibble of the third byte carries the flags, with bit 7 for Tamper
                    // and bit 6 for Leak.
                    flags = (byte)((read >> 16) & 0xF0);
                    Tamper = ((flags & 0x80) == 0x80);
                    Leak = ((flags & 0x40) == 0x40);
                    // Bit 19 marks a negative 20-bit delta: 0x0FFFFE becomes 0xFFFFFFFE, inverted
                    // to 1 and incremented to 2, so the consumption is -2; 0x400010 gives Leak and
                    // +16.
                    if ((read & 0x00080000) == 0x00080000) {
                        raw = read & 0x000fffff;
                        raw = raw | 0xFFF00000;
                        raw = ~raw;
                        ++raw;
                        consumption = -(int)raw;
                        accumulated -= (int)raw;
                    } else {
                        consumption = (int)read & 0x000fffff;
                        accumulated += consumption;
                    }
                    // Totals at or above rollOver wrap, e.g. 1000005 with a rollOver of 1000000
                    // gives 5; negative totals are left as they are.
                    if (accumulated >= rollOver)
                        accumulated = accumulated % rollOver;

                    owr = new OrionProfileRead () { FullReading = (uint)accumulated, RawReading = consumption, Consumption = (int?)consumption, ReadingDate = readingDateTime, Tamper = Tamper, Leak = Leak, ReverseFlow = false, Valid = true };
                } else {
                    owr = new OrionProfileRead () { ReadingDate = readingDateTime, Valid = false };
                }

                reads.Add (owr);

            }
            return reads;
        }

        #endregion Private Helpers

        /// <summary>
        /// Releases comLayer and stops the finalizer from running for this instance.
        /// </summary>
        public void Dispose ()
        {
            Dispose (true);
            GC.SuppressFinalize (this);
        }
    }
}
