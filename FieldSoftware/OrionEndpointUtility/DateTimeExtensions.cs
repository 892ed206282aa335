/*
 * Helpers for nullable DateTime values: a date counts as valid only when it is present and not
 * MinValue, and local conversion passes null through.
 */
using System;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility
{
	public static class DateTimeExtensions
	{
		public static bool IsValid(this DateTime? date)
		{
			return date.HasValue == true && date != DateTime.MinValue;
		}

		public static DateTime? ToLocalTime(this DateTime? date)
		{
			if (date.HasValue == false)
				return null;
		
			return date.Value.ToLocalTime();
		}
	}
}
