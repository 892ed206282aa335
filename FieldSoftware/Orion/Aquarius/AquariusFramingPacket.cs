/*
 * Parses one framed packet from a byte stream in three steps that must run in order. ReadLength
 * decodes the 16-bit length word, CheckSize waits until the whole body is buffered, and LoadFrom
 * reads the payload and the trailing check value. Every byte read is also copied into an internal
 * raw buffer, starting with the caller's header, so the check is computed over the header, the
 * length word and the payload. A static table of integrity strategies, keyed by bits of the length
 * word, chooses which check to use. When the check matches, the payload is split into key, length
 * and data parameters; Create runs the whole sequence on a byte array.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

using CalvaVo;
using CalvaVo.IO;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.IO;
using CalvaVo.FieldSoftware.Orion.Integrity;

namespace CalvaVo.FieldSoftware.Orion.Aquarius
{
    public class AquariusFramingPacket : FramingPacket
    {
        /// <summary>
        /// Shared by every instance and filled once by the static constructor. ReadLength only
        /// looks up the length word masked with 0x7000, so only identifiers of that form can ever
        /// be selected.
        /// </summary>
        private static Dictionary<UInt16, IPacketIntegrityStrategy> integrityFactory =
            new Dictionary<UInt16, IPacketIntegrityStrategy>();

        static AquariusFramingPacket()
        {
            AddIntegrityStrategy(new ChecksumIntegrityStrategy());
            AddIntegrityStrategy(new CRC16IntegrityStrategy());
            AddIntegrityStrategy(new CRC32IntegrityStrategy());
        }

        public AquariusFramingPacket(IEnumerable<Byte> header)
            : this(header, LittleEndianStream.Create) { }

        public AquariusFramingPacket(IEnumerable<Byte> header, Func<Stream, StreamBase> streamWrapper)
        {
            StreamWrapper = streamWrapper;

            // rawData accumulates every byte of the frame, and rawDataStream writes into it in the
            // same byte order the packet is read with.
            rawData = new MemoryStream();
            rawDataStream = streamWrapper(rawData);

            // supplied by caller and not read from the stream, this is necessary for the CRC calculation
            rawDataStream.Write(header.ToArray());
        }

        private MemoryStream rawData;
        private StreamBase rawDataStream;

        public Byte[] CalculatedCRC { get; private set; }
        public Byte[] PacketCRC { get; private set; }
        public Boolean CRCValid { get { return this.PacketCRC.SequenceEqual(this.CalculatedCRC); } }
        public Boolean PayloadParametersValid { get; private set; }
        public Func<Stream, StreamBase> StreamWrapper { get; private set; }
        public Boolean IsLight { get; private set; }
        public IPacketIntegrityStrategy Integrity { get; private set; }

        /// <summary>
        /// Each parameter's key and length fields are one byte wide in light mode and two in full
        /// mode.
        /// </summary>
        public Int32 KeyLength { get { return this.IsLight ? 1 : 2; } }

        public AquariusParameterList Parameters { get; private set; }
        public override Stream RawData { get { return this.rawData; } }

        /// <summary>
        /// Set by ReadLength. CheckSize returns false until it is set, and once it is set
        /// ReadLength won't read a second length word.
        /// </summary>
        private Boolean lengthRead;

        public override Boolean CheckSize(Stream stream)
        {
            // Length counts the payload plus the check value, so true means the rest of the frame
            // is already in the stream.
            if (this.lengthRead && stream.Position + this.Length <= stream.Length)
            {
                return true;
            }

            return false;
        }

        public override void LoadFrom(Stream stream)
        {
            var reader = this.StreamWrapper(stream);
            // Length includes the check value, so only the remainder is payload: with Length 16
            // and a two-byte check, 14 payload bytes are read.
            var payload = new Byte[this.Length - this.Integrity.Size];
            reader.Read(payload, 0, payload.Length);
            this.rawDataStream.Write(payload);

            this.PacketCRC = this.Integrity.Read(reader);
            // Calculated after the payload is appended but before the received check is, so it
            // covers only the header, the length word and the payload.
            this.CalculatedCRC = this.Integrity.Calculate(this.rawData.ToArray());

            this.rawDataStream.Write(this.PacketCRC);

            this.IsValid = CRCValid;
            if (this.IsValid)
            {
                this.PayloadParametersValid = true;
                this.Parameters = new AquariusParameterList();
                this.PacketReceived = DateTime.UtcNow;
                this.Payload = new MemoryStream(payload);

                try
                {
                    // UnpackData is lazy, so a malformed parameter throws here during enumeration,
                    // inside the try. Parameters added before the fault stay in Parameters.
                    var parameterEnumerable = AquariusFramingPacket.UnpackData(this.Payload, KeyLength, StreamWrapper);
                    foreach (var param in parameterEnumerable)
                    {
                        this.Parameters.Add(param);
                    }
                }
                catch (ParameterLengthMismatchException)
                {
                    this.IsValid = PayloadParametersValid = false;
                }

                this.Payload.Seek(0, SeekOrigin.Begin);
            }

            // Rewound whether or not the check passed, so RawData reads from the start of the
            // frame.
            RawData.Seek(0, SeekOrigin.Begin);
        }

        public static IEnumerable<AquariusParameter> UnpackLight(StreamBase stream, Func<Stream, StreamBase> streamWrapper)
        {
            return AquariusFramingPacket.UnpackData(stream, 1, streamWrapper);
        }

        public static IEnumerable<AquariusParameter> UnpackLight(Stream stream, Func<Stream, StreamBase> streamWrapper)
        {
            return AquariusFramingPacket.UnpackData(stream, 1, streamWrapper);
        }

        public static IEnumerable<AquariusParameter> UnpackFull(StreamBase stream, Func<Stream, StreamBase> streamWrapper)
        {
            return AquariusFramingPacket.UnpackData(stream, 2, streamWrapper);
        }

        public static IEnumerable<AquariusParameter> UnpackFull(Stream stream, Func<Stream, StreamBase> streamWrapper)
        {
            return AquariusFramingPacket.UnpackData(stream, 2, streamWrapper);
        }

        public static IEnumerable<AquariusParameter> UnpackData(Stream stream, Int32 keyLength, Func<Stream, StreamBase> streamWrapper)
        {
            return AquariusFramingPacket.UnpackData(streamWrapper(stream), keyLength, streamWrapper);
        }

        /// <summary>
        /// Yields one parameter per key, length and data record until the underlying stream ends.
        /// Each record header needs keyLength * 2 bytes (4 in full mode). A header that doesn't fit
        /// throws with a null key, and data running past the end throws with that record's key. A
        /// zero length yields a parameter with Data left unset.
        /// </summary>
        public static IEnumerable<AquariusParameter> UnpackData(StreamBase payload, Int32 keyLength, Func<Stream, StreamBase> streamWrapper)
        {
            while (payload.BaseStream.NotAtEnd())
            {
                if (payload.HasData(keyLength * 2))
                {
                    var key = payload.ReadUInt16((UInt16)keyLength);
                    var length = payload.ReadUInt16((UInt16)keyLength);
                    if (payload.HasData(length))
                    {
                        if (length > 0)
                        {
                            var buffer = new Byte[length];
                            payload.Read(buffer, 0, length);

                            yield return new AquariusParameter(streamWrapper)
                            {
                                KeyValue = key,
                                Length = length,
                                Data = streamWrapper(new MemoryStream(buffer))
                            };
                        }
                        else
                        {
                            yield return new AquariusParameter(streamWrapper)
                            {
                                KeyValue = key,
                                Length = 0
                            };
                        }
                    }
                    else
                    {
                        throw new ParameterLengthMismatchException(key);
                    }
                }
                else
                {
                    throw new ParameterLengthMismatchException((UInt32?)null);
                }
            }
        }

        public override Boolean ReadLength(Stream stream)
        {
            // Needs at least two unread bytes. Otherwise it returns false so the caller can retry
            // once more data has arrived.
            if (!this.lengthRead && (stream.Length - stream.Position > 1))
            {
                var rawLength = this.StreamWrapper(stream).ReadUInt16();
                this.IsLight = (rawLength & 0x8000) == 0;      //clearing the top bit puts the packet into LIGHT mode, sending the first byte as the key instead of 2 bytes.
                // Bits 12 to 14 pick the integrity strategy, and an unregistered value throws
                // instead of returning false.
                var integrityKey = (UInt16)(rawLength & 0x7000);
                if(!integrityFactory.ContainsKey(integrityKey))
                {
                    throw new Exception(string.Format("Invalid integrity check requested {0}. ", integrityKey));
                }
                Integrity = integrityFactory[integrityKey];
                // The length word is part of the checked data, so it is copied into the raw
                // buffer.
                this.rawDataStream.WriteUInt16(rawLength);
                // The low 12 bits give a body length from 0 to 4095. Example: 0x9010 has the top
                // bit set (full mode), integrity key 0x1000 and Length 16.
                this.Length = rawLength & 0xFFF;
                this.lengthRead = true;
            }

            return this.lengthRead;
        }

        /// <summary>
        /// A5 0F selects little-endian reads and A5 F0 big-endian. The method returns null for any
        /// other header, for an unreadable length word, or when the data is shorter than the
        /// declared length.
        /// </summary>
        public static AquariusFramingPacket Create(Byte[] data)
        {
            var stream = new MemoryStream(data);

            var headerBuffer = new Byte[2];
            stream.Read(headerBuffer, 0, 2);

            AquariusFramingPacket packet = null;

            if (headerBuffer.SequenceEqual(new Byte[] { 0xA5, 0x0F }))
            {
                packet = new AquariusFramingPacket(headerBuffer, LittleEndianStream.Create);
            }
            else if (headerBuffer.SequenceEqual(new Byte[] { 0xA5, 0xF0 }))
            {
                packet = new AquariusFramingPacket(headerBuffer, BigEndianStream.Create);
            }

            if (packet != null && packet.ReadLength(stream) && packet.CheckSize(stream))
            {
                packet.LoadFrom(stream);

                return packet;
            }

            return null;
        }

        /// <summary>
        /// A later strategy with the same Identifier replaces the earlier one instead of throwing.
        /// </summary>
        private static void AddIntegrityStrategy(IPacketIntegrityStrategy strat)
        {
            integrityFactory[strat.Identifier] = strat;
        }
    }
}
