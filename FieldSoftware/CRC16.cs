/*
 * Computes a 16-bit CRC as a HashAlgorithm, with the polynomial, initial value, final XOR and bit
 * order fixed per instance. Lookup tables are obtained per polynomial from two static caches, one
 * for MSB-first and one for reflected processing, so instances with the same polynomial can share
 * a table. Initialize resets the running register and picks the table and per-byte step that match
 * the reflected flag. The constructor calls Initialize, so an instance is ready at once. HashCore
 * feeds each byte through that step, and HashFinal applies the final XOR and emits the result low
 * byte first.
 */
using CalvaVo.FieldSoftware.Collections;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace CalvaVo.FieldSoftware
{
    /// <summary>
    /// This class creates a 16 bit CRC with a configurable polynomial, initial value, final XOR value and reflection.
    /// </summary>
    public class CRC16 : HashAlgorithm
    {
        #region Private Members

        /// <summary>
        /// MSB-first tables keyed by polynomial; the cache is given CreateComputedTable as its
        /// builder.
        /// </summary>
        private static Cache<ushort, ushort[]> PrecomputedTables = new Cache<ushort, ushort[]>(CreateComputedTable);
        private static Cache<ushort, ushort[]> ReflectedPrecomputedTables = new Cache<ushort, ushort[]>(CreateReflectedComputedTable);
        /// <summary>
        /// Preset factories keyed by name, so each Create call gets a fresh instance with its own
        /// running register.
        /// </summary>
        private static Dictionary<string, Func<CRC16>> WellKnown = new Dictionary<string, Func<CRC16>>();

        private ushort finalXORValue;
        private Action<byte> hashFunction;
        private ushort initialValue;
        private ushort polynomial;
        private ushort[] precomputedTable;
        private bool reflected;
        private ushort runningCrc;

        #endregion Private Members

        #region Structors

        static CRC16()
        {
            CRC16.WellKnown.Add("CE", () => new CRC16(0x3d65, 0x0000, 0xffff, false));
            // Reflected presets must give the polynomial in bit-reversed form, because the
            // reflected table XORs it into right-shifted values.
            CRC16.WellKnown.Add("Galaxy", () => new CRC16(0x8408, 0x0000, 0x0000, true));
        }

        public CRC16(ushort polynomial, ushort initialValue, ushort finalXORValue, bool reflected)
        {
            this.polynomial = polynomial;
            this.initialValue = initialValue;
            this.finalXORValue = finalXORValue;
            this.reflected = reflected;

            // Set in bits, so the Hash property is 2 bytes long.
            HashSizeValue = 16;

            // Without this call hashFunction would be null and the first HashCore call would fail.
            Initialize();
        }

        #endregion Structors

        #region Public Methods

        /// <summary>
        /// An unknown name throws KeyNotFoundException from the dictionary indexer.
        /// </summary>
        public static CRC16 Create(string name) { return WellKnown[name](); }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Entry i is the register after byte i, placed in the high byte, goes through eight
        /// shifts, XORing key whenever the top bit leaves; with key 0x1021 and i=1, 0x0100 reaches
        /// 0x8000 after seven shifts, and the eighth gives 0x10000^0x1021, cut to 0x1021.
        /// </summary>
        private static ushort[] CreateComputedTable(ushort key)
        {
            var table = new ushort[256];

            for (ushort i = 0; i < table.Length; ++i)
            {
                var value = (ushort)(i << 8);
                for (int bitIndex = 0; bitIndex < 8; bitIndex++)
                    if ((value & 0x8000) != 0) value = (ushort)((value << 1) ^ key);
                    else value <<= 1;
                table[i] = value;
            }

            return table;
        }

        /// <summary>
        /// Mirror of the MSB-first table: the byte enters at the low end, shifts right and XORs key
        /// when bit 0 leaves; with key 0x8408 and i=0x80, seven shifts give 0x01 and the eighth
        /// gives 0x8408.
        /// </summary>
        private static ushort[] CreateReflectedComputedTable(ushort key)
        {
            var table = new ushort[256];

            for (ushort i = 0; i < table.Length; ++i)
            {
                ushort value = i;

                for (int bitIndex = 0; bitIndex < 8; bitIndex++)
                    if ((value & 0x01) == 1) value = (ushort)((value >> 1) ^ key);
                    else value >>= 1;

                table[i] = value;
            }

            return table;
        }

        private void HashCore(byte value)
        {
            // The register's top byte XOR the input picks the entry, and the remaining low byte
            // moves up to meet it.
            byte index = (byte)(value ^ (runningCrc >> 8));
            runningCrc = (ushort)((runningCrc << 8) ^ precomputedTable[index]);
        }

        private void HashCoreReflect(byte value)
        {
            // The byte cast keeps only the register's low 8 bits, which are the ones consumed
            // first in reflected order.
            byte index = (byte)(value ^ (runningCrc));
            runningCrc = (ushort)((runningCrc >> 8) ^ precomputedTable[index]);
        }

        #endregion Private Methods

        #region Protected Methods

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            // The loop also stops at the array's end, so a count that runs past it hashes fewer
            // bytes instead of throwing.
            for (int i = 0; ibStart < array.Length && i < cbSize; i++, ibStart++)
                hashFunction(array[ibStart]);
        }

        protected override byte[] HashFinal()
        {
            var hashedBytes = new byte[2];

            // This changes runningCrc in place, so a new computation must go through Initialize to
            // restart from initialValue.
            runningCrc ^= finalXORValue;
            // Low byte first: a final value of 0x1234 yields {0x34, 0x12}.
            hashedBytes[0] = (byte)runningCrc;
            hashedBytes[1] = (byte)(runningCrc >> 8);

            return hashedBytes;
        }

        #endregion Protected Methods

        #region Public Methods

        public override void Initialize()
        {
            runningCrc = initialValue;

            // Table and step are chosen together, because mixing a reflected table with the
            // MSB-first step gives wrong results.
            if (reflected)
            {
                precomputedTable = ReflectedPrecomputedTables.Get(polynomial);
                hashFunction = HashCoreReflect;
            }
            else
            {
                precomputedTable = PrecomputedTables.Get(polynomial);
                hashFunction = HashCore;
            }
        }

        #endregion Public Methods
    }
}
