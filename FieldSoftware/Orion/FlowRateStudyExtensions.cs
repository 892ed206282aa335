/*
 * Appends flow-rate study records to an XML archive file through an extension method on FileInfo.
 * If the file is missing, it is created with a FlowRateStudies root holding one FlowRateStudy
 * element per non-null result. If it exists, its root is loaded, the new elements are added as
 * children and the file is saved back.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace CalvaVo.FieldSoftware.Orion
{
    public static class FlowRateStudyExtensions
    {
        #region IO Extensions

        #region Xml Helpers

        /// <summary>
        /// Appends the specified collection of FLowRateResults to a new or existing FlowRateStudy
        /// archive file.
        /// </summary>
        /// <param name="file">File to be updated</param>
        /// <param name="toSave">Collection of results to be appended to the specified file</param>
        public static void AppendFile(this FileInfo file, params FlowRateResults[] toSave)
        {
            //New File
            if (!file.Exists)
            {
                // FileMode.Create starts a new file. If there are no results, or only nulls, the
                // file still gets an empty FlowRateStudies root.
                using (FileStream fs = new FileStream(file.FullName, FileMode.Create))
                using (XmlTextWriter writer = new XmlTextWriter(fs, System.Text.Encoding.Unicode))
                {
                    writer.Formatting = Formatting.Indented;

                    writer.WriteStartElement("FlowRateStudies");

                    foreach (FlowRateResults results in toSave)
                    {
                        // Null entries in the params array are skipped in both branches, so they
                        // produce no element.
                        if (results == null)
                            continue;

                        writer.WriteStartElement("FlowRateStudy");
                        writer.WriteElementString("TxNumber", results.SerialNumber.ToString());
                        writer.WriteElementString("IntervalCount", results.Intervals.ToString());
                        writer.WriteElementString("FlowMin", results.MinimumRead.ToString());
                        writer.WriteElementString("FlowMax", results.MaximumRead.ToString());
                        writer.WriteElementString("FlowTotal", results.TotalRead.ToString());
                        // DateTime.ToString() with no format uses the current culture, so the
                        // stored date text depends on the machine that writes it.
                        writer.WriteElementString("StartDateTime", results.StartTime.ToString());
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                    writer.Close();
                }
            }
            //Existing File
            else
            {
                // The existing file must already hold well-formed XML, because it is loaded as a
                // whole before anything is added.
                var doc = XElement.Load(file.FullName);
                foreach (FlowRateResults results in toSave)
                {
                    if (results == null)
                        continue;

                    // In this branch TxNumber is written as an attribute of FlowRateStudy, whereas
                    // the new-file branch writes it as a child element.
                    doc.Add(
                    new XElement("FlowRateStudy",
                        new XAttribute("TxNumber", results.SerialNumber.ToString()),
                        new XElement("IntervalCount", results.Intervals.ToString()),
                        new XElement("FlowMin", results.MinimumRead.ToString()),
                        new XElement("FlowMax", results.MaximumRead.ToString()),
                        new XElement("FlowTotal", results.TotalRead.ToString()),
                        new XElement("StartDateTime", results.StartTime.ToString())));

                    // The file is rewritten after each non-null result. If nothing is appended, it
                    // is left untouched.
                    doc.Save(file.FullName);
                }
            }
        }

        #endregion

        #endregion
    }
}
