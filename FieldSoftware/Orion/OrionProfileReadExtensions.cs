/*
 * Decodes profile-read status bits and works out consumption between two readings of a counter
 * that rolls over at a maximum value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvaVo.FieldSoftware.Orion
{
	public static class OrionProfileReadExtensions
	{
		/// <summary>
		/// The candidates are the plain difference, a forward rollover and a negated backward
		/// rollover.
		/// </summary>
		private static List<Func<UInt32, UInt32, UInt32, Int32>> comsumptionCalculations = new List<Func<UInt32, UInt32, UInt32, Int32>>()
			{ (previousFullReading, nextFullReading, maxReadingValue) =>
				{
					return (int)(nextFullReading - previousFullReading);
				}
			, (previousFullReading, nextFullReading, maxReadingValue) =>
				{
					return (int)((maxReadingValue - previousFullReading) + nextFullReading);
				}
			, (previousFullReading, nextFullReading, maxReadingValue) =>
				{
					return (int)((maxReadingValue - nextFullReading) + previousFullReading) * -1;
				}
			};

		public static void ParseMeStatus(this OrionProfileRead reading, UInt32 status)
		{
			reading.RawStatus = (Byte)status;
			// Bits 0 to 3 set the four flags, so a status of 0x05 sets Programming and Tamper;
			// RawStatus keeps only the low byte.
			reading.Programming =	   (status & 0x00000001) == 0x00000001;
			reading.DeviceError =	   (status & 0x00000002) == 0x00000002;
			reading.Tamper  =		   (status & 0x00000004) == 0x00000004;
			reading.ReverseFlow = 	   (status & 0x00000008) == 0x00000008;
		}

		public static Int32 CalculateConsumption( UInt32 previousFullReading, UInt32 nextFullReading, UInt32 maxReadingValue)
		{
			// Drops candidates at or above the maximum and keeps the one nearest zero, or 0 if
			// none remain. Negative values always pass, because int and uint compare as long. With
			// a maximum of 10000, a reading of 9990 followed by 10 gives -9980, 20 and -19980, so
			// the result is 20.
			return  comsumptionCalculations.Select( item => item.Invoke(previousFullReading, nextFullReading, maxReadingValue) )
						.Where( item => item < maxReadingValue )
						.OrderBy( item => Math.Abs(item) )
						.FirstOrDefault();
		}
	}
}
