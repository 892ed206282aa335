using System;
using System.IO;
using CalvaVo.IO;
using CalvaVo.FieldSoftware.Shell;

namespace CalvaVo.FieldSoftware.Orion.Aquarius {
    /// <summary>
    /// Describes an Aquarius data file's parameter with little endian ordering.
    /// </summary>
    public class LittleEndianAquariusParameter : AquariusParameter{
        /// <summary>
        /// Initializes a new instance of the <see cref="LittleEndianAquariusParameter"/> class.
        /// </summary>
        public LittleEndianAquariusParameter(byte keyLength) : base(LittleEndianStream.Create){
            this.KeyLength = keyLength;
            // Data wraps a fresh memory stream through the creator passed to the base, so every
            // later write uses little-endian order.
            this.Data = this.StreamCreator(new MemoryStream());
        } // constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LittleEndianAquariusParameter"/> class.
        /// </summary>
        /// <param name="key">Parameter key.</param>
        /// <param name="value">Parameter value.</param>
        public LittleEndianAquariusParameter(AquariusSubKey key, string value, byte keyLength) : this(keyLength) {
            this.KeyValue = (ushort)key;
            this.Data.WriteString(value);
            // Rewinding leaves Data positioned at the first value byte for whoever reads it next.
            // Length comes from the stream's size, not its position, so the order of these two
            // steps does not matter.
            this.Data.SeekToBeginning();
            // Length is a 16-bit count, so a value longer than 65535 bytes would wrap in this
            // cast.
            this.Length = (ushort)this.Data.BaseStream.Length;
        } // constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LittleEndianAquariusParameter"/> class.
        /// </summary>
        /// <param name="key">Parameter key.</param>
        /// <param name="value">Parameter value.</param>
        public LittleEndianAquariusParameter(AquariusSubKey key, UInt16 value, byte keyLength) : this(keyLength) {
            this.KeyValue = (ushort)key;
            this.Data.WriteUInt16(value);
            this.Data.SeekToBeginning();
            // A 16-bit value always gives Length 2.
            this.Length = (ushort)this.Data.BaseStream.Length;
        } // constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LittleEndianAquariusParameter"/> class.
        /// </summary>
        /// <param name="key">Parameter key.</param>
        /// <param name="value">Parameter value.</param>
        public LittleEndianAquariusParameter(AquariusSubKey key, UInt32 value, byte keyLength) : this(keyLength) {
            this.KeyValue = (ushort)key;
            this.Data.WriteUInt32(value);
            this.Data.SeekToBeginning();
            // A 32-bit value always gives Length 4.
            this.Length = (ushort)this.Data.BaseStream.Length;
        } // constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LittleEndianAquariusParameter"/> class.
        /// </summary>
        /// <param name="key">Parameter key.</param>
        /// <param name="parameters">Subkey parameters.</param>
        public LittleEndianAquariusParameter(AquariusDataKey key, byte keyLength, params AquariusParameter[] parameters) : this(keyLength) {
            this.KeyValue = (ushort)key;
            foreach (AquariusParameter parameter in parameters) {
                // Each child's raw form is appended in argument order, so the parent's Length is
                // the sum of the children's raw sizes. With no children, Length is 0.
                this.Data.Write(parameter.ToRaw());
            } // foreach
            this.Data.SeekToBeginning();
            this.Length = (ushort)this.Data.BaseStream.Length;
        } // constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LittleEndianAquariusParameter"/> class.
        /// </summary>
        /// <param name="key">Parameter key.</param>
        /// <param name="parameters">Subkey parameters.</param>
        public LittleEndianAquariusParameter(AquariusDataKey key, params AquariusParameter[] parameters) : this(key, 2, parameters) {
        } // constructor
    } // LittleEndianAquariusParameter

    /// <summary>
    /// Describes an Aquarius data file's parameter with big endian ordering.
    /// </summary>
    public class BigEndianAquariusParameter : AquariusParameter {

        /// <summary>
        /// Initializes a new instance of the <see cref="BigEndianAquariusParameter"/> class.
        /// </summary>
        public BigEndianAquariusParameter() : base(BigEndianStream.Create) {
        } // constructor
    } // BigEndianAquariusParameter
} // namespace
