/*
 * A key pairing a Type with a name, compared by value so that dictionary lookups match any key
 * built from the same type and name.
 */
using System;

namespace CalvaVo.FieldSoftware.Collections
{
    public class CacheKey : IEquatable<CacheKey>
    {
        public CacheKey(Type type, string name)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; private set; }
        public Type Type { get; private set; }

        public bool Equals(CacheKey other)
        {
            return ReferenceEquals(other, this)
                   || !ReferenceEquals(other, null)
                   && Equals(other.Type, Type)
                   && string.Equals(other.Name, Name);
        }

        public override bool Equals(object obj)
        {
            bool isEqual = false;

            // The runtime type must match exactly, so a subclass instance never equals a CacheKey.
            if (!ReferenceEquals(obj, null) && ReferenceEquals(obj.GetType(), GetType()))
            {
                isEqual = Equals((CacheKey) obj);
            }

            return isEqual;
        }

        public override int GetHashCode()
        {
            // Hashes the full type name joined with the name, which keeps it consistent with
            // Equals because equal keys yield equal strings.
            return (Type.FullName + Name).GetHashCode();
        }
    }
}
