/*
 * Parses a semicolon-separated encoder message into meter fields. Each item is matched first by
 * its one-character key, then by its two-character key, against a table of handlers; unmatched
 * items are ignored. Handlers run in message order and only set properties. The M handler reads
 * ELCD as set by an earlier GC item, so if GC comes after M, LowTemperature and EmptyPipe stay
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvaVo.FieldSoftware.Orion
{
    public class ParsedEncoderRead
    {
        public ParsedEncoderRead(string message)
        {
            fieldActions = new Dictionary<string, Action<string>>();
            fieldActions.Add("V", (data) =>
                {
                    // Nothing to do here.
                });
            // uint.Parse throws on a non-numeric value, which aborts the constructor.
            fieldActions.Add("RB", (data) => Reading = uint.Parse(data));
            fieldActions.Add("IB", (data) => SerialNumber = data);
            fieldActions.Add("GC", (data) => ELCD = true);
            fieldActions.Add("M", (data) =>
                {
                    // The size/type, units and status bytes are all parsed as hex.
                    var sizeType = byte.Parse(data.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                    Meter = (MeterSizeAndType)sizeType;
                    // E-series covers size/type codes 28 through 30.
                    ESeries = (sizeType > 27) && (sizeType < 31);
                    Units = FormatUnits(byte.Parse(data.Substring(2, 2), System.Globalization.NumberStyles.HexNumber));
                    var status = byte.Parse(data.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
                    Tamper = ((status & 0x80) == 0x80);
                    Leak = ((status & 0x20) == 0x20);
                    ReverseFlow = ((status & 0x10) == 0x10);
                    NoUsage = ((status & 0x08) == 0x08);
                    EndOfLife = ((status & 0x40) == 0x40);
                    // The two extra status bits are only read for ELCD E-series meters; otherwise
                    // both properties are null.
                    if (this.ELCD && this.ESeries)
                    {
                        LowTemperature = ((status & 0x02) == 0x02);
                        EmptyPipe = ((status & 0x01) == 0x01);
                    }
                    else
                    {
                        LowTemperature = null;
                        EmptyPipe = null;
                    }
                });

            this.message = message;
            string[] messages = message.Split(new char[] { ';' });
            // Items of two characters or fewer are skipped, so a bare "GC" is dropped and needs at
            // least one character after the key.
            var items = messages.Where(item => (!string.IsNullOrEmpty(item)) && (item.Length > 2));

            foreach (string msg in items)
            {
                string key = msg.Substring(0, 1);
                string val = msg.Substring(1);

                // The one-character key is tried first, so any item starting with M or V goes to
                // that handler. "RB..." misses on "R" and falls through to "RB".
                if (fieldActions.ContainsKey(key))
                {
                    fieldActions[key].Invoke(val);
                }
                else
                {
                    key = msg.Substring(0, 2);
                    val = msg.Substring(2);

                    if (fieldActions.ContainsKey(key))
                    {
                        fieldActions[key].Invoke(val);
                    }
                }
            }
        }

        public string SerialNumber { get; set; }
        public bool ELCD { get; set; }
        public bool ESeries { get; set; }
        public string Model { get; set; }
        public UnitOfMeasure Units { get; set; }

        /// <summary>
        /// Raw reading, not adjusted for roll over bits
        /// </summary>
        public uint Reading { get; set; }
        public MeterSizeAndType Meter { get; set; }

        /// <summary>
        /// Only the even codes listed here map to a unit; every other code, odd ones included,
        /// gives NotSet.
        /// </summary>
        private UnitOfMeasure FormatUnits(byte units)
        {
            switch (units)
            {
                case 0x00:
                    return UnitOfMeasure.CubicMeters;
                case 0x02:
                    return UnitOfMeasure.CubicFeet;
                case 0x04:
                    return UnitOfMeasure.Gallon;
                case 0x06:
                    return UnitOfMeasure.ImperialGallons;
                case 0x08:
                    return UnitOfMeasure.Liters;
                case 0x0a:
                    return UnitOfMeasure.AcreFeet;
                default:
                    return UnitOfMeasure.NotSet;
            }
        }

        public bool Tamper { get; set; }
        public bool Leak { get; set; }
        public bool ReverseFlow { get; set; }
        public bool NoUsage { get; set; }
        public bool EndOfLife { get; set; }
        public bool? LowTemperature { get; set; }
        public bool? EmptyPipe { get; set; }

        private string message;
        private Dictionary<string, Action<string>> fieldActions;
    }
}
