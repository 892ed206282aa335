using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace CalvaVo.FieldSoftware.IO
{
	public class CsvReader
		: IDisposable
	{
		/// <summary>
		/// Initializes an instance of the CsvReader class.
		/// </summary>
		/// <param name="fileName"></param>
		public CsvReader(string fileName)
			: this(new FileStream(fileName, FileMode.Open, FileAccess.Read))
		{
		}

		/// <summary>
		/// Initializes an instance of the CsvReader class.
		/// </summary>
		/// <param name="stream"></param>
		public CsvReader(Stream stream)
		{
			this.reader = new StreamReader(stream);
		}

		/// <summary>
		/// Initializes an instance of the CsvReader clas.
		/// </summary>
		/// <param name="reader"></param>
		public CsvReader(TextReader reader)
		{
			this.reader = reader;
		}

		private TextReader reader;

		/// <summary>
		/// Lines are read only as the sequence is enumerated, and the reader is never rewound. A
		/// second enumeration continues where the first stopped.
		/// </summary>
		public IEnumerable<CsvRecord> Rows
		{
			get
			{
				string sLine;
				while ((sLine = reader.ReadLine()) != null)
				{
					string sNextLine;
					// Example: the line a,"b is followed by c",d. These join into one record:
					// a,"b, a newline, then c",d.
					while (rexRunOnLine.IsMatch(sLine))
					{
						if ((sNextLine = reader.ReadLine()) != null)
						{
							// ReadLine strips the line break, so the join always uses \n, even if
							// the file used \r\n.
							sLine += "\n" + sNextLine;
						}
						else
						{
							// At end of file, a record with an unclosed quote is returned as it
							// stands.
							break;
						}
					}
					// rowIndex counts records, not physical lines.
					yield return new CsvRecord(sLine, rowIndex++);
				}
			}
		}
		private long rowIndex = 0L;
		public long RowIndex
		{
			get
			{
				return rowIndex;
			}
		}

		/// <summary>
		/// Matches a line with an odd number of double quotes, meaning it ends inside a quoted
		/// value.
		/// </summary>
		static Regex rexRunOnLine = new Regex("^[^\"]*(?:\"[^\"]*\"[^\"]*)*\"[^\"]*$");

		/// <summary>
		/// Finalizes an instance of the CsvReader class.
		/// </summary>
		~CsvReader()
		{
			this.Dispose(false);
		}

		protected virtual void Dispose(bool disposing)
		{
			// dispose of resources if not already disposed
			if (!Disposed)
			{
				// dispose of managed resources
				if (disposing)
				{
					// dispose of the reader
					if (this.reader != null)
					{
						this.reader.Close();
						reader.SafeDispose();
						reader = null;
					}
				}

				// object has been disposed
				Disposed = true;
			}
		}

		#region Properties

		/// <summary>
		/// Gets a boolean value indicating if this instance has been disposed.
		/// </summary>
		protected bool Disposed { get; private set; }

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			// dispose of the object and suppress finalization
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
