using System;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Messages
{
    /// <summary>
    /// Asks the IR Programming page to read the endpoint again over a connection that is already
    /// open (Raw). The handler sets ReadSuccessfull and passes the data read to Callback.
    /// </summary>
    public class ReadIRData
    {
        public ReadIRData(ISuspendedCommunications raw, Action<OrionIRData> callback)
        {
            Raw = raw;
            Callback = callback;
        }

        public ISuspendedCommunications Raw { get; private set; }

        public Action<OrionIRData> Callback { get; private set; }

        public bool ReadSuccessfull { get; set; }
    }
}
