/*
 * Message that carries one OrionIRData snapshot: the constructor stores it, and receivers can only
 * read it because the setter is private.
 */
#region

using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;

#endregion

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Messages
{
    public class IRDataUpdated
    {
        #region Constructors and Destructors

        public IRDataUpdated(OrionIRData irData)
        {
            IRData = irData;
        }

        #endregion

        #region Public Properties

        public OrionIRData IRData { get; private set; }

        #endregion
    }
}
