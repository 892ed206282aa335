/*
 * Writes one endpoint's logged profile to a CSV file in three sections: a header row, a row of
 * endpoint metadata taken from the properties, and then a reading header followed by one row per
 * valid reading. The caller must fill the properties, Readings included, before calling Save. Save
 * builds the file name, creates the folders and overwrites any existing file of that name. The
 * profileUseOldCsvFormat flag drops three flag columns from the reading header and is also passed
 * to each reading's WriteCsv.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalvaVo.FieldSoftware.OrionEndpointUtility;

namespace CalvaVo.FieldSoftware.Orion {
    public class LegacyCSVProfileOutputer {
        public string SerialNumber { get; set; }
        public String Interval { get; set; }
        public Status Status { get; set; }
        public String ReadResolutionCode { get; set; }
        public String ReadResolutionDescription { get; set; }
        public String UserPin { get; set; }
        public DateTime CapturedOn { get; set; }
        public float PressureFactor { get; set; }

        public IEnumerable<OrionProfileRead> Readings { get; set; }

        /// <summary>
        /// Maps the endpoint type to a register type code. RTR types give "0"; the ADE, ELCD,
        /// Permalog, MagMeter and Valve group gives "1"; the gas types give "2". Any other type
        /// falls through to "4".
        /// </summary>
        private string GetRegisterTypeID(Status status) {
            switch (status.EndpointType) {
                case EndpointType.RTR:
                case EndpointType.DualRTR:
                    return "0";
                case EndpointType.ADE:
                case EndpointType.ELCD:
                case EndpointType.Permalog:
                case EndpointType.MagMeter:
                case EndpointType.Valve:
                case EndpointType.DualADE:
                case EndpointType.DualELCD:
                case EndpointType.DualPermalog:
                case EndpointType.DualMagMeter:
                    return "1";
                case EndpointType.Gas:
                case EndpointType.GasIntegral:
                case EndpointType.GasRemote:
                case EndpointType.DualGasRemote:
                case EndpointType.RepeatedGas:
                    return "2";
                default:
                    return "4";
            }
        }

        /// <summary>
        /// Uses the same three groups as GetRegisterTypeID so the ID and description columns stay
        /// paired. A type added to only one switch would write, for example, "1" next to "Unknown".
        /// </summary>
        private string GetRegisterTypeDescription(Status status) {

            switch (status.EndpointType) {
                case EndpointType.RTR:
                case EndpointType.DualRTR:
                    return "RTR";
                case EndpointType.ADE:
                case EndpointType.ELCD:
                case EndpointType.Permalog:
                case EndpointType.MagMeter:
                case EndpointType.Valve:
                case EndpointType.DualADE:
                case EndpointType.DualELCD:
                case EndpointType.DualPermalog:
                case EndpointType.DualMagMeter:
                    return "ADE";
                case EndpointType.Gas:
                case EndpointType.GasIntegral:
                case EndpointType.GasRemote:
                case EndpointType.DualGasRemote:
                case EndpointType.RepeatedGas:
                    return "GAS";
                default:
                    return "Unknown";
            }
        }
        /// <summary>
        /// Saves the specified data as a csv using the provided directory path where each element in the array is a directory. 
        /// Ensures the path is created if it doesn't exist. If the directoryPathFragments = "c:\temp\", "A", "B") then the output file 
        /// will be saved in the folder c:\temp\A\B\
        /// </summary>
        /// <param name="directoryPathFragements">"c:\", "temp", "Import Files", "Export Files"</param>
        public FileInfo Save(bool profileUseOldCsvFormat, params string[] directoryPathFragements) {
            // Add File Name to Path Fragments
            var pathFragements = directoryPathFragements.ToList();
            // The name is SerialNumber, a space, then CapturedOn formatted as yyyyMMdd HHmmss. Two
            // saves of the same serial within one second get the same name.
            pathFragements.Add(String.Format("{0} {1}.csv", SerialNumber, CapturedOn.ToString("yyyyMMdd HHmmss")));

            // Create the directories and validate the full path is there, combine them into a new string 
            // this must be the filename, not just the directory 
            var filePathFragment = pathFragements.ToArray();
            var outputPath = FileInfoExtensions.EnsureFileLocation(filePathFragment);

            // FileMode.Create truncates an existing file with the same name.
            using (var OutputWriter = new StreamWriter(new FileStream(outputPath.FullName, System.IO.FileMode.Create))) {
                OutputWriter.Write("\"S/N\",");
                OutputWriter.Write("\"Logging Interval In Minutes\",");
                OutputWriter.Write("\"Technology ID\",");
                OutputWriter.Write("\"Technology Desc\",");
                OutputWriter.Write("\"Register Type ID\",");
                OutputWriter.Write("\"Register Type Desc\",");
                OutputWriter.Write("\"Test Circle ID\",");
                OutputWriter.Write("\"Test Circle Desc\",");
                OutputWriter.Write("\"User ID\",");
                OutputWriter.Write("\"Logging Start Date/Time\",");
                OutputWriter.Write("\"Logging Stop Date/Time\",");
                OutputWriter.WriteLine("\"Pressure Compensation\"");

                // Field values are written as they are, without escaping. Only the description and
                // user columns are wrapped in quotes here.
                OutputWriter.Write(this.SerialNumber);
                OutputWriter.Write(",");
                OutputWriter.Write(this.Interval);
                OutputWriter.Write(",");
                // The technology ID is always 0 and its description is always "Transmitter".
                OutputWriter.Write((long)0);
                OutputWriter.Write(",\"Transmitter\",");
                // A null Status leaves both register type columns empty instead of throwing.
                OutputWriter.Write((Status != null) ? GetRegisterTypeID(this.Status) : String.Empty);
                OutputWriter.Write(",\"");
                OutputWriter.Write((Status != null) ? GetRegisterTypeDescription(this.Status) : String.Empty);
                OutputWriter.Write("\",");
                OutputWriter.Write(this.ReadResolutionCode);
                OutputWriter.Write(",\"");
                OutputWriter.Write(this.ReadResolutionDescription);
                OutputWriter.Write("\",\"");
                OutputWriter.Write(this.UserPin);
                OutputWriter.Write("\"," );

                // Takes the earliest date among valid readings that have a valid date. A null
                // Readings collection throws here. If no reading qualifies, Min over the nullable
                // dates returns null, so the start column stays empty.
                var minDate = (from item in Readings
                               where item.Valid && item.ReadingDate.IsValid()
                               select item.ReadingDate).Min();
                // The "/" in the custom format is replaced by the current culture's date
                // separator. H gives the hour without a leading zero, so the time reads like
                // 9:05:07.
                if (minDate != null) { OutputWriter.Write(minDate.Value.ToString("yyyy/MM/dd H:mm:ss")); }

                OutputWriter.Write(",");
                var maxDate = (from item in Readings
                               where item.Valid && item.ReadingDate.IsValid()
                               select item.ReadingDate).Max();
                if (maxDate != null) { OutputWriter.Write(maxDate.Value.ToString("yyyy/MM/dd H:mm:ss")); }

                OutputWriter.Write(",");
                // N6 gives six decimals and culture group separators, so 1.5 becomes 1.500000 and
                // values of 1000 or more contain a group separator.
                OutputWriter.WriteLine(this.PressureFactor.ToString("N6"));

                OutputWriter.Write("\"Reading\",");
                OutputWriter.Write("\"Consumption\",");
                OutputWriter.Write("\"Tamper Indicator\",");
                OutputWriter.Write("\"Leak Indicator\",");
                // The same flag goes to WriteCsv below, so the header and the rows are switched
                // together.
                if (!profileUseOldCsvFormat) {
                    OutputWriter.Write("\"Reverse Flow\",");
                    OutputWriter.Write("\"IR Programmed\",");
                    OutputWriter.Write("\"Device Error\",");
                }
                OutputWriter.Write("\"Bad Read Indicator\",");
                OutputWriter.WriteLine("\"Reading Date/Time\"");
                // Only valid readings are written, sorted by date. Unlike the start and stop
                // dates, readings whose date fails IsValid are still included.
                foreach (var item in (from item in Readings
                                      where item.Valid
                                      orderby item.ReadingDate
                                      select item)) {
                    item.WriteCsv(profileUseOldCsvFormat, OutputWriter);
                }

                OutputWriter.Close();
            }

            return outputPath;
        }

    }
}
