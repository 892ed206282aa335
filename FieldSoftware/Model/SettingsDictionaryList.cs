/*
 * Presents settings keys of the form Prefix[i].Name as a list of dictionaries, one per index, each
 * mapping Name to value. The constructor takes a snapshot, and afterwards the in-memory list is
 * the working copy. Add, Remove and Update write that copy back through the Settings indexer under
 * the Prefix[i]. scheme. Nothing reaches the file until Settings.Save is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalvaVo.FieldSoftware.Collections;
using System.Collections;

namespace CalvaVo.FieldSoftware.Model
{
    public class SettingsDictionaryList: IEnumerable<IDictionary<string, string>>
    {
        private Settings settings;
        private string prefix;
        private List<IDictionary<string, string>> list;

        public SettingsDictionaryList(Settings settings, string prefix)
        {
            this.settings = settings;
            this.prefix = prefix;

            this.list = new List<IDictionary<string, string>>();

            // Example: Device[0].Port=COM1 splits into Device[0] and Port and joins group
            // Device[0]. Keys with no dot, or with more than one dot such as Device[0].A.B, are
            // skipped.
            foreach (var item in settings
                .Where(item => item.Key.StartsWith(prefix))
                .Select(item => new
                {
                    KeySegments = item.Key.Split('.'),
                    Value = item.Value
                })
                .Where(item => item.KeySegments.Count() == 2)
                .GroupBy(item => item.KeySegments[0]))
            {

                var list = new LazyDictionary<string, string>(key => string.Empty);

                foreach (var inner in item)
                {
                    list[inner.KeySegments[1]] = inner.Value;
                }

                this.list.Add(list);
            }
        }

        public int Count
        {
            get { return this.list.Count; }
        }

        /// <summary>
        /// Returns the stored dictionary itself; changes to it are written to settings only by a
        /// later Update.
        /// </summary>
        public IDictionary<string, string> this[int index]
        {
            get
            {
                return this.list[index];
            }
        }

        public void Add(IDictionary<string, string> item)
        {
            // Held like the loaded entries: a key the entry lacks (BaudRate, Parity ...) reads as
            // empty, so readers fall back to their defaults in this session as after a restart.
            var entry = new LazyDictionary<string, string>(key => string.Empty);
            foreach (var pair in item)
            {
                entry[pair.Key] = pair.Value;
            }
            this.list.Add(entry);
            // Writes the copy at its new last index, e.g. as Device[2].* when two entries existed
            // before.
            this.Update(this.list.Count - 1);
        }

        public void Clear()
        {
            // ToList is needed because removing keys while enumerating the settings store would
            // change the collection being enumerated.
            this.settings
                .Where(item => item.Key.StartsWith(this.prefix))
                .ToList()
                .ForEach(item => this.settings.Remove(item.Key));
            this.list.Clear();
        }

        private string CreateIndexedPrefix(int index)
        {
            return this.prefix + "[" + index + "]";
        }

        public void Remove(int index)
        {
            // Deletes the keys of index and of every later index. E.g. with three entries,
            // Remove(1) deletes Device[1].* and Device[2].*, and the loop below rewrites the
            // survivor as Device[1].*.
            Enumerable.Range(index, this.list.Count - index)
                .GroupJoin(
                    settings
                        .Where(item => item.Key.StartsWith(this.prefix))
                        .Select(item => new
                        {
                            KeySegments = item.Key.Split('.'),
                            Value = item.Value,
                            Key = item.Key
                        })
                        .Where(item => item.KeySegments.Count() == 2),
                    this.CreateIndexedPrefix,
                    inner => inner.KeySegments.FirstOrDefault(),
                    (outer, inner) => inner.ToList()
                )
                .SelectMany(item => item)
                .ForEach(item => this.settings.Remove(item.Key));
            this.list.RemoveAt(index);

            // Update all the indexes past this one to match 
            // up with the shifted list
            while (index < this.list.Count)
            {
                this.Update(index);
                ++index;
            }
        }

        public void Update(int index)
        {
            // Writes each pair as Prefix[index].Key; this only adds or overwrites keys and removes
            // none.
            this.list[index].ForEach(item =>
            {
                this.settings[this.CreateIndexedPrefix(index) + "." + item.Key] = item.Value;
            });
        }

        public void Update(IDictionary<string, string> item)
        {
            // The argument must be an instance obtained from this list through the indexer or
            // enumeration, because Add stores a copy rather than its argument. A dictionary that
            // is not found gives -1, and nothing is written.
            var index = this.list.IndexOf(item);
            if(index != -1) {
                this.Update(index);
            }
        }

        #region IEnumerable<IDictionary<string,string>> Members

        public IEnumerator<IDictionary<string, string>> GetEnumerator()
        {
            return this.list.GetEnumerator();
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
