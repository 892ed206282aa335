/*
 * Serializes a keyed parameter to bytes: ToRaw writes the key and then the length, each KeyLength
 * bytes wide (two when unset), through the wrapper StreamCreator builds over a memory stream, then
 * copies Length bytes from Data. The exception type only carries an optional key.
 */
using System;
using System.Linq;
using CalvaVo.FieldSoftware.Orion;
using System.IO;
using CalvaVo.IO;

namespace CalvaVo.FieldSoftware.Orion.Aquarius
{
	public class ParameterLengthMismatchException : Exception
	{
		public uint? Key { get; private set; }
		public ParameterLengthMismatchException(uint? key)
		{
			Key = key;
		}
	}

	/// <summary>
	/// WARNING! Not thread safe!
	/// </summary>
	public class AquariusParameter
	{
		public AquariusParameter(Func<Stream, StreamBase> streamCreator)
		{
			StreamCreator = streamCreator;
		}

		public AquariusDataKey Key => (AquariusDataKey)KeyValue;

		public byte? KeyLength { get; set; }

		public ushort KeyValue { get; set; }
		public ushort Length { get; set; }
		public StreamBase Data { get; set; }

		public Func<Stream, StreamBase> StreamCreator { get; set; }

		public byte[] ToRaw()
		{
			byte[] raw;
			using (var ms = new MemoryStream())
			{
				var sw = StreamCreator(ms);
				sw.WriteKey(KeyLength ?? 2, (ushort)Key);
				sw.WriteKey(KeyLength ?? 2, Length);
				// Rewinding first makes repeated calls emit the same payload wherever Data was
				// last read, and it moves Data's position.
				Data.SeekToBeginning();
				// WARNING, this assumes that the stream writes the same number of bytes it reads.
				sw.Write(Data.Read(Length));

				// ToArray is taken inside the using block, before the memory stream is disposed.
				raw = ms.ToArray();
			}

			return raw;
		}
	}
}
