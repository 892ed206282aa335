/*
 * Holds a parsed bootloader image, with its type, revision and data stream, plus a loose set of
 * named header values that parsers store with Set and readers fetch with Get.
 */
namespace CalvaVo.FieldSoftware.Orion
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    public class BootloaderFile
    {
        private Dictionary<String, object> parametrs;

        public BootloaderFile()
        {
            parametrs = new Dictionary<string, object>();
        }

        public T Get<T>(string key)
        {
            // Get throws if the key was never set, and the unboxing cast fails unless T is the
            // exact stored type: a stored UInt16 cannot be read back as int.
            return (T)this.parametrs[key];
        }

        public T Set<T>(string key, T value)
        {
            this.parametrs[key] = value;
            return value;
        }

        public Stream Data { get; set; }

        public BootloaderFileType Type { get; set; }

        public int Revision { get; set; }
    }
}
