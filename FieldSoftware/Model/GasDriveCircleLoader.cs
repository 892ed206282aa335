/*
 * Reads gas drive circle definitions from an XML file the first time the loader is enumerated, and
 * yields only the active ones. Enumeration calls EnsureIsFileLoaded, which tries two file
 * locations through LoadFromFile and throws if neither loads. LoadFromFile stages a parser that
 * fills one GasDriveCircle per GasDriveCircle element, then filters the active list. The loaded
 * list doubles as the loaded-once flag, so after one success the file is not read again.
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

    /// <summary>
    /// Loads gas drive circles lazily on first access and exposes the active ones through
    /// enumeration, the same way TestCircleLoader loads the test circles.
    /// </summary>
    public class GasDriveCircleLoader : IEnumerable<GasDriveCircle> {

        /// <summary>
        /// Every circle parsed from the file. It is null until a load succeeds and is reset to null
        /// when parsing fails, which makes the next enumeration try the files again.
        /// </summary>
        private IList<GasDriveCircle> loadedGasDriveCircles;
        /// <summary>
        /// The subset of loaded circles whose Active is unset or true; it is assigned only after
        /// the whole file has parsed.
        /// </summary>
        private IList<GasDriveCircle> activeGasDriveCircles;

        /// <summary>
        /// The per-user application data file is tried first, then SetGasDriveCircles.xml in the
        /// working directory.
        /// </summary>
        private void EnsureIsFileLoaded() {
            if (loadedGasDriveCircles != null) {
                return;
            }

            var defaultLoadFileLocation = new string[] {
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                AssemblyExtensions.GetCompany(),
                "SetGasDriveCircles.xml"
            }.EnsureFileLocation();
            var legacyLoadFileLocation = new FileInfo("SetGasDriveCircles.xml");

            // The legacy file is read only if the default one is missing or fails to load, because
            // && short-circuits; a good default file wins.
            if(!LoadFromFile(defaultLoadFileLocation) && !LoadFromFile(legacyLoadFileLocation)) {

                // The message lists the directory of each location, not the full file paths.
                var resultMessage = new StringBuilder()
                    .AppendLine(Properties.Resources.Unable_to_load_Gas_Drive_Circles)
                    .Append(" - ").AppendLine(defaultLoadFileLocation.DirectoryName)
                    .Append(" - ").AppendLine(legacyLoadFileLocation.DirectoryName);

                throw new ApplicationException(resultMessage.ToString());
            }
        }

        private Boolean LoadFromFile(FileInfo file) {
            if(!file.Exists) {
                return false;
            }

            // Assigned before parsing because the add callback appends to this field as each
            // element completes.
            loadedGasDriveCircles = new List<GasDriveCircle>();

            try {
                var parser = new XmlReaderStagedParser();

                parser.StageEntitySubTree<GasDriveCircle>(
                    "GasDriveCircle",
                    (entity) => loadedGasDriveCircles.Add(entity),
                    (entity, reader) => {
                        // A missing or unparsable Active attribute yields null, which counts as active.
                        entity.Active = reader.GetAttribute("Active").ToBoolean();
                    },
                    (subTreeParser) => {
                        // Each child element sets one property. A null read value becomes the
                        // type's default through GetValueOrDefault, so an unreadable ID gives 0;
                        // an element that is absent leaves the property unset.
                        subTreeParser
                            .Stage("ID", (entity, reader) => entity.ID = reader.ReadElementInt().GetValueOrDefault())
                            .Stage("Description", (entity, reader) => entity.Description = reader.ReadElementString())
                            .Stage("Units", (entity, reader) => entity.Units = reader.ReadElementString())
                            .Stage("Resolution", (entity, reader) => entity.Resolution = reader.ReadElementDouble().GetValueOrDefault())
                            .Stage("DialsQuantity", (entity, reader) => entity.DialsQuantity = reader.ReadElementUInt32().GetValueOrDefault())
                            .Stage("SubcountDigitsQuantity", (entity, reader) => entity.SubcountDigitsQuantity = reader.ReadElementInt().GetValueOrDefault())
                            .Stage("Rollover", (entity, reader) => entity.Rollover = reader.ReadElementUInt32().GetValueOrDefault())
                            .Stage("IndexIncrementCounts", (entity, reader) => entity.IndexIncrementCounts = reader.ReadElementByte().GetValueOrDefault())
                            .Stage("MeterPulsesPerIndexIncrement", (entity, reader) => entity.MeterPulsesPerIndexIncrement = reader.ReadElementByte().GetValueOrDefault())
                            ;
                    }
                );

                using(var stream = new FileStream(file.FullName, FileMode.Open, FileAccess.Read)) {
                    using(var xmlReader = XmlReader.Create(stream)) {
                        parser.Parse(xmlReader);
                        xmlReader.Close();
                    }
                }

                // A null Active counts as active, so false is the only value that drops a circle.
                activeGasDriveCircles = loadedGasDriveCircles.Where(item => { return !item.Active.HasValue || item.Active.Value == true; }).ToList();

            } catch {
                // Any exception, from opening or from parsing, discards the partial list so that
                // the caller sees failure and moves on to the next location.
                loadedGasDriveCircles = null;
            }

            return loadedGasDriveCircles != null;
        }

        #region IEnumerable<GasDriveCircle> Implementation

        public IEnumerator<GasDriveCircle> GetEnumerator() {
            EnsureIsFileLoaded();
            // Returns the enumerator of the stored list, so every enumeration walks the list from
            // the first successful load.
            return activeGasDriveCircles.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }

        #endregion

    }

}
