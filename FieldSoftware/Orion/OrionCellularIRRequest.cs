/*
 * Builds an extended IR request for Orion Cellular by passing two fixed bytes to the base class.
 * The second constructor also forwards attempt and read-attempt counts.
 */
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// IR Request for Orion Celluar
    /// </summary>
    public class OrionCellularIRRequest : ExtendedIRRequest
    {
        #region constructors

        public OrionCellularIRRequest(IRawCommunications communications)
            : base(communications, (byte)0xb4, (byte)0x4b)
        {
        }

        public OrionCellularIRRequest(IRawCommunications communications, int attempts, int readAttempts)
            : base(communications, (byte)0xb4, (byte)0x4b, attempts, readAttempts)
        {
        }

        #endregion
    }
}
