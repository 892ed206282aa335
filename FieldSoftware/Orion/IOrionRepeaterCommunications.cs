using System;
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Contract for a repeater reached over infrared: read or set its state, listen on a channel,
    /// and transmit test packets.
    /// </summary>
    public interface IOrionRepeaterCommunications : IDisposable
    {
        /// <summary>
        /// When implemented in a derived class, allows for the abstract
        /// implementation to read the current setup of a repeater.
        /// </summary>
        /// <returns>The state of the repeater.</returns>
        RepeaterDataModel ReadState();

        /// <summary>
        /// When implemented in a derived class, allows the abstract implementation to set
        /// to new repeater state.
        /// </summary>
        /// <param name="serialNumbers">The serial numbers assigned to the repeater.</param>
        /// <param name="frequencyHopping">Indicates whether or not the repeater should hop frequencies.</param>
        bool SetState(List<uint> serialNumbers, bool frequencyHopping);

        /// <summary>
        ///  When implemented in a derived class, allows the abstract implmentation to force a repeater to
        /// listen on its configuration frequency.
        /// </summary>
        /// <param name="packet">The packet to use in the listening state.</param>
        /// <param name="channel">The channel to listen on.</param>
        void Listen(Action<OrionRepeaterPacket> packet, byte channel);

        /// <summary>
        /// Stops listening.
        /// </summary>
        void ListenStop();

        /// <summary>
        /// Transmits bytes over IR communications.
        /// </summary>
        /// <param name="delay">Delay in milliseconds.</param>
        /// <param name="time">Transmit time in milliseconds.</param>
        /// <param name="channel">The channel number to use for the transmit.</param>
        /// <param name="slot">The transmit slot to use for packet.</param>
        void Transmit(ushort delay, ushort time, byte channel, byte slot);
    }
}
