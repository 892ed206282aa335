/*
 * Reads and writes the battery fuel gauge as a 32-bit little-endian value. Each call builds a
 * fresh OrionMeIRRequest on the shared link, sets the get or set message type and rejects a reply
 * carrying any other type. A set sends the four value bytes and returns the device's one-byte
 * result code.
 */
using System.IO;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;
using System;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
    public class BatteryFuelGaugeCommand
    {
        //The following are based on the Orion Cellular Command Table v1.15
        private const byte GetBatteryFuelGauge = 0x51;
        private const byte SetBatteryFuelGauge = 0x52;

        /// <summary>
        /// Every request this object makes uses this link; it is passed in and never disposed here.
        /// </summary>
        private readonly IRawCommunications comLayer;

        public BatteryFuelGaugeCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        /// <summary>
        /// Get Method of Battery Fuel Gauge
        /// </summary>
        public uint Get()
        {
            OrionMeIRRequest request = new OrionMeIRRequest(this.comLayer);
            request.MessageType = GetBatteryFuelGauge;

            var response = request.GetResponse();

            // Any other echoed type throws before the payload is read.
            if (response.MessageType != GetBatteryFuelGauge)
                throw new ApplicationException(
                    string.Format(Resources.IR_Command_Message_Type_Mismatch, GetBatteryFuelGauge));
            var responseStream = response.GetResponseStream();


            // Takes the first four payload bytes, least significant first, so bytes 10 00 00 00
            // give 16.
            return responseStream.ReadLittleEndianUInt32();

        }

        /// <summary>
        /// Setmethod of Battery Fuel Gauge
        /// </summary>
        public SetResponse Set(uint fuelGauge)
        {
            OrionMeIRRequest request = new OrionMeIRRequest(this.comLayer);
            request.MessageType = SetBatteryFuelGauge;

            var writeStream = request.GetRequestStream();


            writeStream.WriteLittleEndian(fuelGauge);

            // Get the response
            var response = request.GetResponse();

            if (response.MessageType != SetBatteryFuelGauge)
                throw new ApplicationException(
                    string.Format(Resources.IR_Command_Message_Type_Mismatch, SetBatteryFuelGauge));

            var responseStream = response.GetResponseStream();
            // Only the first payload byte is read; at end of stream ReadByte returns -1, and that
            // value is cast as well.
            int responseCode = responseStream.ReadByte();

            return (SetResponse)responseCode;

        }
    }
}
