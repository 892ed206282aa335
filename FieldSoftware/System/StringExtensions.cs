/*
 * Extension helpers for strings: joining and CSV quoting, trimming and truncation, nullable
 * parsing of text into numbers, dates and booleans, and turning hex text into bytes. Each ToX
 * method calls the matching TryParse overload, which gives null for null, empty or unparsable text
 * instead of throwing. FromHexString feeds its bytes through a checksum stream, so a CK marker can
 * insert a checksum.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Text;

namespace System {
	public static class StringExtensions {
		private const String quote        = "\"";
		private const String escapedQuote = "\"\"";
		
		private static Char[] csvCharsThatMustBeQuoted = { ',', '"', '\n' };
		
		public static String DelimitStrings(this IEnumerable<String> strings, String delimiter) {
			StringBuilder result    = new StringBuilder();
			Boolean       firstPass = true;
			
			// The trimmed delimiter decides which values need quoting; an all-whitespace delimiter
			// is used as it is. With ", " the test is for ",", so "a,b" is written as 'a,b'.
			String encapsulator = delimiter.Trim();
			if(String.IsNullOrEmpty(encapsulator)) {
				encapsulator = delimiter;
			}
			
			foreach(String value in strings) {				
				if(firstPass) {
					firstPass = false;
				} else {
					result.Append(delimiter);
				}
				
				// Only values containing the encapsulator are wrapped, and their embedded single
				// quotes are doubled, so "it's, ok" becomes 'it''s, ok'. A null value throws here.
				if(value.Contains(encapsulator)) {
					result.Append("'");
					result.Append(value.Replace("'", "''"));
					result.Append("'");
				} else {
					result.Append(value);
				}
			}
			
			return result.ToString();			
		}

		public static String EscapeCsv(this String s) {
			// Quotes are doubled before wrapping, so the added outer quotes stay single: a"b
			// becomes "a""b".
			if(s.Contains(quote))
				s = s.Replace(quote, escapedQuote);

			if(s.IndexOfAny(csvCharsThatMustBeQuoted) > -1)
				s = quote + s + quote;

			return s;
		}
		
		/// <summary>
		/// String.Format with the invariant culture, so numbers written into messages and
		/// protocol text keep '.' as the decimal point.
		/// </summary>
		public static String FormatWith(this String format, params Object[] args) {
			return String.Format(CultureInfo.InvariantCulture, format, args);
		}

		public static String NullableTrim(this String s) {
			// Null gives String.Empty rather than null, so callers can chain further calls.
			return (!String.IsNullOrEmpty(s)) ? s.Trim() : String.Empty;
		}
		
		public static String Repeat(this String value, Int32 times) {
			StringBuilder result = new StringBuilder();
			// Zero or negative times gives an empty string.
			for(Int32 repetition = 0; repetition < times; repetition++) {
				result.Append(value);
			}
			return result.ToString();
		}
		
		/// <summary>
		/// Results follow the TryParse overloads below: null for null, empty, malformed or
		/// out-of-range input.
		/// </summary>
		public static Boolean? ToBoolean(this String s) {
			Boolean? result = null;
			s.TryParse(out result);
			return result;
		}
		
		public static Byte? ToByte(this String s) {
			Byte? result = null;
			s.TryParse(out result);
			return result;
		}
		
		public static DateTime? ToDateTime(this String s) {
			DateTime? result = null;
			s.TryParse(out result);
			return result;
		}
		
		public static Double? ToDouble(this String s) {
			Double? result = null;
			s.TryParse(out result);
			return result;
		}
		
		public static Single? ToFloat(this String s) {
			Single? result = null;
			s.TryParse(out result);
			return result;
		}
		
		public static Int32? ToInt32(this String s) {
			Int32? result = null;
			s.TryParse(out result);
			return result;
		}
		
		public static Int64? ToInt64(this String s) {
			Int64? result = null;
			s.TryParse(out result);
			return result;
		}
		
		public static UInt16? ToUInt16(this String s) {
			UInt16? result = null;
			s.TryParse(out result);
			return result;
		}
		
		public static UInt32? ToUInt32(this String s) {
			UInt32? result = null;
			s.TryParse(out result);
			return result;
		}

	    public static UInt32? ToUInt32(this String s, NumberStyles style) {
	        UInt32? result = null;
	        s.TryParse(style, out result);
	        return result;
	    }

	    public static String Truncate(this String source, Int32 length) {
			
			if(!String.IsNullOrEmpty(source)) {
				// Null or empty input is returned unchanged; otherwise at most length characters
				// are kept, so ("abcdef", 3) gives "abc".
				if(source.Length > length) {
					source = source.Substring(0, length);
				}
			}
			
			return source;
		}
		
		/// <summary>
		/// Every overload swallows all parse exceptions, overflow included, so "256" gives null and
		/// false here.
		/// </summary>
		public static Boolean TryParse(this String s, out Byte? result) {
			Boolean parseSuccessful = false;
			Byte parsedValue = 0;

			if(!String.IsNullOrEmpty(s)) {
				try {
					parsedValue = Byte.Parse(s);
					parseSuccessful = true;
				} catch {
					/* Unable to Parse */
				}
			}
			
			result = (!parseSuccessful) ? null : new Byte?(parsedValue);
			return parseSuccessful;
		}
		
		
		public static Boolean TryParse(this String s, out DateTime? result) {
			Boolean parseSuccessful = false;
			DateTime parsedValue = DateTime.MinValue;
			
			if(!String.IsNullOrEmpty(s)) {
				try {
					// DateTime.Parse uses the current culture, so the same text may parse
					// differently or fail under other locale settings.
					parsedValue = DateTime.Parse(s);
					parseSuccessful = true;
				} catch {
					/* Unable to Parse */
				}
			}
			
			result = (!parseSuccessful) ? null : new DateTime?(parsedValue);
			return parseSuccessful;
		}
		
		public static Boolean TryParse(this String s, out Double? result) {
			Boolean parseSuccessful = false;
			Double parsedValue = 0.0;
			
			if(!String.IsNullOrEmpty(s)) {
				try {
					// Double.Parse also uses the current culture, so where ',' is the decimal
					// separator "1.5" may fail or give 15.
					parsedValue = Double.Parse(s);
					parseSuccessful = true;
				} catch {
					/* Unable to Parse */
				}
			}
			
			result = (!parseSuccessful) ? null : new Double?(parsedValue);
			return parseSuccessful;
		}
		
		public static Boolean TryParse(this String s, out Single? result) {
			Boolean parseSuccessful = false;
			Single parsedValue = 0.0f;
			
			if(!String.IsNullOrEmpty(s)) {
				try {
					parsedValue = Single.Parse(s);
					parseSuccessful = true;
				} catch {
					/* Unable to Parse */
				}
			}
			
			result = (!parseSuccessful) ? null : new Single?(parsedValue);
			return parseSuccessful;
		}

		public static Boolean TryParse(this String s, out Int32? result) {
			Boolean parseSuccessful = false;
			Int32 parsedValue       = 0;
			
			if(!String.IsNullOrEmpty(s)) {
				try {
					parsedValue = Int32.Parse(s);
					parseSuccessful = true;
				} catch {
					/* Unable to Parse */
				}
			}
			
			result = (!parseSuccessful) ? null : new Int32?(parsedValue);
			return parseSuccessful;
		}
		
		public static Boolean TryParse(this String s, out Int64? result) {
			Boolean parseSuccessful = false;
			Int64 parsedValue = 0;
			
			if(!String.IsNullOrEmpty(s)) {
				try {
					parsedValue = Int64.Parse(s);
					parseSuccessful = true;
				} catch {
					/* Unable to Parse */
				}
			}
			
			result = (!parseSuccessful) ? null : new Int64?(parsedValue);
			return parseSuccessful;
		}
		
		public static Boolean TryParse(this String s, out UInt16? result) {
			Boolean parseSuccessful = false;
			UInt16 parsedValue = 0;
			
			if(!String.IsNullOrEmpty(s)) {
				try {
					parsedValue = UInt16.Parse(s);
					parseSuccessful = true;
				} catch {
					/* Unable to Parse */
				}
			}
			
			result = (!parseSuccessful) ? null : new UInt16?(parsedValue);
			return parseSuccessful;
		}
		
		public static Boolean TryParse(this String s, out UInt32? result) {
			Boolean parseSuccessful = false;
			UInt32 parsedValue = 0;
			
			if(!String.IsNullOrEmpty(s)) {
				try {
					parsedValue = UInt32.Parse(s);
					parseSuccessful = true;
				} catch {
					/* Unable to Parse */
				}
			}
			
			result = (!parseSuccessful) ? null : new UInt32?(parsedValue);
			return parseSuccessful;
		}

	    /// <summary>
	    /// Works like the UInt32 overload above but takes caller-chosen number styles; with
	    /// NumberStyles.HexNumber, "FF" gives 255.
	    /// </summary>
	    public static Boolean TryParse(this String s, NumberStyles style, out UInt32? result) {
	        Boolean parseSuccessful = false;
	        UInt32 parsedValue = 0;

	        if (!String.IsNullOrEmpty(s)) {
	            try {
	                parsedValue = UInt32.Parse(s, style);
	                parseSuccessful = true;
	            } catch {
					/* Unable to Parse */
	            }
	        }

	        result = (!parseSuccessful) ? null : new UInt32?(parsedValue);
	        return parseSuccessful;
	    }
		
		public static Boolean TryParse(this String s, out Boolean? result) {
			Boolean parseSuccessful = false;
			Boolean parsedValue = false;
			
			if(!String.IsNullOrEmpty(s)) {
				try {
					// Boolean.Parse accepts "true" or "false" in any letter case with surrounding
					// whitespace; anything else, including "1", gives null.
					parsedValue = Boolean.Parse(s);
					parseSuccessful = true;
				} catch {
					/* Unable to Parse */
				}
			}
			
			result = (!parseSuccessful) ? null : new Boolean?(parsedValue);
			return parseSuccessful;
		}

		public static String UnescapeCsv(this String s) {
			// Only text that both starts and ends with a quote is unwrapped and has its doubled
			// quotes halved; other text comes back unchanged.
			if(s.StartsWith(quote) && s.EndsWith(quote)) {
				s = s.Substring(1, s.Length - 2);
				if(s.Contains(escapedQuote))
					s = s.Replace(escapedQuote, quote);
			}

			return s;
		}

		public static Byte[] ToByteArray(this String value) {
			
			if(String.IsNullOrEmpty(value)) {
				return null;
			}

			// Dashes and spaces are removed first, so "0A-ff 10" becomes "0Aff10" and then the
			// bytes 0x0A, 0xFF, 0x10. An odd digit count gives null, while a non-hex pair throws
			// from Convert.ToByte.
			value = value.Replace("-", String.Empty).Replace(" ", String.Empty).Trim();

			return (value.Length % 2 == 0) 
				? Enumerable.Range(0, value.Length).Where(x => x % 2 == 0).Select(x => Convert.ToByte(value.Substring(x, 2), 16)).ToArray()
				: null;
		}

        public static Boolean HasValue(this String value) {
            return !String.IsNullOrEmpty(value);
        }

	    public static Byte[] FromHexString(this String str) {
		    // Strips 0x prefixes, double quotes, spaces and dashes, so "0x01 0x02 CK" becomes
		    // "0102CK".
		    var hexString = str.Replace("0x", string.Empty)
			    .Replace(@"""", string.Empty)
			    .Replace(" ", string.Empty)
			    .Replace("-", string.Empty)
			    .Trim();

		    if (hexString.Length == 0) {
			    throw new ArgumentException("You must enter data to send", "str");
		    }

		    // Screen out impossible input case

		    if (hexString.Length % 2 != 0) {
			    throw new ArgumentException("The data to send cannot have an odd number of digits", "str");
		    }

		    var buffer = new CalvaVo.FieldSoftware.IO.RollingChecksumStream();
		    // The text is cut into pairs at even offsets, so CK is recognized only on a pair
		    // boundary.
		    var digstr = Enumerable.Range(0, hexString.Length).Where(x => x % 2 == 0).Select(x => hexString.Substring(x, 2));

		    foreach (var dig in digstr) {
			    // A CK pair, in either letter case, asks the checksum stream to write its checksum
			    // at that point instead of a data byte.
			    if (string.Equals("CK", dig, StringComparison.OrdinalIgnoreCase)) {
				    buffer.WriteCheckSum();
			    } else {
				    try {
					    buffer.WriteByte(Convert.ToByte(dig, 16));
				    } catch {
					    // The Convert.ToByte failure is rethrown as an ArgumentException naming
					    // the bad pair.
					    throw new ArgumentException("Non hex data present in data stream " + dig, "str");
				    }
			    }
		    }

		    return buffer.ToArray();
	    }
	}
}
