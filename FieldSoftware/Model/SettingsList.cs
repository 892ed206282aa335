/*
 * Reads keys shaped Prefix[n] into a plain string list ordered by n and keeps every edit in
 * memory; the IList members touch only that list. Update replaces every Prefix[ key in settings
 * with the current items, numbered from zero. Settings.Save is still needed to reach the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace CalvaVo.FieldSoftware.Model
{
    /// <summary>
    /// Acts as a list wrapper around a section of settings.  Update
    /// must be called after changing the items in order for the
    /// changes to be persisted in the settings object.
    /// </summary>
    public class SettingsList : IList<string>
    {
        private Settings settings;
        private string prefix;
        private List<string> values;

        public SettingsList(Settings settings, string prefix)
        {
            this.settings = settings;
            this.prefix = prefix;

            this.values = settings
                .Where(item => item.Key.StartsWith(prefix))
                .Select(item => new
                {
                    Opening = item.Key.IndexOf("["),
                    Closing = item.Key.LastIndexOf("]"),
                    Value = item.Value,
                    Key = item.Key
                })
                .Where(item =>
                    prefix.Length == item.Opening
                    && item.Opening < item.Closing
                    )
                .Select(item => new
                {
                    Index = item.Key.Substring(item.Opening + 1, item.Closing - (item.Opening + 1)).ToInt32(),
                    Value = item.Value
                })
                .Where(item => item.Index.HasValue)
                .OrderBy(item => item.Index)
                .Select(item => item.Value)
                .ToList();
        }

        public void Update()
        {
            // Including [ keeps Update from deleting keys that merely start with the prefix, such
            // as RecentFiles[0].
            var safePrefix = this.prefix + "[";

            // All old keys are removed first so a shorter list leaves no stale entries. ToList
            // avoids modifying the store while enumerating it.
            this.settings
                .Where(item => item.Key.StartsWith(safePrefix))
                .ToList()
                .ForEach(item => this.settings.Remove(item.Key));

            var index = 0;
            // Renumbers from zero, so items read from Recent[0] and Recent[5] are written back as
            // Recent[0] and Recent[1].
            this.values.ForEach(item => {
                this.settings[safePrefix + (index++) + "]"] = item;
            });
        }

        #region IList<string> Members

        public int IndexOf(string item)
        {
            return this.values.IndexOf(item);
        }

        public void Insert(int index, string item)
        {
            this.values.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            this.values.RemoveAt(index);
        }

        public string this[int index]
        {
            get
            {
                return this.values[index];
            }
            set
            {
                this.values[index] = value;
            }
        }

        #endregion

        #region ICollection<string> Members

        public void Add(string item)
        {
            this.values.Add(item);
        }

        public void Clear()
        {
            this.values.Clear();
        }

        public bool Contains(string item)
        {
            return this.values.Contains(item);
        }

        public void CopyTo(string[] array, int arrayIndex)
        {
            this.values.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return this.values.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(string item)
        {
            return this.values.Remove(item);
        }

        #endregion

        #region IEnumerable<string> Members

        public IEnumerator<string> GetEnumerator()
        {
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
