/*
 * Computes a table-driven 32-bit CRC as a HashAlgorithm, with polynomial, starting value, final
 * XOR and bit order set per instance. Initialize resets the running value and picks the per-byte
 * step and its 256-entry table, which it gets from a static Cache keyed by the polynomial.
 * HashCore feeds each byte through that step, and HashFinal applies the final XOR and emits four
 * bytes, lowest first. Create returns a fresh instance from a named parameter set.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using CalvaVo.FieldSoftware.Collections;

namespace CalvaVo.FieldSoftware
{
    public class CRC32 : HashAlgorithm
    {
        private readonly uint initialValue;
        private readonly uint polynomial;
        private readonly uint finalXORValue;
        private readonly bool reflected;

		/// <summary>
		/// Kept apart from the reflected cache because one polynomial gives different tables in the
		/// two bit orders.
		/// </summary>
		private static Cache<uint,uint[]> PrecomputedTables = new Cache<uint, uint[]>(CreateComputedTable);
		private static Cache<uint,uint[]> ReflectedPrecomputedTables = new Cache<uint, uint[]>(CreateReflectedComputedTable);

		private static Dictionary<string, Func<CRC32>> WellKnown;

		/// <summary>
		/// Set by Initialize to HashCore(byte) or HashCoreReflected, so the bulk loop needs no
		/// per-byte check of the bit order.
		/// </summary>
		private Action<byte> hashFunction;
		private uint[] precomputedTable;
        private uint runningCrc;

        public CRC32(uint polynomial, uint initialValue, uint finalXORValue, bool reflected)
        {
            this.polynomial = polynomial;
            this.initialValue = initialValue;
            this.finalXORValue = finalXORValue;
            this.reflected = reflected;
            this.HashSizeValue = 32;
            this.Initialize();
        }

		static CRC32()
		{
			WellKnown = new Dictionary<string , Func<CRC32>>();
			WellKnown.Add("Cellular" , () => new CRC32(0xEDB88320u, 0xFFFFFFFFu, 0xFFFFFFFFu, true));
			// CRC32IntegrityStrategy asks for "Aquarius": the same standard CRC-32.
			WellKnown.Add("Aquarius" , () => new CRC32(0xEDB88320u, 0xFFFFFFFFu, 0xFFFFFFFFu, true));
		}

		public static CRC32 Create(string name)
		{
			// An unknown name throws KeyNotFoundException, and each call builds a new instance, so
			// callers never share running state.
			return WellKnown[name].Invoke();
		}

        private void HashCore(byte value)
        {
            // Combines the next byte with the top byte (bits 24 to 31) of the running value to pick
            // a table entry.
            var index = (byte)(value ^ this.runningCrc >> 24);
            // Shifting left drops the top byte that was just folded into the index, and the table
            // entry supplies its remainder.
            this.runningCrc = (this.runningCrc << 8) ^ this.precomputedTable[index];
        }

        private void HashCoreReflected(byte value)
        {
            // The reflected form works from the low byte: a running value of 0xFFFFFFFF and the
            // byte 0x31 give index 0xCE.
            var index = (byte)( value ^ this.runningCrc);
            this.runningCrc = (this.runningCrc >> 8) ^ this.precomputedTable[index];
        }

		private static uint[] CreateComputedTable(uint key) {
            // Entry i is the remainder of i placed in the top byte after eight MSB-first division
            // steps, so entry 0 is always 0.
            var table = new uint[256];
            for (uint i = 0; i < table.Length; i++)
            {
                var value = (uint)i << 24;
                for (var j = 0; j < 8; j++)
                {
                    if ((value & 0x80000000) != 0)
                    {
                        value = (value << 1) ^ key;
                    }
                    else
                    {
                        value = value << 1;
                    }
                }

                table[i] = value;
            }
            return table;
        }
		
		private static uint[] CreateReflectedComputedTable(uint key) {
            var table = new uint[256];
            for (uint i = 0; i < table.Length; i++)
            {
                // Mirrors the table above but divides from the low bit; with 0xEDB88320, entry 1
                // becomes 0x77073096.
                var value = (uint)i;
                for (var j = 0; j < 8; j++)
                {
                    if ((value & 1) == 1)
                    {
                        value = (value >> 1) ^ key;
                    }
                    else
                    {
                        value = value >> 1;
                    }
                }

                table[i] = value;
            }
            return table;
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            // Stops after cbSize bytes or at the end of the array, whichever comes first, so a
            // count that runs past the array is clipped.
            for (var i = 0; ibStart < array.Length && i < cbSize; i++, ibStart++)
            {
                hashFunction(array[ibStart]);
            }
        }

        protected override byte[] HashFinal()
        {
            var crc = new byte[4];
            // Applied to the running value in place, so Initialize must run before the instance
            // hashes new data.
            this.runningCrc ^= this.finalXORValue;
            // Least significant byte first: the standard check value 0xCBF43926 comes out as 26 39
            // F4 CB.
            crc[0] = (byte)this.runningCrc;
            crc[1] = (byte)(this.runningCrc >> 8);
            crc[2] = (byte)(this.runningCrc >> 16);
            crc[3] = (byte)(this.runningCrc >> 24);
            return crc;
        }

        public override void Initialize()
        {
            this.runningCrc = this.initialValue;

            if (reflected)
            {
                this.hashFunction = HashCoreReflected;
                this.precomputedTable = ReflectedPrecomputedTables.Get(this.polynomial);
            }
            else
            {
                this.hashFunction = HashCore;
                this.precomputedTable = PrecomputedTables.Get(this.polynomial);
            }

        }
    }
}
