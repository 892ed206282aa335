/*
 * Parses nothing: it ignores the stream and returns null, which callers must handle.
 */
namespace CalvaVo.FieldSoftware.Orion
{
    using System.IO;

    public class InvalidBootloaderFileParser : IBootloaderFileParser
    {
        public BootloaderFile Parse(Stream stream)
        {
            return null;
        }
    }
}
