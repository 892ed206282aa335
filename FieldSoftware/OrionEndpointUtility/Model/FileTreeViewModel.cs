/*
 * Keeps a serial number with a list of files, each paired with its date string rewritten on
 * insertion as "yyyy-MM-dd HH:mm:ss". ToString returns the serial number, so any list bound to
 * these objects shows it.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
    public class FileTreeViewModel
    {
        public FileTreeViewModel(string serialNumber)
        {
            this.SerailNumber = serialNumber;
            this.Files = new List<KeyValuePair<FileInfo, string>>();
        }

        public string SerailNumber { get; set; }

        public List<KeyValuePair<FileInfo, string>> Files { get; set; }

        public void AddValue(FileInfo file, string date)
        {
            // DateTime.Parse uses the current culture and throws on text it cannot read, so in
            // that case nothing is added.
            date = DateTime.Parse(date).ToString("yyyy-MM-dd HH:mm:ss");
            this.Files.Add(new KeyValuePair<FileInfo, string>(file, date));
        }

        public override string ToString()
        {
            return this.SerailNumber.ToString();
        }
    }
}
