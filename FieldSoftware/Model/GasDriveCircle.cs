/*
 * Holds header data describing one meter drive and derives flags from its text fields. Remote and
 * Integral come from case-sensitive substrings of Description, and the volume unit comes from
 * Units. ToString tolerates a missing Description, but the flag properties do not.
 */
using System;
using System.Linq;

namespace CalvaVo.FieldSoftware.Model
{
    public class GasDriveCircle
    {
        // Initial Header Data
        public bool? Active { get; set; }
        public int ID { get; set; }
        public string Description { get; set; }
        public string Units { get; set; }
        public double Resolution { get; set; }
        public uint DialsQuantity { get; set; }
        public int SubcountDigitsQuantity { get; set; }
        public uint Rollover { get; set; }
        public byte IndexIncrementCounts { get; set; }
        public byte MeterPulsesPerIndexIncrement { get; set; }

        /// <summary>
        /// Description must be non-null here, and string.Contains matches case, so "rem" gives
        /// false.
        /// </summary>
        public bool IsRemote { get { return Description.Contains("Rem"); } }
        public bool IsIntegral { get { return Description.Contains("Int"); } }

        public bool IsCubicFoot { get { return Units.ToUpper().Contains("FT"); } }
        /// <summary>
        /// Plain negation of IsCubicFoot: any Units without FT, even an empty string, counts as
        /// cubic meter. Units must be non-null.
        /// </summary>
        public bool IsCubicMeter { get { return !Units.ToUpper().Contains("FT"); } }

        public override string ToString()
        {
            return (Description ?? string.Empty).ToString();
        }
    }
}
