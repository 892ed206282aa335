using System;
using System.Collections.Generic;
using System.Text;

namespace CalvaVo.FieldSoftware.IO
{
	/// <summary>
	/// One record read by CsvReader: the raw text, its record index, and its values split on the
	/// commas that stand outside double quotes, each unescaped.
	/// </summary>
	public class CsvRecord
	{
		public CsvRecord(string line, long rowIndex)
		{
			this.Line = line;
			this.RowIndex = rowIndex;
			this.Values = Split(line);
		}

		public string Line { get; private set; }

		public long RowIndex { get; private set; }

		public IList<string> Values { get; private set; }

		public string this[int index]
		{
			get { return this.Values[index]; }
		}

		private static IList<string> Split(string line)
		{
			var values = new List<string>();
			var value = new StringBuilder();
			var quoted = false;
			foreach (var c in line ?? string.Empty)
			{
				if (c == '"')
				{
					quoted = !quoted;
				}
				if (c == ',' && !quoted)
				{
					values.Add(value.ToString().UnescapeCsv());
					value.Length = 0;
				}
				else
				{
					value.Append(c);
				}
			}
			values.Add(value.ToString().UnescapeCsv());
			return values;
		}
	}
}
