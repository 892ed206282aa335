/*
 * Mirrors the native SYSTEMTIME layout of eight 16-bit fields so it can be passed by reference to
 * the platform clock functions. The constructor converts the given DateTime to UTC before
 * splitting it into fields. ToDateTime rebuilds a UTC DateTime from those fields. Equals compares
 * every field, including the day of week.
 */
using System;
namespace CalvaVo.FieldSoftware.Shell.Model
{
    public struct SystemTime
    {
		public short Year;
		public short Month;
		public short DayOfWeek; // (0-6) 
		public short Day;
		public short Hour;
		public short Minute;
		public short Second;
		public short Milliseconds;

		public SystemTime(DateTime dt)
		{
			// Converting first means the fields always describe UTC, which is the form the native
			// set-time call expects.
			DateTime utc = dt.ToUniversalTime();
		    Year = (short)utc.Year;
		    Month = (short)utc.Month;
		    DayOfWeek = (short)utc.DayOfWeek;
		    Day = (short)utc.Day;
		    Hour = (short)utc.Hour;
		    Minute = (short)utc.Minute;
		    Second = (short)utc.Second;
		    Milliseconds = (short)utc.Millisecond;
		}

	   public override bool Equals(object obj)
	   {
		    if(obj is SystemTime)
		    {
			    SystemTime t = (SystemTime)obj;
			    return
				    t.Day == Day &&
				    t.DayOfWeek == DayOfWeek &&
				    t.Hour == Hour &&
				    t.Milliseconds == Milliseconds &&
				    t.Minute == Minute &&
				    t.Month == Month &&
				    t.Second == Second &&
				    t.Year == Year;
		    }
		    return false;
	   }

	    public DateTime ToDateTime()
	    {
		    // DayOfWeek is not used here; the date is rebuilt from the other seven fields.
		    return new DateTime(Year, Month, Day,
                Hour, Minute, Second, Milliseconds, DateTimeKind.Utc);
	    }
    }
}
