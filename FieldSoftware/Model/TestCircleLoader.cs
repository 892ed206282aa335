/*
 * Loads test circle definitions from an XML file on first use and serves them as lists split by
 * type, enumerating only the active ones. Every public member first calls EnsureIsFileLoaded. That
 * method tries a file under the application-data folder, then one in the working directory, and
 * throws if neither loads. The lists are filled once and kept. Save rewrites the Active flag in
 * the file on disk but leaves the in-memory lists as they were.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using CalvaVo.FieldSoftware.Xml;

namespace CalvaVo.FieldSoftware.Model {
    
    public class TestCircleLoader : IEnumerable<TestCircle> {

        private FileInfo fileLocation;
        private IList<TestCircle> loadedTestCircles;
        private IList<TestCircle> activeTestCircles;
        private IList<TestCircle> encTestCircles;
        private IList<TestCircle> rtrTestCircles;
        private IList<TestCircle> electronicTestCircles;

        #region Properties

        public IList<TestCircle> Loaded {
            get {
                EnsureIsFileLoaded();
                return loadedTestCircles;
            }
        }

        public IList<TestCircle> EncTestCircles {
            get {
                EnsureIsFileLoaded();
                return encTestCircles;
            }
        }

        public IList<TestCircle> RtrTestCircles {
            get {
                EnsureIsFileLoaded();
                return rtrTestCircles;
            }
        }

        public IList<TestCircle> ElectronicTestCircles {
            get {
                EnsureIsFileLoaded();
                return electronicTestCircles;
            }
        }

        #endregion

        /// <summary>
        /// The loaded list doubles as the loaded flag: once it is non-null, no file is read again.
        /// </summary>
        private void EnsureIsFileLoaded() {
            if (loadedTestCircles != null) {
                return;
            }

            /* Pull in All Defined Test Circles */
            var defaultLoadFileLocation = new string[] { 
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                AssemblyExtensions.GetCompany(),
                "SetTestCircles.xml"
                
            }.EnsureFileLocation();
            var legacyLoadFileLocation = new FileInfo("SetTestCircles.xml");

            // The second file is tried only when the first is missing or fails to parse, since
            // LoadFromFile leaves the lists null on failure.
            if(!LoadFromFile(defaultLoadFileLocation) && !LoadFromFile(legacyLoadFileLocation)) {

                var resultMessage = new StringBuilder()
                    .AppendLine(Properties.Resources.Unable_to_load_test_Circles)
                    .Append(" - ").AppendLine(defaultLoadFileLocation.DirectoryName)
                    .Append(" - ").AppendLine(legacyLoadFileLocation.DirectoryName);

                throw new ApplicationException(resultMessage.ToString());
            }
        }

        /// <summary>
        /// Returns true and replaces the lists when the file exists and parses; any exception while
        /// parsing resets the lists to null and returns false.
        /// </summary>
        private Boolean LoadFromFile(FileInfo file) {
            if(!file.Exists) {
                return false;
            }

            loadedTestCircles = new List<TestCircle>();
            encTestCircles = new List<TestCircle>();
            rtrTestCircles = new List<TestCircle>();
            electronicTestCircles = new List<TestCircle>();
            fileLocation = file;

            try {
                var parser = new XmlReaderStagedParser();

                parser.StageEntitySubTree<TestCircle>(
                    "TestCircle",
                    (entity) => loadedTestCircles.Add(entity),
                    (entity, reader) => {
                        // A missing or unparsable Active attribute gives null, which later counts
                        // as active.
                        entity.Active = reader.GetAttribute("Active").ToBoolean();
                    },
                    (subTreeParser) => {
                        // Missing or unparsable Code, Multiplier and Rollover values become 0
                        // through GetValueOrDefault.
                        subTreeParser
                            .Stage("Code", (entity, reader) => entity.Code = reader.ReadElementInt().GetValueOrDefault())
                            .Stage("Type", (entity, reader) => entity.Type = reader.ReadElementString())
                            .Stage("Description", (entity, reader) => entity.Description = reader.ReadElementString())
                            .Stage("Multiplier", (entity, reader) => entity.Multiplier = reader.ReadElementDouble().GetValueOrDefault())
                            .Stage("Rollover", (entity, reader) => entity.Rollover = reader.ReadElementUInt32().GetValueOrDefault())
                            ;
                    }
                );

                using(var stream = new FileStream(file.FullName, FileMode.Open, FileAccess.Read)) {
                    using(var xmlReader = XmlReader.Create(stream)) {
                        parser.Parse(xmlReader);
                        xmlReader.Close();
                    }
                }

                // An item is active unless its Active flag is explicitly false; the enumerator
                // returns only these items, while Loaded keeps every item.
                activeTestCircles = loadedTestCircles.Where(item => { return !item.Active.HasValue || item.Active.Value == true; }).ToList();
                // Type matching is exact and case-sensitive, so an item typed "enc" lands in none
                // of the three lists.
                encTestCircles = loadedTestCircles.Where(Item => { return Item.Type == "ENC"; }).ToList();
                rtrTestCircles = loadedTestCircles.Where((Item) => { return Item.Type == "RTR"; }).ToList();
                electronicTestCircles = loadedTestCircles.Where((Item) => { return Item.Type == "Electronic"; }).ToList();

            } catch {
                loadedTestCircles = null;
                encTestCircles = null;
                rtrTestCircles = null;
                electronicTestCircles = null;
            }

            return loadedTestCircles != null;
        }

        /// <summary>
        /// Rereads the file rather than using the loaded lists. It sets the flag on the first
        /// TestCircle node whose ID or Code text equals id and saves at once; if no node matches,
        /// the file is left untouched.
        /// </summary>
        public void Save(int id, bool enable) {
            EnsureIsFileLoaded();

            XmlDocument doc = new XmlDocument();
            doc.Load(this.fileLocation.FullName);
            XmlNodeList nodes = doc.SelectNodes("/TestCircles/TestCircle");
            foreach (XmlNode node in nodes) {
                // Only nodes whose first child is an ID or Code element can match, and the flag is written
                // to the first attribute, whatever its name.
                if ((node.FirstChild.Name == "ID" || node.FirstChild.Name == "Code") && node.FirstChild.InnerText == id.ToString()) {
                    // ToLower turns "True" or "False" into "true" or "false", which ToBoolean
                    // reads back when the file is next loaded.
                    node.Attributes[0].Value = enable.ToString().ToLower();
                    doc.Save(this.fileLocation.FullName);
                    break;
                }
            }
        }

        #region IEnumerable<TestCircle> Implementation

        /// <summary>
        /// Enumerates only the active items, not the full Loaded list.
        /// </summary>
        public IEnumerator<TestCircle> GetEnumerator() {
            EnsureIsFileLoaded();
            return activeTestCircles.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }

        #endregion

    }

}
