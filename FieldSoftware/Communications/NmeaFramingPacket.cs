/*
 * Collects one NMEA sentence byte by byte until CR LF, then parses it into talker, sentence type
 * and fields, and checks its checksum. The constructor seeds the raw buffer with header bytes
 * already read. CheckSize appends bytes from the input stream until the terminator is seen.
 * LoadFrom parses only what the buffer holds, never its stream argument, so it belongs after
 * CheckSize has returned true.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using CalvaVo.FieldSoftware.IO;
using CalvaVo.FieldSoftware.Collections;

namespace CalvaVo.FieldSoftware.Communications {

    public class NmeaFramingPacket : FramingPacket {

        #region Fields

        private MemoryStream rawData;

        private Byte[] terminator;

        private SlidingBuffer terminatorBuffer;

        #endregion

        #region Constructors

        public NmeaFramingPacket(IEnumerable<Byte> headerBuffer) {
            this.rawData = new MemoryStream();
            this.terminatorBuffer = new SlidingBuffer(2);
            this.terminator = new Byte[] { 
                13, 10                  // CRLF
            };

            foreach(Byte b in headerBuffer) {
                this.rawData.WriteByte(b);
            }
        }

        #endregion

        #region Properties

        public IList<String> Fields { get; private set; }

        public String Talker { get; set; }

        public String Type { get; set; }

        public override Stream RawData {
            get {
                return this.rawData;
            }
        }

        #endregion

        #region NmeaFramingPacket Overrides

        public override bool CheckSize(Stream stream) {

            Boolean result = false;

            // Returns false when the stream runs out first; the bytes read so far stay in rawData
            // and terminatorBuffer, so a later call continues the same sentence.
            while(stream.Position < stream.Length && !result) {

                var current = (Byte)stream.ReadByte();
                this.terminatorBuffer.Push(current);
                this.rawData.WriteByte(current);
                result = this.terminatorBuffer.SequenceEqual(this.terminator);
            }

            return result;
        }

        public override void LoadFrom(Stream stream) {
            
            this.rawData.Seek(0, SeekOrigin.Begin);
            this.PacketReceived = DateTime.UtcNow;

            var rawString = Encoding.UTF8.GetString(this.rawData.ToArray(), 0, (int)this.rawData.Length);

            var starIndex = rawString.LastIndexOf('*');
            // Drops the first character and everything from the last '*' on; without a '*',
            // content runs to the end, terminator included. For "$GPGGA,1,A*5C\r\n", content is
            // "GPGGA,1,A", giving Talker "GP", Type "GGA" and fields "1" and "A". Content shorter
            // than five characters makes the Substring calls below throw.
            var content = (starIndex == -1) ? rawString.Substring(1) : rawString.Substring(1, starIndex - 1);

            this.Talker = content.Substring(0, 2);
            this.Type = content.Substring(2, 3);
            this.Fields = new MissingList<String>(index => String.Empty, content.Split(',').Skip(1).ToArray());

            if (starIndex != -1) {
                var checksumText = rawString.Substring(starIndex + 1).NullableTrim();

                Int32? checksum = null;
                for (int index = 0; index < content.Length; index++) {
                    checksum = (checksum == null) ? Convert.ToByte(content[index]) : checksum ^ Convert.ToByte(content[index]);
                }

                // IsValid is set only when a '*' is present, and the received digits must be
                // uppercase to equal the X2 text.
                this.IsValid = (checksum != null) && String.Equals(checksumText, checksum.Value.ToString("X2"));
            }
        }

        public override Boolean ReadLength(Stream stream) {
            return true;
        }

        #endregion

    }
}
