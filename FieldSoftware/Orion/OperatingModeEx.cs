/*
 * Converts between OperatingMode values and the numeric codes 0 to 10, using the same order in
 * both directions.
 */
using System;

namespace CalvaVo.FieldSoftware.Orion
{
	public static class OperatingModeEx
	{
		public static OperatingMode ParseV5(UInt16 value)
		{
			// Any code above 10 maps to Unknown.
			switch (value) {
			case 0:
				return OperatingMode.SleepMode;
			case 1:
				return OperatingMode.DormantData;
			case 2:
				return OperatingMode.WakeOnComsumption;
			case 3:
				return OperatingMode.MobileMode;
			case 4:
				return OperatingMode.FixedMode;
			case 5:
				return OperatingMode.StandardData;
			case 6:
				return OperatingMode.Manufacturing;
			case 7:
				return OperatingMode.TestMode;
			case 8:
				return OperatingMode.PassThrough;
			case 9:
				return OperatingMode.Active;
			case 10:
				return OperatingMode.TestUSB;
			default:
				return OperatingMode.Unknown;
			}
		}

		public static UInt16 FormatV4(OperatingMode  value)
		{
			// Unknown, or any other unmapped mode, gives 0xff, which ParseV5 reads back as
			// Unknown. For the eleven mapped modes, ParseV5(FormatV4(m)) returns m; for example,
			// MobileMode gives 3, and 3 gives MobileMode.
			switch (value) {
			case OperatingMode.SleepMode:
				return 0;
			case OperatingMode.DormantData:
				return 1;
			case OperatingMode.WakeOnComsumption:
				return 2;
			case OperatingMode.MobileMode:
				return 3;
			case OperatingMode.FixedMode:
				return 4;
			case OperatingMode.StandardData:
				return 5;
			case OperatingMode.Manufacturing:
				return 6;
			case OperatingMode.TestMode:
				return 7;
			case OperatingMode.PassThrough:
				return 8;
			case OperatingMode.Active:
				return 9;
			case OperatingMode.TestUSB:
				return 10;
			default:
				return 0xff;
			}
		}
	}
}
