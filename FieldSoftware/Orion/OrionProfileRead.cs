/*
 * Holds one profile reading and writes it as a CSV row. The Leak, Programming, ReverseFlow and
 * Tamper flags are not stored separately. They are views over the shared Statuses list: getting a
 * flag checks whether its indicator is in the list, and setting one adds or removes it. Indicators
 * a derived class adds straight to Statuses therefore show up through these flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CalvaVo.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Read from the profile header contains parameters used to read back the profile. 
    /// </summary>
    public class OrionProfileRead
    {
        public OrionProfileRead()
        {
            Statuses = new List<StatusIndicator>();
        }

        public int? Consumption { get; set; }
        public bool DeviceError { get; set; }
        public uint? FullReading { get; set; }

		/// <summary>
		/// Adds the indicator only when it is absent and removes it when the flag is cleared, so
		/// setting true twice leaves a single entry.
		/// </summary>
		private void BoolStatusPropertyUpdate(StatusIndicator statusIndicator, bool value)
		{
			bool currentState = Statuses.Contains(statusIndicator);

			if (value && !currentState)
			{
				Statuses.Add(statusIndicator);
			}
			else if (!value)
			{
				if (currentState)
				{
					Statuses.Remove(statusIndicator);
				}
			}
		}

        public bool Leak
        {
            get { return Statuses.Contains(StatusIndicator.Leak); }
            set { BoolStatusPropertyUpdate(StatusIndicator.Leak, value); }
        }

        public bool Programming
        {
            get { return Statuses.Contains(StatusIndicator.Programmed); }
            set { BoolStatusPropertyUpdate(StatusIndicator.Programmed, value); }
        }

        public DateTime? ReadingDate { get; set; }
        public int RawReading { get; set; }
        public byte RawStatus { get; set; }

        public bool ReverseFlow
        {
            get { return Statuses.Contains(StatusIndicator.ReverseFlow); }
            set { BoolStatusPropertyUpdate(StatusIndicator.ReverseFlow, value); }
        }

        public List<StatusIndicator> Statuses { get; private set; }

        public bool Tamper
        {
            get { return Statuses.Contains(StatusIndicator.Tamper); }
            set { BoolStatusPropertyUpdate(StatusIndicator.Tamper, value); }
        }

        public bool Valid { get; set; }

        /// <summary>
        /// Columns are full reading, consumption, tamper and leak, then reverse flow, programming
        /// and device error in the new format only, then an invalid marker and the local timestamp.
        /// A null reading or consumption leaves its field empty between commas.
        /// </summary>
        public void WriteCsv(bool profileUseOldCsvFormat, TextWriter writer)
        {
            writer.Write(FullReading);
            writer.Write(",");
            writer.Write(this.Consumption);
            writer.Write(",");
            writer.Write(this.Tamper ? "1" : "0");
            writer.Write(",");
            writer.Write(this.Leak ? "1" : "0");
            writer.Write(",");
            // The old format drops three columns, giving six fields per row instead of nine.
            if (!profileUseOldCsvFormat)
            {
                writer.Write(this.ReverseFlow ? "1" : "0");
                writer.Write(",");
                writer.Write(this.Programming ? "1" : "0");
                writer.Write(",");
                writer.Write(this.DeviceError ? "1" : "0");
                writer.Write(",");
            }
            // The marker is 1 when Valid is false or DeviceError is set, so a valid reading that
            // has a device error still writes 1.
            writer.Write((!Valid || DeviceError) ? "1" : "0");
            writer.Write(",");
            // A null date ends the row with an empty field.
            writer.WriteLine(ReadingDate.HasValue ? ReadingDate.Value.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss") : string.Empty);
        }
    }
}
