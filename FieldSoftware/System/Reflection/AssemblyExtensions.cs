using System.IO;
using System.Linq;

namespace System.Reflection
{
    /// <summary>
    /// The product's own facts, read from the entry assembly's attributes, and the loading of
    /// plug-in folders.
    /// </summary>
    public static class AssemblyExtensions
    {
        private static Assembly Product
        {
            // GetEntryAssembly can be null when no managed entry point started the process; this
            // assembly's attributes are used then.
            get { return Assembly.GetEntryAssembly() ?? typeof(AssemblyExtensions).Assembly; }
        }

        private static string Attribute<T>(Func<T, string> value) where T : Attribute
        {
            var attribute = Product.GetCustomAttributes(typeof(T), false).OfType<T>().FirstOrDefault();
            // A missing attribute gives an empty string rather than null.
            return attribute == null ? string.Empty : value(attribute);
        }

        public static string GetTitle()
        {
            return Attribute<AssemblyTitleAttribute>(item => item.Title);
        }

        public static string GetCompany()
        {
            return Attribute<AssemblyCompanyAttribute>(item => item.Company);
        }

        public static string GetCopyright()
        {
            return Attribute<AssemblyCopyrightAttribute>(item => item.Copyright);
        }

        public static string GetProductVersion()
        {
            var version = Attribute<AssemblyInformationalVersionAttribute>(item => item.InformationalVersion);
            // An empty informational version falls back to the assembly version, e.g. 1.2.0.0.
            return version.Length > 0 ? version : Product.GetName().Version.ToString();
        }

        /// <summary>
        /// Loads every assembly in the folder; a missing folder loads nothing.
        /// </summary>
        public static void Load(string directory)
        {
            if (!Directory.Exists(directory))
            {
                return;
            }
            // Only the folder itself is searched, not subfolders; a file that fails to load throws
            // and stops the rest.
            foreach (var file in Directory.GetFiles(directory, "*.dll"))
            {
                Assembly.LoadFrom(file);
            }
        }
    }
}
