/*
 * Bit helpers for a byte, where position 0 is the least significant bit; positions above 7 throw
 * ArgumentOutOfRangeException.
 */
using System;

namespace System
{
    public static class ByteExtensions
    {
        public static bool IsBitSet(this byte target, byte position)
        {
            if (position > 7)
            {
                throw new ArgumentOutOfRangeException("position");
            }

            var result = 1 << position;

            // E.g. target 5, position 2: the mask is 4, and 5 & 4 = 4, so the result is true.
            return (target & result) == result;
        }

        public static byte SetFlag(this byte target, byte position, bool value)
        {
            if (position > 7)
            {
                throw new ArgumentOutOfRangeException("position");
            }

            var flag = 1 << position;
            if (value)
            {
                target |= (byte)flag;
            }
            else
            {
                target &= (byte)(~flag);
            }
            // Byte is a value type, so callers must assign the returned value; the argument they
            // passed is unchanged.
            return target;
        }
    }
}
