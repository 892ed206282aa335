/*
 * Reply to an IRequest: a message type byte plus a body stream.
 */
using System.IO;

namespace CalvaVo.FieldSoftware.Communications
{
    public interface IResponse
    {
        byte MessageType { get; }
        Stream GetResponseStream();
    }
}
