using CalvaVo;

namespace CalvaVo.FieldSoftware.Orion
{
    public class OrionSerialRepeaterWakeUpPacket
    {  
        /// <summary>
        /// Builds the fixed 11-byte frame: six header bytes, two address bytes, the command byte,
        /// then CR LF.
        /// </summary>
        public OrionSerialRepeaterWakeUpPacket(char cmd)
        {
            ByteCommand = new byte[11];
            ByteCommand[0] = 0x42;      // B
            ByteCommand[1] = 0x41;      // A
            ByteCommand[2] = 0x44;      // D
            ByteCommand[3] = 0x47;      // G
            ByteCommand[4] = 0x45;      // E
            ByteCommand[5] = 0x52;      // R
            ByteCommand[6] = 0x00;      // Address1
            ByteCommand[7] = 0x00;      // Address2  ( 0x00 when serial repeater used with 712 cellular module )
            // The caller's char is truncated to its low byte, so only values up to 0xFF survive.
            ByteCommand[8] = (byte) cmd;       // EOT '\004'  
            ByteCommand[9] = 0x0D;      // CR '\r'
            ByteCommand[10] = 0x0A;     // LF '\n'
        } 

        public byte[] ByteCommand { get; set; }
    }
}
