/*
 * Device link contract whose connect and execute calls return lists of errors.
 */
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware
{
    public interface IDeviceManager
    {
        bool IsConnected { get; }
        IList<Error> Connect();
        void Disconnect();

        IList<Error> Execute(object command);
    }
}
