/*
 * A configured test circle, whose equality is based only on Code.
 */
using System;

namespace CalvaVo.FieldSoftware.Model
{
    public class TestCircle
    {
        public bool? Active { get; set; }
        public int Code { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }

        // Configured Multiplier for this circle
        public double Multiplier { get; set; }

        // Configured rollover (used for resetting the register)
        public uint? Rollover { get; set; }


        #region Equality overrides

        /// <summary>
        /// Circles with the same Code are equal whatever their other properties; a null argument
        /// gives false.
        /// </summary>
        public bool Equals(TestCircle other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            return other.Code == Code;
        }

        public override bool Equals(object obj)
        {
            bool retVal = false;
            // The runtime types must match exactly, so a derived instance never equals a base
            // instance with the same Code.
            if (null != obj && obj.GetType() == GetType())
            {
                retVal = Equals((TestCircle)obj);
            }
            return retVal;
        }

        public override int GetHashCode()
        {
            // The hash is the Code itself, which stays consistent with equality comparing only
            // Code.
            return Code;
        }

        public override string ToString()
        {
            // Falls back to the type's default text when Description is null.
            return (Description ?? base.ToString());
        }

        #endregion
    }
}
