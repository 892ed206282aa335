using System.IO;
using System.Threading;

namespace CalvaVo.FieldSoftware.Orion.MeRFCommands
{
    public class ValveRequestCommand
    {
        /// <summary>
        /// Orion Transceiver communications instance.
        /// </summary>
        private ITransceiverProtocol transComs;

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="transComs">Orion Transceiver communications instance.</param>
        public ValveRequestCommand(ITransceiverProtocol transComs)
        {
            this.transComs = transComs;
        }

        /// <summary>
        /// Sends the Valve Request Status request to the specified radio module.
        /// </summary>
        /// <param name="serialNumber">Radio module serial number.</param>
        public void GetStatusAsync(uint serialNumber)
        {
            // Each request runs on a pool thread and returns at once; exceptions and send results
            // are not reported to the caller.
            ThreadPool.QueueUserWorkItem((state) =>
             {
                 // All three valve requests share command 0x3E; the command data bytes that follow
                 // pick the action.
                 TCommandGenerator generator = new TCommandGenerator(serialNumber, 0x3E/*62*/);
                 
                 var writer = generator.Payload;
                 
                 //Command Data
                 writer.AddPadding(0, 4);
                 // Status request: four zero bytes in the valve serial slot, then command data
                 // 0x00 0x00.
                 writer.WriteByte(0x00);
                 writer.WriteByte(0x00);
                                  
                 // Every valve request is sent with the same 0xFE argument.
                 transComs.SendCommand(generator.ToPacket(), (byte)0xFE/*254*/);

             });
        }

        /// <summary>
        /// Sends the Valve Set Position request to the specified radio module.
        /// </summary>
        /// <param name="serialNumber">Radio module serial number.</param>
        public void SetPositionAsync(uint serialNumber, uint valveSerialNumber, byte position)
        {
            ThreadPool.QueueUserWorkItem((state) =>
            {
                TCommandGenerator generator = new TCommandGenerator(serialNumber, 0x3E/*62*/);

                var writer = generator.Payload;

                //Valve Serial Number
                writer.WriteLittleEndian(valveSerialNumber);

                //Command Data
                writer.WriteByte(0x01);
                // Set position: little-endian valve serial, command data 0x01 0x01, then the
                // position byte.
                writer.WriteByte(0x01);
                writer.WriteByte(position);

                transComs.SendCommand(generator.ToPacket(), (byte)0xFE/*254*/);

            });
        }

        /// <summary>
        /// Sends the Force Valve Update request to the specified radio module.
        /// </summary>
        /// <param name="serialNumber">Radio module serial number.</param>
        public void ForceValveUpdateAsync(uint serialNumber)
        {
            ThreadPool.QueueUserWorkItem((state) =>
            {
                TCommandGenerator generator = new TCommandGenerator(serialNumber, 0x3E/*62*/);

                var writer = generator.Payload;

                //Command Data
                writer.AddPadding(0, 4);
                // Force update: four zero bytes in the valve serial slot, then command data 0x03
                // 0x00.
                writer.WriteByte(0x03);
                writer.WriteByte(0x00);

                transComs.SendCommand(generator.ToPacket(), (byte)0xFE/*254*/);

            });
        }
    }
}
