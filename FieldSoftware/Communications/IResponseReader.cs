/*
 * Returns the bytes of a response read from a source.
 */
namespace CalvaVo.FieldSoftware.Communications
{
    public interface IResponseReader
    {
        byte[] ReadResponse();
    }
}
