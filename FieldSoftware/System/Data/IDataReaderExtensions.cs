/*
 * Typed column readers that return null for DBNull instead of letting the typed getter throw.
 * Overloads take either a column name, resolved through GetOrdinal (which throws for an unknown
 * name), or an ordinal.
 */
using System;
using System.Data;
using System.Text;

namespace System.Data
{
	public static class IDataReaderExtensions
	{
		public static bool? GetBoolean(this IDataReader reader, string columnName)
		{
			var ordinal = reader.GetOrdinal(columnName);
			return !reader.IsDBNull(ordinal) ? (bool?)reader.GetBoolean(ordinal) : null;
		}

		public static byte[] GetBytes(this IDataReader reader, string columnName, long offset, int length)
		{
			var ordinal = reader.GetOrdinal(columnName);
			byte[] val = null;
			// The count returned by reader.GetBytes is discarded; a field shorter than length
			// leaves the tail of the array at zero.
			if(!reader.IsDBNull(ordinal))
			{
				val = new byte[length];
				reader.GetBytes(ordinal, offset, val, 0, length);
			}
			return val;
		}

		public static DateTime? GetDateTime(this IDataReader reader, string columnName)
		{
			// Resolves the name, then defers to the ordinal-based overload.
			return reader.GetNullableDateTime(reader.GetOrdinal(columnName));
		}

		public static double? GetDouble(this IDataReader reader, string columnName)
		{
			var ordinal = reader.GetOrdinal(columnName);
			return !reader.IsDBNull(ordinal) ? (double?)reader.GetDouble(ordinal) : null;
		}

		public static int? GetInt32(this IDataReader reader, string columnName)
		{
			var ordinal = reader.GetOrdinal(columnName);
			return !reader.IsDBNull(ordinal) ? (int?)reader.GetInt32(ordinal) : null;
		}

		public static bool? GetNullableBoolean(this IDataReader reader, int ordinal)
		{
			return !reader.IsDBNull(ordinal) ? (bool?)reader.GetBoolean(ordinal) : null;
		}
		
		public static DateTime? GetNullableDateTime(this IDataReader reader, int ordinal)
		{
			return !reader.IsDBNull(ordinal) ? (DateTime?)reader.GetDateTime(ordinal) : null;
		}
		
		public static double? GetNullableDouble(this IDataReader reader, int ordinal)
		{
			return !reader.IsDBNull(ordinal) ? (double?)reader.GetDouble(ordinal) : null;
		}
		
		public static int? GetNullableInt32(this IDataReader reader, int ordinal)
		{
			return !reader.IsDBNull(ordinal) ? (int?)reader.GetInt32(ordinal) : null;
		}

		public static string GetNullableString(this IDataReader reader, int ordinal)
		{
			return !reader.IsDBNull(ordinal) ? reader.GetString(ordinal) : null;
		}

		public static string GetString(this IDataReader reader, string columnName)
		{
			var ordinal = reader.GetOrdinal(columnName);
			return !reader.IsDBNull(ordinal) ? reader.GetString(ordinal) : null;
		}
	}
}
