using System;
using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// An endpoint firmware version as the endpoint reports it: major, minor and revision bytes,
    /// then the firmware type byte. Firmware older than the type byte sends only the first three,
    /// and counts as OrionSE.
    /// </summary>
    public class FirmwareVersion
    {
        public FirmwareVersion(Stream stream)
        {
            this.Major = ReadByte(stream);
            this.Minor = ReadByte(stream);
            this.Revision = ReadByte(stream);
            var type = stream.ReadByte();
            this.Type = type == -1 ? FirmwareType.OrionSE : (FirmwareType)type;
        }

        public byte Major { get; private set; }
        public byte Minor { get; private set; }
        public byte Revision { get; private set; }
        public FirmwareType Type { get; private set; }

        /// <summary>
        /// Firmware of the ME (Orion SE) family, which the ME IR commands serve.
        /// </summary>
        public bool IsOrionME
        {
            get
            {
                return this.Type == FirmwareType.OrionSE
                    || this.Type == FirmwareType.OrionSETest
                    || this.Type == FirmwareType.C10000;
            }
        }

        /// <summary>
        /// Firmware of the wireless M-Bus family.
        /// </summary>
        public bool IsOrionWMBus
        {
            get { return this.Type == FirmwareType.MBus868Radio || this.Type == FirmwareType.ACS; }
        }

        private static byte ReadByte(Stream stream)
        {
            var value = stream.ReadByte();
            if (value == -1)
            {
                throw new EndOfStreamException();
            }
            return (byte)value;
        }

        /// <summary>
        /// Shown as major.minor.revision, e.g. "3.1.12".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}", this.Major, this.Minor, this.Revision);
        }
    }
}
