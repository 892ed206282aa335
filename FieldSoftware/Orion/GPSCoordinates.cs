/*
 * Holds an optional latitude/longitude pair and converts it to and from a packed 12-byte form, six
 * bytes per coordinate. In the packed form each nibble is one character: 0–9 for digits, 0xF for
 * '-' and 0xD for '.'. WriteTo emits latitude then longitude, or 12 bytes of 0xAA padding when
 * either value is missing. The stream constructor reads back in the same order. Any nibble that is
 * not a digit, sign or point makes that coordinate null.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

using CalvaVo.FieldSoftware.Orion.Properties;

using CalvaVo.FieldSoftware;

namespace CalvaVo.FieldSoftware.Orion
{
   public class GPSCoordinates
   {
      /// <summary>
      /// Six bytes give twelve nibbles, which matches the 12-character text that FormatValue packs.
      /// </summary>
      private const int SizeOfCoordinate = 6;

      /// <summary>
      /// Both codes are above 9, so they cannot clash with digit nibbles.
      /// </summary>
      private const byte negative = 0xF;
      private const byte decimalPoint = 0xD;
      private double? latitude;
      private double? longitude;

      #region Constructors

      public GPSCoordinates()
      {
      }

      public GPSCoordinates(double? latitude, double? longitude)
      {
         Latitude = latitude;
         Longitude = longitude;
      }

      /// <summary>
      /// Assigns the fields directly, so values read from the stream skip the clamping in the
      /// property setters.
      /// </summary>
      public GPSCoordinates(Stream responseStream)
      {
         this.latitude = ReadValue(responseStream);
         this.longitude = ReadValue(responseStream);
      }

      #endregion Constructors

      #region Properties

      public bool IsValid
      {
         get { return this.latitude != null && this.longitude != null; }
      }

      public double? Latitude
      {
         get
         {
            return this.latitude;
         }

         set
         {
            // Clamps out-of-range values, for example 95 becomes 90 and -91 becomes -90; null is
            // stored as is.
            if (value > 90 && value != null)
            {
               latitude = 90;
            }
            else if (value < -90 && value != null)
            {
               latitude = -90;
            }
            else
            {
               this.latitude = value;
            }
         }
      }

      public double? Longitude
      {
         get
         {
            return this.longitude;
         }

         set
         {
            // Any value outside ±180 becomes +180 whatever its sign, for example -200 becomes 180.
            if ((value > 180 || value < -180) && value != null)
            {
               longitude = 180;
            }
            else
            {
               this.longitude = value;
            }
         }
      }

      #endregion Properties

      #region Methods

      /// <summary>
      /// Packs two characters into one byte; for example '-' and '1' give 0xF1. A character outside
      /// 0–9, '-' and '.' contributes a zero nibble.
      /// </summary>
      private byte FormatByte(char highNibble, char lowNibble)
      {
         byte value = 0;

         if (highNibble == '-')
         {
            value = 0xF0;
         }
         else if (highNibble == '.')
         {
            value = 0xD0;
         }
         else if (highNibble >= '0' && highNibble <= '9')
         {
            value = (byte)((highNibble - '0') << 4);
         }

         if (lowNibble == '-')
         {
            value |= negative;
         }
         else if (lowNibble == '.')
         {
            value |= decimalPoint;
         }
         else if (lowNibble >= '0' && lowNibble <= '9')
         {
            value |= (byte)(lowNibble - '0');
         }

         return value;
      }

      public void WriteTo(Stream stream)
      {
         // The 0xAA padding reads back as invalid, because nibble 0xA parses to 'A' in ReadValue.
         if (!IsValid)
         {
            stream.AddPadding(0xAA, 12);
            return;
         }
         else
         {
            FormatValue(stream, latitude.Value);
            FormatValue(stream, longitude.Value);
         }
      }

      private void FormatValue(Stream stream, double value)
      {
         // The text is forced to exactly 12 characters. For example, 51.5 gives "51.500000" (9
         // characters), which is padded to "51.500000000". Longer text is cut, dropping trailing
         // digits.
         string formattedValue = value.ToString("F6", System.Globalization.CultureInfo.InvariantCulture);

         if (formattedValue.Length < 12)
         {
            var formatter = new StringBuilder(formattedValue);
            for (int x = formattedValue.Length; x < 12; x++)
            {
               formatter.Append("0");
            }
            formattedValue = formatter.ToString();
         }
         else if (formattedValue.Length > 12)
         {
            formattedValue = formattedValue.Substring(0, 12);
         }

         int index = 0;
         while (index < formattedValue.Length)
         {
            // C# evaluates arguments left to right, so this takes characters index and index+1.
            // The even length of 12 keeps the pairs aligned.
            stream.WriteByte(FormatByte(formattedValue[index++], formattedValue[index++]));
         }
      }

      /// <summary>
      /// Nibbles 0xA, 0xB, 0xC and 0xE map to 'A', which ReadValue treats as an invalid marker.
      /// </summary>
      private char ParseNibble(byte value)
      {
         if (value == negative)
         {
            return '-';
         }
         if (value == decimalPoint)
         {
            return '.';
         }
         if (value <= 9)
         {
            return (char)(value + '0');
         }
         return 'A';
      }

      private double? ReadValue(Stream stream)
      {
         StringBuilder hexString = new StringBuilder();

         for (int x = 0; x < SizeOfCoordinate; x++)
         {
            // At end of stream ReadByte returns -1, which the cast turns into 0xFF. That decodes
            // as "--", and TryParse then rejects it.
            byte data = (byte)stream.ReadByte();

            hexString.Append(ParseNibble((byte)(data >> 4)));
            hexString.Append(ParseNibble((byte)(data & 0xF)));
         }

         var s = hexString.ToString();

         if (s.Contains('A'))
         {
            return null;
         }

         double result;
         // Text with a valid alphabet can still fail to parse, for example two signs, and then
         // yields null.
         return double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result) ? result : (double?)null;
      }

      public override string ToString()
      {
         if (!IsValid)
         {
            return Resources.Invalid;
         }

         return "{0:F6}/{1:F6}".FormatWith(latitude, longitude); 
      }

      #endregion Methods
   }
}
