/*
 * Declares one method that reads a BootloaderFile from a stream.
 */
using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    public interface IBootloaderFileParser
    {
        BootloaderFile Parse(Stream stream);
    }
}
