/*
 * Serial port whose disposal swallows any exception thrown by SerialPort's own Dispose and then
 * suppresses finalization, so leaving a using block does not throw from the base cleanup.
 */
using System;
using System.IO.Ports;

namespace CalvaVo.FieldSoftware.Communications
{
    public class DisposableSerialPort : SerialPort
    {
        #region Constructors

        public DisposableSerialPort(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits) : base(portName, baudRate, parity, dataBits, stopBits) { }

        #endregion Constructors

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            try { base.Dispose(disposing); }
            catch { }

            GC.SuppressFinalize(this);
        }

        #endregion Protected Methods
    }
}
