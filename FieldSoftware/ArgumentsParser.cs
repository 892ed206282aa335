using System;
using CalvaVo.FieldSoftware.Collections;

namespace CalvaVo.FieldSoftware
{
    /// <summary>
    /// Reads "name=value" command-line arguments; an argument without '=' reads as "true", a
    /// missing name as an empty string. Names ignore case.
    /// </summary>
    public class ArgumentsParser
    {
        private readonly LazyDictionary<string, string> values = new LazyDictionary<string, string>(key => string.Empty);

        public ArgumentsParser(string[] args)
        {
            foreach (var arg in args ?? new string[0])
            {
                int index = arg.IndexOf('=');
                if (index < 0)
                {
                    values[arg.ToLowerInvariant()] = "true";
                }
                else
                {
                    values[arg.Substring(0, index).ToLowerInvariant()] = arg.Substring(index + 1);
                }
            }
        }

        public string this[string name]
        {
            get { return values[name.ToLowerInvariant()]; }
        }
    }
}
