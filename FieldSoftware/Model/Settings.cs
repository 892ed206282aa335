/*
 * Keeps the application's settings as string pairs, loaded lazily from Settings.xml under the
 * local application data folder. Every public accessor calls EnsureIsFileLoaded first, so the file
 * is read on first use and never again for the instance. If no file can be loaded,
 * DefaultAssignments fill a fresh store, which is written out when the file is missing. Save
 * rewrites the whole file and then publishes SettingsSaved through the mediator.
 * SettingsDictionaryList and SettingsList read and write through the enumerator, the indexer and
 * Remove.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using CalvaVo.FieldSoftware.Collections;
using CalvaVo.FieldSoftware.Messages;
using CalvaVo.FieldSoftware.Xml;
using System.Collections;
using System.Reflection;
using System.IO.Compression;

namespace CalvaVo.FieldSoftware.Model
{
    public class Settings : IEnumerable<KeyValuePair<string, string>>
    {
        private IMediator mediator;
        private IDictionary<string, string> values;
        private SettingsDictionaryList deviceSettings;

        /// <summary>
        /// Static hooks that run in dictionary order against a new store when no file could be
        /// loaded. The dictionary is empty until other code adds entries.
        /// </summary>
        public static IDictionary<string, Action<Settings>> DefaultAssignments { get; private set; }

        static Settings()
        {
            DefaultAssignments = new Dictionary<string, Action<Settings>>
            {
            };
        }

        public Settings(IMediator mediator)
        {
            this.mediator = mediator;
        }

        /// <summary>
        /// The store is built with a factory returning string.Empty for keys. Writes stay in memory
        /// until Save is called.
        /// </summary>
        public string this[string key]
        {
            get
            {
                this.EnsureIsFileLoaded();
                return this.values[key];
            }

            set
            {
                this.EnsureIsFileLoaded();
                this.values[key] = value;
            }
        }

        public SettingsDictionaryList DeviceSettings
        {
            get
            {
                if (this.deviceSettings == null)
                {
                    // Built once from the settings present at first access. Later changes made
                    // directly through the indexer do not reach this cached list.
                    this.deviceSettings = new SettingsDictionaryList(this, "Device");
                }
                return this.deviceSettings;
            }
        }

        public ICollection<string> Keys
        {
            get
            {
                this.EnsureIsFileLoaded();
                return this.values.Keys;
            }
        }

        private void EnsureIsFileLoaded()
        {
            if (this.values != null)
            {
                return;
            }

            var path = this.GetFileLocation();
            if (this.LoadFromFile(path) == false)
            {
                // Reached when the file is missing or unreadable, so defaults are applied to a
                // fresh empty store. Only a missing file is written: an unreadable one is left as
                // it is, so its settings are not lost.
                this.values = new LazyDictionary<string, string>(key => string.Empty);

                // The field must be assigned before this line and before Save, since both reach
                // EnsureIsFileLoaded again. A null field here would start the load over.
                Settings.DefaultAssignments.ForEach(item => item.Value(this));

                // Failures while writing, including from the mediator publish inside Save, are
                // swallowed, so loading still succeeds with the in-memory defaults.
                try
                {
                    if (path.Exists == false)
                    {
                        this.Save();
                    }
                }
                catch { }
            }
        }

        private FileInfo GetFileLocation()
        {
            return FileInfoExtensions.EnsureFileLocation(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                AssemblyExtensions.GetCompany(),
                "Settings.xml"
                );
        }

        private bool LoadFromFile(FileInfo file)
        {
            if (file.Exists == false)
            {
                return false;
            }

            try
            {
                // Parsed into a local store and assigned to the field only after the whole file is
                // read. A parse error therefore leaves the field null, and the caller falls back
                // to defaults.
                var values = new LazyDictionary<string, string>(key => string.Empty);

                var parser = new XmlReaderStagedParser();
                parser.Stage("Setting", reader => {
                    // Each Setting element contributes its name and value attributes; a repeated
                    // name keeps the last value in the file.
                    values[reader.GetAttribute("name")] = reader.GetAttribute("value");
                });

                using (var fileStream = new FileStream(file.FullName, FileMode.Open, FileAccess.Read))
                using (var xml = XmlReader.Create(fileStream))
                {
                    parser.Parse(xml);
                    xml.Close();
                    fileStream.Close();
                }
                this.values = values;
            }
            catch { }
            // True only when the parse completed; on any exception the field is still null here.
            return this.values != null;
        }

        public bool Remove(string key)
        {
            // Loads the file first, so this works before any other member has been used.
            this.EnsureIsFileLoaded();
            return values.Remove(key);
        }

        public void Save()
        {
            this.EnsureIsFileLoaded();

            var path = this.GetFileLocation();

            // Overwrites the file each time with UTF-16 text, one Setting element per pair. Errors
            // here propagate to the caller.
            using (var writer = new XmlTextWriter(path.FullName, System.Text.Encoding.Unicode))
            {
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteStartElement("Settings");
                foreach (var item in this.values)
                {
                    writer.WriteStartElement("Setting");
                    writer.WriteAttributeString("value", item.Value);
                    writer.WriteAttributeString("name", item.Key);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.Close();
            }

            // Published after the writer is closed, so the file is complete when subscribers are
            // notified.
            this.mediator.Publish(new SettingsSaved(this));
        }

        #region IEnumerable<KeyValuePair<string,string>> Members

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            this.EnsureIsFileLoaded();
            return this.values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
