/*
 * Models consumption readings as timestamped values and reshapes them for plotting. A static table
 * of conversion functions, keyed by source unit and then by target unit, converts one entry at a
 * time through the ConvertUnits extension. DataProfileConsumption is a list of entries in a single
 * unit. Its GetData method first picks the entries in the day, month or year around a given time,
 * or all of them, then sums them into hour, day, month or year buckets, converts each sum to the
 * requested unit, and returns the buckets in a new collection carrying that unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
    /// <summary>
    /// An object which represents a reading from the Interval Archive of an endpoint
    /// it has a time and a consumption.
    /// </summary>
    public class DataProfileConsumptionEntry
    {
        public DataProfileConsumptionEntry(DateTime dateTime, double consumption)
        {
            this.CDateTime = dateTime;
            this.Consumption = consumption;
        }

        /// <summary>
        /// This is a TimeStamp
        /// </summary>
        public DateTime CDateTime { get; set; }
        /// <summary>
        /// This is a consumption value, the units can vary depending what Profile Data you are looking at
        /// if its Gallons data then the value is in Gallons
        /// </summary>
        public double Consumption { get; set; }
    }

    /// <summary>
    /// Provide methods that give DataProfileConsumptionEntry dot notation
    /// methods to convert units.
    /// </summary>
    public static class ProfileDataConversionExtensions
    {
        /// <summary>
        /// The outer key is the unit a value is in and the inner key is the unit wanted, and each
        /// function maps a value from one to the other. Keys use the default case-sensitive ordinal
        /// string comparison.
        /// </summary>
        private static Dictionary<string, Dictionary<string, Func<double, double>>> unitToUnitTable;

        /// <summary>
        /// Fills the table once, before the class is first used. It has five source units with four
        /// targets each, where "Electronic" returns the value unchanged for every target and is
        /// never itself a target.
        /// </summary>
        static ProfileDataConversionExtensions()
        {
            unitToUnitTable = new Dictionary<string, Dictionary<string, Func<double, double>>>();

            //gallons table
            unitToUnitTable.Add("Gallons",new Dictionary<string, Func<double,double>>());
            unitToUnitTable["Gallons"].Add("Gallons", (original) => { return original; });
            // For example, 100 gallons becomes 13.368 cubic feet.
            unitToUnitTable["Gallons"].Add("CubicFeet", (original) => { return original * .13368; });
            unitToUnitTable["Gallons"].Add("CCubicFeet", (original) => { return original * .0013368; });
            unitToUnitTable["Gallons"].Add("CubicMeter", (original) => { return original * .00378; });
            //CubicFeet
            unitToUnitTable.Add("CubicFeet", new Dictionary<string, Func<double, double>>());
            unitToUnitTable["CubicFeet"].Add("Gallons", (original) => { return original / .13368; });
            unitToUnitTable["CubicFeet"].Add("CubicFeet", (original) => { return original; });
            // CCubicFeet counts hundreds of cubic feet, so 250 cubic feet becomes 2.5.
            unitToUnitTable["CubicFeet"].Add("CCubicFeet", (original) => { return original / 100.0; });
            unitToUnitTable["CubicFeet"].Add("CubicMeter", (original) => { return original * .0283; });
            //CCubicFeet
            unitToUnitTable.Add("CCubicFeet", new Dictionary<string, Func<double, double>>());
            unitToUnitTable["CCubicFeet"].Add("Gallons", (original) => { return original / .0013368; });
            unitToUnitTable["CCubicFeet"].Add("CubicFeet", (original) => { return original * 100.0; });
            unitToUnitTable["CCubicFeet"].Add("CCubicFeet", (original) => { return original; });
            // Equals the cubic-feet factor times 100, since 0.0283 * 100 = 2.83, so 1 CCubicFeet
            // gives 2.83 cubic meters.
            unitToUnitTable["CCubicFeet"].Add("CubicMeter", (original) => { return original * 2.83; });
            //CubicMeter
            unitToUnitTable.Add("CubicMeter", new Dictionary<string, Func<double, double>>());
            unitToUnitTable["CubicMeter"].Add("Gallons", (original) => { return original * 264.172; });
            unitToUnitTable["CubicMeter"].Add("CubicFeet", (original) => { return original * 35.31466; });
            unitToUnitTable["CubicMeter"].Add("CCubicFeet", (original) => { return original * 0.3531466 ; });
            unitToUnitTable["CubicMeter"].Add("CubicMeter", (original) => { return original; });
            //Electronic 
            unitToUnitTable.Add("Electronic", new Dictionary<string, Func<double, double>>());
            unitToUnitTable["Electronic"].Add("Gallons", (original) => { return original; });
            unitToUnitTable["Electronic"].Add("CubicFeet", (original) => { return original; });
            unitToUnitTable["Electronic"].Add("CCubicFeet", (original) => { return original; });
            unitToUnitTable["Electronic"].Add("CubicMeter", (original) => { return original; });
        }
        /// <summary>
        /// Returns the same entry object, unconverted, when the units are equal or either unit is
        /// missing from the table. Otherwise it returns a new entry with the same timestamp and the
        /// converted value, and the original entry is left as it was. Callers cannot tell from the
        /// result whether a conversion happened. A null oldUnits that differs from newUnits makes
        /// ContainsKey throw ArgumentNullException, and so does a null newUnits when oldUnits is
        /// known.
        /// </summary>
        public static DataProfileConsumptionEntry ConvertUnits(this DataProfileConsumptionEntry entry, string oldUnits, string newUnits)
        {
            if (oldUnits == newUnits || !unitToUnitTable.ContainsKey(oldUnits))
                return entry;
            else if (!unitToUnitTable[oldUnits].ContainsKey(newUnits))
                return entry;

            // For an entry of 2 in CCubicFeet converted to CubicFeet, this finds the CCubicFeet
            // row, then its CubicFeet function, and yields 200 with the same CDateTime.
            return new DataProfileConsumptionEntry(entry.CDateTime, unitToUnitTable[oldUnits][newUnits](entry.Consumption));
        }
    }

    /// <summary>
    /// A collection of DataProfileConsumptionEntry this is basically a List of all the data
    /// retrieved from an endpoint with some extra methods to access the data in ways that
    /// make sense for plotting in a graph.
    /// </summary>
    public class DataProfileConsumption : List<DataProfileConsumptionEntry>
    {
        /// <summary>
        /// Period filters keyed "day", "month", "year" and "all". Each takes the chosen time and
        /// yields the entries in this list that share its calendar day, month or year.
        /// </summary>
        private Dictionary<string, Func<DateTime, IEnumerable<DataProfileConsumptionEntry>>> getPeriodActions;
        /// <summary>
        /// Bucketing functions keyed "hour", "day", "month" and "year". Each takes an already
        /// filtered list and a target unit, and returns one summed, converted entry per step from
        /// the list's first entry to its last.
        /// </summary>
        private Dictionary<string, Func<IEnumerable<DataProfileConsumptionEntry>, string, IEnumerable<DataProfileConsumptionEntry>>> getPeriodValuesActions;

        public DataProfileConsumption(string unit, string serialnumber)
        {
            this.Unit = unit;
            this.SerialNumber = serialnumber;

            //return all values in the same day
            getPeriodActions = new Dictionary<string, Func<DateTime, IEnumerable<DataProfileConsumptionEntry>>>();
            getPeriodActions.Add("day", (date) =>
                {
                    // Where is lazy, so this list is read only when the result is enumerated, and
                    // GetData enumerates it at once.
                    return this.Where(item =>
                        {
                            return item.CDateTime.Year == date.Year && item.CDateTime.Month == date.Month && item.CDateTime.Day == date.Day;
                        });
                });

            //return all values in the same month
            getPeriodActions.Add("month", (date) =>
                {
                    return this.Where(item =>
                    {
                        return item.CDateTime.Year == date.Year && item.CDateTime.Month == date.Month;
                    });
                });

            //return all values in the same year
            getPeriodActions.Add("year", (date) =>
                {
                    return this.Where(item =>
                    {
                        return item.CDateTime.Year == date.Year;
                    });
                });

            //return all values
            getPeriodActions.Add("all", (date) =>
                {
                    // Ignores the date and yields this collection itself.
                    return this;
                });


            getPeriodValuesActions = new Dictionary<string, Func<IEnumerable<DataProfileConsumptionEntry>, string, IEnumerable<DataProfileConsumptionEntry>>>();
            //return the values for the hours grouped by hours
            getPeriodValuesActions.Add("hour", (list, newUnit) =>
            {
                // The loop starts at the first entry's exact time and steps one hour, comparing
                // hour-truncated values. With the first entry at 08:15 and the last at 10:05, the
                // steps are 08:15, 09:15 and 10:15, giving three entries stamped at :15. The
                // bounds come from the first and last items in list order, so the list must be in
                // time order for every entry to fall in a bucket. Hours with no readings still
                // produce an entry with a sum of 0.
                var result = new List<DataProfileConsumptionEntry>();
                //figure out how many entries we need
                for (DateTime now = list.First().CDateTime; now.Date.AddHours(now.Hour) <= list.Last().CDateTime.Date.AddHours(list.Last().CDateTime.Hour);
                    now = now.AddHours(1))
                {
                    // Each step sums every entry in the list whose date and hour equal the
                    // step's. The step's own timestamp becomes the entry time.
                    result.Add(new DataProfileConsumptionEntry(now, list.Where(item => 
                                                                            { 
                                                                                return item.CDateTime.Date == now.Date && item.CDateTime.Hour == now.Hour; 
                                                                            })
                                                                            .Sum(item => 
                                                                            { 
                                                                                return item.Consumption; 
                                                                            }))
                                                                .ConvertUnits(this.Unit, newUnit));
                }
                // Summing comes before ConvertUnits, so each bucket is converted once, from this
                // collection's Unit to newUnit.
                return result;
            });

            //return the values for the days grouped by days
            getPeriodValuesActions.Add("day", (list, newUnit) =>
            {
                // Steps one day at a time from the first entry's time until its date passes the
                // last entry's date. With the first entry on the 3rd at 14:00 and the last on the
                // 5th at 09:00, it yields three entries stamped 14:00 on the 3rd, 4th and 5th.
                var result = new List<DataProfileConsumptionEntry>();
                //figure out how many entries we need
                for (DateTime now = list.First().CDateTime; now.Date <= list.Last().CDateTime.Date;
                    now = now.AddDays(1))
                {
                    // Entries are matched on calendar date, across whatever span the filtered
                    // list covers.
                    result.Add(new DataProfileConsumptionEntry(now, list.Where(item =>
                    {
                        return item.CDateTime.Date == now.Date;
                    })
                                                                            .Sum(item =>
                                                                            {
                                                                                return item.Consumption;
                                                                            }))
                                                                .ConvertUnits(this.Unit,newUnit));
                }
                return result;
            });

            // Adds one entry per month until the step's year and month pass the last entry's.
            // AddMonths clamps to the length of the month, so a start on the 31st moves to the
            // last day of a shorter month and later steps keep that smaller day. Matching on year
            // and month keeps every bucket correct anyway.
            getPeriodValuesActions.Add("month", (list, newUnit) =>
            {
                var result = new List<DataProfileConsumptionEntry>();
                //figure out how many entries we need
                for (DateTime now = list.First().CDateTime;
                                       (now.Year < list.Last().CDateTime.Year || (now.Year == list.Last().CDateTime.Year && now.Month <= list.Last().CDateTime.Month));
                    now = now.AddMonths(1))
                {
                    // Entries are matched on year and month.
                    result.Add(new DataProfileConsumptionEntry(now, list.Where(item =>
                    {
                        return item.CDateTime.Year == now.Year && item.CDateTime.Month == now.Month;
                    })
                                                                            .Sum(item =>
                                                                            {
                                                                                return item.Consumption;
                                                                            }))
                                                                .ConvertUnits(this.Unit,newUnit));
                }
                return result;
            });

            // The loop runs while the step is not after the last entry or still shares its year.
            // So with the first entry in June of one year and the last in March of the next, both
            // years get an entry, even though the second step's June falls after March.
            getPeriodValuesActions.Add("year", (list, newUnit) =>
            {
                var result = new List<DataProfileConsumptionEntry>();
                //figure out how many entries we need
                for (DateTime now = list.First().CDateTime;
                                       now <= list.Last().CDateTime || now.Year == list.Last().CDateTime.Year;
                    now = now.AddYears(1))
                {
                    result.Add(new DataProfileConsumptionEntry(now, list.Where(item =>
                    {
                        return item.CDateTime.Year == now.Year;
                    })
                                                                            .Sum(item =>
                                                                            {
                                                                                return item.Consumption;
                                                                            }))
                                                                .ConvertUnits(this.Unit,newUnit));
                }
                return result;
            });
        }

        /// <summary>
        /// Filters this collection by period around dateTime, then buckets the result by resolution
        /// in the requested unit. It returns a new collection whose Unit is unit and whose
        /// SerialNumber is copied, while FileName is not carried over. A period or resolution that
        /// is not a key in the tables throws KeyNotFoundException.
        /// </summary>
        public DataProfileConsumption GetData(DateTime dateTime, string period, string resolution, string unit)
        {
            // ToList fixes the filtered entries once, so the bucketing code calls First, Last and
            // Where on the same snapshot.
            var list = getPeriodActions[period](dateTime).ToList();
            // This early return is needed because the bucketing functions call First, which throws
            // on an empty list.
            if (list.Count == 0)
                return new DataProfileConsumption(unit, this.SerialNumber);

            var resultlist = new DataProfileConsumption(unit, this.SerialNumber);
            var values = this.getPeriodValuesActions[resolution](list,unit);
            foreach (var value in values)
            {
                resultlist.Add(value);
            }
            return resultlist;
        }

        /// <summary>
        /// The unit the stored entries are in, which the bucketing functions use as the source unit
        /// for every conversion.
        /// </summary>
        public string Unit { get; private set; }
        public string SerialNumber { get; private set; }
        public string FileName { get; set; }
    }
}
