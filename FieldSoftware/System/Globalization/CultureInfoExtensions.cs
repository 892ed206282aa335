/*
 * Lists the cultures the application can display. en-US comes first, then one culture for each
 * subdirectory beside the executing assembly whose name is a culture and for which a satellite
 * assembly loads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Security.Cryptography;

namespace System.Globalization
{
    public static class CultureInfoExtensions
    {
        private static char[] cultureInfoTrimCharacters = new[] { '.', Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar, Path.VolumeSeparatorChar };

        public static IList<CultureInfo> GetAvailableCultures()
        {
            var available = Assembly.GetExecutingAssembly();

            // Include all the known culture infos for the current
            // executing path, and en-US.
            var assemblyPath = new DirectoryInfo(Path.GetDirectoryName(new Uri(available.GetName().CodeBase).LocalPath));
            var cultures = assemblyPath.GetDirectories()
                .Select(dir =>
                {
                    CultureInfo culture = null;
                    try
                    {
                        // Trim strips dots and path separator characters from the ends of the
                        // folder name only.
                        culture = new CultureInfo(dir.Name.Trim(cultureInfoTrimCharacters));
                        // Loaded only as a check: if no satellite assembly exists for the culture
                        // this throws, and the folder is skipped.
                        available.GetSatelliteAssembly(culture);
                    }
                    catch (Exception) // Don't include it.
                    {
                        return null;
                    }

                    return culture;
                })
                .Where(culture => culture != null).ToList();
            
            cultures.Insert(0, new CultureInfo("en-US"));

            return cultures;
        }
    }
}
