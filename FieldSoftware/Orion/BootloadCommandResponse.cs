using System.IO;
using CalvaVo.FieldSoftware.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    public class BootloadCommandResponse
    {
        /// <summary>
        /// Reads 6 bytes: the response byte, the state byte and a 32-bit little-endian file index.
        /// </summary>
        public BootloadCommandResponse(Stream stream)
        {
            Response = (SetResponse)stream.ReadByte();
            State = (byte)stream.ReadByte();
            // This value is only meaningful when State is 2.
            FileIndex = stream.ReadLittleEndianUInt32();
        }

        /// <summary>
        /// The response from the attempt to set the boot loader state.
        /// </summary>
        public SetResponse Response { get; set; }

        /// <summary>
        /// Indicates the operation of the boot loader when the endpoint is reset.
        /// 1 - Run the currently running application then stay in boot load.
        /// 2 - Run application from  specified file.
        /// </summary>
        public byte State { get; set; }

        /// <summary>
        /// The index of the application firmware file to run when State field is 2.
        /// </summary>
        public uint FileIndex { get; set; }
    }
}
