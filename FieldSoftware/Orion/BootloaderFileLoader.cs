/*
 * Loads a firmware package (Latest.fwpkg, a zip) into parsed BootloaderFile objects and picks
 * which file to send to a device, either from its endpoint type and firmware version or from a
 * numeric product code. LoadPackage fills the bootloaderFiles list that every selector reads. Both
 * DetermineUpdate overloads call LoadPackage first while that list is still null, and an empty
 * package still leaves a non-null list, so this lazy load happens once. Each selector filters
 * files by type and stored properties, orders them and takes the last match, so the highest
 * version wins and null means no match.
 */
using CalvaVo.FieldSoftware.Collections;
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace CalvaVo.FieldSoftware.Orion
{
    public class BootloaderFileLoader
    {
        /// <summary>
        /// Maps a lowercase file extension without its dot, such as "gwbin", to the parser for that
        /// format.
        /// </summary>
        Func<string, IBootloaderFileParser> parsers;
        Assembly entryAssembly;
        /// <summary>
        /// Null until LoadPackage runs. The selector lambdas read it when they are invoked, not
        /// when they are built, so they see whatever the latest load produced.
        /// </summary>
        List<BootloaderFile> bootloaderFiles;
        LazyDictionary<EndpointType, Func<FirmwareVersion, BootloaderFile>> legacyFileSelectors;
        LazyDictionary<uint, Func<BootloaderFile>> productCodeSelectors;

        public BootloaderFileLoader(Func<string, IBootloaderFileParser> parsers, Assembly entryAssembly)
        {
            this.parsers = parsers;
            this.entryAssembly = entryAssembly;
            // Selectors for Orion ME endpoints: each takes the device's firmware version and looks
            // up a .gwbin for the listed hardware family by major version, and several endpoint
            // types share one family. For any key, the lambda given to the constructor builds a
            // selector that returns null.
            this.legacyFileSelectors = new LazyDictionary<EndpointType, Func<FirmwareVersion, BootloaderFile>>(key => version => null)
            {
                { EndpointType.BaseRegisterLCD, version => FindLegacyFile(version.Major, HardwareType.RTR) },   
                { EndpointType.BaseRegisterNoLCD, version => FindLegacyFile(version.Major, HardwareType.Encoder) },   
                { EndpointType.BaseRegisterGas, version => FindLegacyFile(version.Major, HardwareType.Gas) },   
                { EndpointType.BaseRegisterWater, version => FindLegacyFile(version.Major, HardwareType.Encoder) },  
                { EndpointType.BaseRegisterWaterTemp, version => FindLegacyFile(version.Major, HardwareType.Encoder) },           
                { EndpointType.BaseRegisterGasRemote, version => FindLegacyFile(version.Major, HardwareType.GasRemote) },   
                { EndpointType.BaseRegisterEncoder, version => FindLegacyFile(version.Major, HardwareType.Encoder) },           
                { EndpointType.BaseRegisterEncoderLCD, version => FindLegacyFile(version.Major, HardwareType.Encoder) },           
                { EndpointType.BaseRegisterReedSwitch, version => FindLegacyFile(version.Major, HardwareType.ReedSwitch) },   
                { EndpointType.Unknown, version => FindLegacyFile(version.Major, HardwareType.RTR) },           
                { EndpointType.Solid, version => FindLegacyFile(version.Major, HardwareType.Encoder) },   
                { EndpointType.SolidEconomy, version => FindLegacyFile(version.Major, HardwareType.Encoder) },           
                { EndpointType.SolidECL, version => FindLegacyFile(version.Major, HardwareType.Encoder) },           
                { EndpointType.SolidGas, version => FindLegacyFile(version.Major, HardwareType.GasRemote) },   
                { EndpointType.SolidFireLine, version => FindLegacyFile(version.Major, HardwareType.Encoder) },           
                { EndpointType.SolidLCD, version => FindLegacyFile(version.Major, HardwareType.Encoder) },          
                { EndpointType.SolidEconomyLCD, version => FindLegacyFile(version.Major, HardwareType.ReedSwitch) }
            };                        

            // The constructor lambda builds a selector over .fwbin files whose ProductCode equals
            // the code. It drops 'v' and 'V' from FirmwareVersion and orders by the last
            // dot-separated number, so "v1.2.10" sorts by 10, then LastOrDefault takes the highest
            // match or null. The listed codes map 256–260 and 512–516 to .gwbin files of major
            // version 1 and 2 instead.
            this.productCodeSelectors = new LazyDictionary<uint, Func<BootloaderFile>>(code => () => this
                .bootloaderFiles
                .Where(item => item.Type == BootloaderFileType.Fwbin && item.Get<uint>("ProductCode") == code)
                .OrderBy(item => item.Get<string>("FirmwareVersion")
                    .Replace("v", string.Empty)
                    .Replace("V", string.Empty)
                    .Split('.')
                    .Select(verSeg => verSeg.ToInt32())
                    .LastOrDefault())
                .LastOrDefault())
            {
                { 256, () => FindLegacyFile(1, HardwareType.RTR) },
                { 257, () => FindLegacyFile(1, HardwareType.Encoder) },
                { 258, () => FindLegacyFile(1, HardwareType.Gas) },
                { 259, () => FindLegacyFile(1, HardwareType.GasRemote) },
                { 260, () => FindLegacyFile(1, HardwareType.ReedSwitch) },
                { 512, () => FindLegacyFile(2, HardwareType.RTR) },
                { 513, () => FindLegacyFile(2, HardwareType.Encoder) },
                { 514, () => FindLegacyFile(2, HardwareType.Gas) },
                { 515, () => FindLegacyFile(2, HardwareType.GasRemote) },
                { 516, () => FindLegacyFile(2, HardwareType.ReedSwitch) }
            }; 
        }

        /// <summary>
        /// Returns the bootloader file (a .gwbin, whose parser reads HardwareType, MajorVersion and
        /// MinorVersion) with the highest MinorVersion for the given hardware and major version, or
        /// null if none matches.
        /// </summary>
        private BootloaderFile FindLegacyFile(byte majorVersion, HardwareType type)
        {
            // OrderBy is stable, so among files with the same MinorVersion the one later in the
            // package is returned.
            return this
                .bootloaderFiles
                .Where(item => item.Type == BootloaderFileType.Gwbin && item.Get<HardwareType>("HardwareType") == type && item.Get<byte>("MajorVersion") == majorVersion)   
                .OrderBy(item => item.Get<byte>("MinorVersion"))
                .LastOrDefault();                 
        }

        /// <summary>
        /// Extracts each acceptable entry of the package into the temp folder, parses it by
        /// extension and replaces bootloaderFiles with the non-null results. When no package is
        /// found, it stores and returns an empty list.
        /// </summary>
        public IList<BootloaderFile> LoadPackage()
        {
            List<BootloaderFile> list = new List<BootloaderFile>();
            string pathRoot = Path.GetTempPath();

            // The first choice is Latest.fwpkg under the user's application data folder, in a
            // subfolder named after the company.
            FileInfo locationPath = FileInfoExtensions.EnsureFileLocation(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                AssemblyExtensions.GetCompany(),
                "Latest.fwpkg");

            // Otherwise it falls back to a Latest.fwpkg beside the entry assembly.
            if (!locationPath.Exists)
            {
                string installFile = entryAssembly.GetName().CodeBase;
                // CodeBase is a file: URI; its local path gives the folder.
                string directoryPathName = new FileInfo(new Uri(installFile).LocalPath).DirectoryName;
                locationPath = new FileInfo(Path.Combine(directoryPathName, "Latest.fwpkg"));
            }

            if (locationPath.Exists)
            {
                using (var input = new FileStream(locationPath.FullName, FileMode.Open, FileAccess.Read))
                {
                    using (var zip = ZipFile.Read(input))
                    {
                        foreach (ZipEntry entry in zip)
                        {
                            // A rooted name would make Path.Combine ignore pathRoot, and a ".."
                            // segment would climb above it, so such entries are neither extracted
                            // nor parsed.
                            if (!IsRelativeEntryName(entry.FileName))
                            {
                                continue;
                            }

                            // Existing files of the same name in the temp folder are overwritten
                            // silently, so an earlier extraction does not block this one.
                            entry.Extract(pathRoot, ExtractExistingFileAction.OverwriteSilently);
                            var file = new FileInfo(Path.Combine(pathRoot, entry.FileName));
                            // The parser is chosen by extension: "Boot.GWBIN" gives ".GWBIN",
                            // which becomes "gwbin".
                            IBootloaderFileParser parser = parsers(file.Extension.Replace(".", string.Empty).ToLower());

                            using (var stream = file.Open(FileMode.Open, FileAccess.Read))
                            {
                                var bootloaderFile = parser.Parse(stream);                               

                                // A parser may return null for content it does not accept, and
                                // such files are left out.
                                if (bootloaderFile != null)
                                {
                                    list.Add(bootloaderFile);                                         
                                }
                            }
                        }
                    }
                }
            }

            // The list is assigned only after the whole package has been read, so an exception
            // partway through leaves the previous list in place.
            this.bootloaderFiles = list;
            return list;
        }

        private static bool IsRelativeEntryName(string name)
        {
            // Rejects empty names, rooted names and any name containing a colon, which covers
            // drive-qualified names such as "C:x".
            if (string.IsNullOrEmpty(name) || Path.IsPathRooted(name) || name.IndexOf(':') >= 0)
            {
                return false;
            }

            // Splits on both '/' and '\\'. "fw/../x.gwbin" fails here, while "fw/x.gwbin" passes.
            foreach (string segment in name.Split('/', '\\'))
            {
                if (segment == "..")
                {
                    return false;
                }
            }

            return true;
        }

        public BootloaderFile DetermineUpdate(Status status, FirmwareVersion version)
        {
            if (this.bootloaderFiles == null)
            {
                this.LoadPackage();
            }

            // Devices that are not Orion ME get the WMBus .gwbin for their major version, whatever
            // their endpoint type.
            if (!version.IsOrionME)
            {
                return FindLegacyFile(version.Major, HardwareType.WMBus);
            }

            // For example, BaseRegisterGas with major version 2 returns the Gas .gwbin of major 2
            // with the highest minor version. Endpoint types without an entry give null.
            return legacyFileSelectors[status.EndpointType](version);
        }

        public BootloaderFile DetermineUpdate(uint productCode)
        {
            if (this.bootloaderFiles == null)
            {
                this.LoadPackage();
            }

            // Product code 513 maps to the Encoder .gwbin of major 2. An unlisted code searches
            // .fwbin files by ProductCode.
            return productCodeSelectors[productCode]();
        }
    }
}
