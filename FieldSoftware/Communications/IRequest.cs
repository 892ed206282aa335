/*
 * A request carries a message type byte and a body stream, and yields a response.
 */
using System.IO;

namespace CalvaVo.FieldSoftware.Communications
{
    public interface IRequest
    {
        byte MessageType { get; set; }
        Stream GetRequestStream();
        IResponse GetResponse();
    }
}
