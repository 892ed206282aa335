/*
 * Drives a cellular endpoint over an IR link. It does this through numbered commands, each pairing
 * a request-body writer with a response parser handed to the inherited SendRequest. Multi-step
 * jobs go through helper command objects that share the same suspended communications layer:
 * bootloading (enter, program blocks, wait, verify the version) and paging through interval
 * history. A SuppressTimeout helper retries actions that throw, and it records warnings and a
 * final error in a caller-supplied list. That list is what later steps check to decide whether to
 * continue. The class owns the communications layer and disposes it once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Collections;
using System.Threading;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.CellularIRCommands;
using CalvaVo.FieldSoftware.Collections;

namespace CalvaVo.FieldSoftware.Orion
{
    public class OrionCellularIRCommunications : CellularCommandSender, IOrionCellularIRCommunications, IDisposable
    {
        /// <summary>
        /// Held here as well as passed to the base, so that helper commands such as
        /// BootloadEndpointCommand and HistoricalIntervalCommand can be built on it. Dispose(true)
        /// disposes it and sets it to null.
        /// </summary>
        protected ISuspendedCommunications comLayer;
        public OrionCellularIRCommunications(ISuspendedCommunications comLayer)
            : base(comLayer)
        {
            this.comLayer = comLayer;
            // Overrides whatever wakeup sender the layer came with, so this class always uses
            // NullWakeupSender and a WakeupDelay of 500.
            this.comLayer.WakeupSender = new NullWakeupSender();
            this.comLayer.WakeupDelay = 500;
        }

        ~OrionCellularIRCommunications()
        { Dispose(false); }

        protected bool Disposed
        { get; private set; }

        /// <summary>
        /// Runs at most once, guarded by Disposed. The layer is only disposed on the explicit path.
        /// The finalizer path (disposing false) only sets the flag and does not touch the layer
        /// object.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (!Disposed)
            {
                if (disposing)
                {
                    if (comLayer != null)
                    {
                        comLayer.SafeDispose();
                        // Nulling the field means that a repeated call cannot dispose the layer
                        // twice, even before Disposed is set.
                        comLayer = null;
                    }
                }
                Disposed = true;
            }
        }

        protected void SuppressTimeoutTwice(IProgressReporter reporter, IList<Error> errors, String warningMessage, String errorMessage, Action action)
        {
            SuppressTimeout(reporter, errors, warningMessage, errorMessage, action, 2);
        }

        /// <summary>
        /// Runs action up to times attempts and stops at the first attempt that does not throw.
        /// Every exception is swallowed. Each attempt after the first adds a Warning first, so with
        /// times 2, a failure followed by a success leaves one warning. Only when every attempt
        /// throws is a single Error with errorMessage appended. With times 0 the action never runs
        /// and the Error is added straight away.
        /// </summary>
        protected void SuppressTimeout(IProgressReporter reporter, IList<Error> errors, String warningMessage, String errorMessage, Action action, int times)
        {
            bool actionSuccess = false;
            bool first = true;

            for (; times > 0 && !actionSuccess; times--)
            {
                if (first) first = false;
                else errors.Add(new Error(ErrorType.Warning, warningMessage));

                try
                {
                    action();
                    actionSuccess = true;
                }

                catch
                { }
            }

            if (!actionSuccess)
            {
                errors.Add(new Error(ErrorType.Error, errorMessage));
            }
        }
        public SetResponse BootloadAbort()
        {
            var bootloadCommand = new BootloadEndpointCommand(comLayer);


            return bootloadCommand.Abort();

        }

        /// <summary>
        /// Computes the CRC and MD5 from the image itself and then runs the full update with a
        /// 1024-byte block size and no progress display. Warnings from retries do not affect the
        /// result. The result is Ok only when no Error-type entry was recorded.
        /// </summary>
        public SetResponse Bootload(uint productCode, string firmwareVersion, Stream bootloadImage)
        {
            // ComputeHash reads the stream to its end, so the stream is rewound before each hash.
            bootloadImage.Seek(0, SeekOrigin.Begin);
            System.Security.Cryptography.HashAlgorithm crc32 = (System.Security.Cryptography.HashAlgorithm)CRC32.Create("Cellular");
            byte[] largeCRC = crc32.ComputeHash(bootloadImage);
            // Assembles the first four hash bytes little-endian. For example, bytes 0x78 0x56 0x34
            // 0x12 give 0x12345678.
            uint crc = (uint)(largeCRC[0] | (largeCRC[1] << 8) | (largeCRC[2] << 16) | (largeCRC[3] << 24));

            bootloadImage.Seek(0, SeekOrigin.Begin);
            byte[] hash = System.Security.Cryptography.HashAlgorithm.Create("MD5").ComputeHash(bootloadImage);

            List<Error> errorList = new List<Error>();
            this.Bootload(productCode, firmwareVersion, crc, hash, bootloadImage, new EmptyProgressReporter(), errorList, 1024);

            if (!errorList.Any(item => item.Type == ErrorType.Error))
            {
                return SetResponse.Ok;
            }
            else
            {                
                return SetResponse.CommandFailed;
            }
        }

        public void Bootload(BootloaderFile file, IProgressReporter reporter, IList<Error> errors)
        {
            Bootload(file.Get<uint>("ProductCode"), file.Get<string>("FirmwareVersion"), file.Get<uint>("CRC"), file.Get<byte[]>("Hash"), file.Data, reporter, errors, 1024);
        }        

        public void Bootload(BootloaderFile file, IProgressReporter reporter, IList<Error> errors, int blockSize)
        {
            Bootload(file.Get<uint>("ProductCode"), file.Get<string>("FirmwareVersion"), file.Get<uint>("CRC"), file.Get<byte[]>("Hash"), file.Data, reporter, errors, blockSize);
        }

        /// <summary>
        /// Shared update routine. It enters bootload mode, streams the image block by block from
        /// the index the endpoint reports, then waits and confirms that the endpoint reports the
        /// expected firmware version. All outcomes go into errors rather than being thrown, apart
        /// from exceptions raised outside the guarded steps.
        /// </summary>
        private void Bootload(uint productCode, string firmwareVersion, uint crc, byte[] hash, Stream bootloadImage, IProgressReporter reporter, IList<Error> errors, int blockSize)
        {
            reporter.Progress = 0;
            // One progress step is counted per 1024 bytes. For example, a 2500-byte image gives
            // ceil(2.44) = 3 steps.
            reporter.MaxProgress = (int)Math.Ceiling(bootloadImage.Length / (double)1024);
            reporter.Style = ProgressStyle.Continuous;
            reporter.Canceled = false;
            reporter.ProgressText = Orion.Properties.Resources.Starting_Update;

            var bootloadCommand = new BootloadEndpointCommand(comLayer);
            BootloadCommandResponse response = null;
            SuppressTimeoutTwice(reporter, errors, Orion.Properties.Resources.Retrying_to_start_update, Orion.Properties.Resources.Unable_to_start_update_Align_IR_head_with_endpoint_LED_and_retry, () =>
            {
                // The endpoint's reply sets the starting file index, and the stream is moved
                // there, so sending may begin part-way through the image. If Enter or the Seek
                // throws, the whole step is retried once.
                response = bootloadCommand.Enter(productCode, firmwareVersion, (uint)bootloadImage.Length, crc, hash);
                bootloadImage.Seek(response.FileIndex, SeekOrigin.Begin);
            });

            // Any Error already in the list stops the upload, including one that was in the
            // caller's list before this call, as well as the one added when both Enter attempts
            // fail.
            if (!errors.Any(item => item.Type == ErrorType.Error) && !reporter.Canceled)
            {
                byte[] buffer = new byte[blockSize];
                int retries = 0;
                uint fileIndex = (uint)bootloadImage.Position;
                int bytesRead = 0;
                reporter.ProgressText = Orion.Properties.Resources.Loading_Firmware;
                // The loop ends on cancel, at the end of the stream, or after three consecutive
                // unsuccessful Program calls. Each success resets retries to 0.
                while (!reporter.Canceled && bootloadImage.NotAtEnd() && retries < 3)
                {
                    // A new block is read only when the previous send succeeded. On a retry the
                    // same buffer and bytesRead are sent again, at the current fileIndex.
                    if (retries == 0)
                    {
                        fileIndex = (uint)bootloadImage.Position;
                        long remainder = bootloadImage.Length - bootloadImage.Position;
                        // The last block may be short. For example, with 2500 bytes and a
                        // 1024-byte buffer, the reads are 1024, 1024 and 452, and bytesRead tells
                        // Program how much of the buffer is valid.
                        bytesRead = bootloadImage.Read(buffer, 0, (int)Math.Min(remainder, buffer.Length));
                    }

                    try
                    {
                        response = null;
                        response = bootloadCommand.Program(fileIndex, buffer, bytesRead);
                        // After every reply, successful or not, both the stream position and
                        // fileIndex follow the index the endpoint returns.
                        bootloadImage.Seek((fileIndex = response.FileIndex), SeekOrigin.Begin);
                        if (response.Response == BootloadProgramResponse.Success)
                        {
                            reporter.Progress = reporter.Progress + 1;
                            retries = 0;
                        }
                        else
                        {
                            errors.Add(new Error(ErrorType.Warning, String.Format("{0} {1}", CalvaVo.FieldSoftware.Orion.Properties.Resources.Retrying_at_index, fileIndex)));
                            retries++;
                        }
                    }
                    catch
                    {
                        errors.Add(new Error(ErrorType.Warning, String.Format("{0} {1}", CalvaVo.FieldSoftware.Orion.Properties.Resources.Retrying_at_index, fileIndex)));
                        retries++;
                    }
                }

                // Validation runs only when the whole image has been consumed and the user did not
                // cancel. Otherwise the index where sending stopped is reported as an Error.
                if (!bootloadImage.NotAtEnd() && !reporter.Canceled)
                {
                    reporter.Style = ProgressStyle.Marquee;
                    reporter.ProgressText = Orion.Properties.Resources.Validating_Update_Please_Wait;
                    Thread.Sleep(35000); //sleep 35 seconds to wait for the update to complete.

                    // A version mismatch adds an Error but does not throw, so it is not retried.
                    // Only a failing GetFirmwareVersion call triggers the second attempt.
                    SuppressTimeoutTwice(reporter, errors, Orion.Properties.Resources.Retrying_Validation, Orion.Properties.Resources.Validation_timeout_failure_Align_IR_head_with_endpoint_LED_and_retry,
                        () =>
                        {
                            string version = GetFirmwareVersion();
                            //Verify the firmware versions match.
                            if (!String.Equals(firmwareVersion, version))
                            {
                                errors.Add(new Error(ErrorType.Error, String.Format("{0} {1}", Orion.Properties.Resources.Validation_failure_unable_to_update_endpoint_Endpoint_is_reporting_version, version)));
                            }
                        });
                }
                else
                {
                    errors.Add(new Error(ErrorType.Error, String.Format("{0} {1}", Orion.Properties.Resources.Failed_to_update_endpoint_at_index, fileIndex)));
                }
            }
        }

        public SetResponse ChangeContinualTransmitMode(ContinualTransmitMode state)
        {
            // The state enum is sent as a single byte. This command, like several below, passes
            // minDelay and maxDelay to the base sender.
            return SendRequest((CellularIRCommand)0x27, (body) => body.WriteByte((byte)state), minDelay: 2, maxDelay: 9);
        }

        public SetResponse ChangeLED(bool state)
        {
            return SendRequest((CellularIRCommand)0x4D, (body) => body.WriteByte(Convert.ToByte(state)), minDelay: 2, maxDelay: 9);
        }

        public SetResponse ChangePowerRail(CellularPowerRail rail, bool state)
        {
            return SendRequest((CellularIRCommand)0x50, (body) =>
            {
                body.WriteByte((byte)rail);
                body.WriteByte(Convert.ToByte(state));
            }, minDelay: 2, maxDelay: 9);
        }

        public SetResponse ChangePowerState(LowPowerTestType type, ushort timeout)
        {
            return SendRequest((CellularIRCommand)0x84, (body) =>
            {
                body.WriteByte((byte)type);
                // The timeout follows the type byte as a little-endian 16-bit value.
                body.WriteLittleEndian(timeout);
            }, minDelay: 2, maxDelay: 9);
        }

        public SetResponse ClearIntervalHistory(Unit unit)
        {
            var command = new HistoricalIntervalCommand(comLayer);

            return command.Clear(unit);
        }

        /// <summary>
        /// Writes the request straight to Coms and returns without waiting for a reply. The caller
        /// reads the result through the returned receiver, which only accepts packets whose
        /// MessageType matches the one sent here.
        /// </summary>
        public StringStatusReceiver ForceNetworkTransmit()
        {
            var request = new OrionCellularIRRequest(Coms);
            request.MessageType = 0x62;

            Coms.Write(request.BuildPacket());

            return new StringStatusReceiver(new ExtendedIRResponseReader(Coms, 0x4B, 3), 0x22, (packet) => packet.MessageType == 0x62);
        }

        public uint ForceRead(Unit unit)
        {
            return SendRequest<uint>((CellularIRCommand)0x60, (body) => body.WriteByte((byte)unit), (response) => response.ReadLittleEndianUInt32());
        }

        public BatteryInfo GetBatteryInfo()
        {
            return SendRequest<BatteryInfo>((CellularIRCommand)0x51, (response) => new BatteryInfo(response));
        }

        public string GetBootloaderVersion()
        {
            return SendRequest<string>((CellularIRCommand)0x6D, (response) => response.ReadVarstring(15, Encoding.ASCII));
        }

        public ChannelConfiguration GetChannelConfiguration(Unit unit)
        {
            return SendRequest<ChannelConfiguration>((CellularIRCommand)0x15, (body) => body.WriteByte((byte)unit), (response) => new ChannelConfiguration(response));
        }

        public uint GetCurrentReading(Unit unit)
        {
            return SendRequest<uint>((CellularIRCommand)0x0F, (body) => body.WriteByte((byte)unit), (response) => response.ReadLittleEndianUInt32());
        }

        public DateTime GetCurrentTime()
        {
            return SendRequest<DateTime>((CellularIRCommand)0x03, (response) => OrionCellularTime.ToOrionCellularTime(response.ReadLittleEndianUInt32()));
        }

        public EncoderConfiguration GetEncoderConfiguration(Unit unit)
        {
            return SendRequest<EncoderConfiguration>((CellularIRCommand)0x17, (body) => body.WriteByte((byte)unit), (response) => new EncoderConfiguration(response));
        }

        public CellularExtendedStatus GetExtendedStatus(Unit unit)
        {
            // The response is read into a fixed 10-byte buffer, which is handed whole to
            // CellularExtendedStatus.
            return SendRequest<CellularExtendedStatus>((CellularIRCommand)0x13, (body) => body.WriteByte((byte)unit), (response) =>
            {
                byte[] bytes = new byte[10];
                response.Read(bytes, 0, bytes.Length);
                return new CellularExtendedStatus(bytes);
            });
        }

        public string GetFirmwareVersion()
        {
            return SendRequest<string>((CellularIRCommand)0x01, (response) => response.ReadVarstring(15, Encoding.ASCII));
        }

        public byte[] GetFlashRange(uint address, byte length)
        {
            // The address is written as a three-byte little-endian value followed by a one-byte
            // length, so at most 255 bytes can be requested per call.
            return SendRequest<byte[]>((CellularIRCommand)0x75, (body) =>
            {
                body.WriteLittleEndianUInt24(address);
                body.WriteByte(length);
            }, (response) => ((MemoryStream)response).ToArray());
        }

        public ParsedEncoderRead GetFullEncoderMessage(Unit unit)
        {
            return SendRequest<ParsedEncoderRead>((CellularIRCommand)0x11, (body) => body.WriteByte((byte)unit), (response) => new ParsedEncoderRead(response.ReadVarstring(Encoding.ASCII)));
        }

        public GPSCoordinates GetGPSCoordinates()
        {
            return SendRequest<GPSCoordinates>((CellularIRCommand)0x19, (response) => new GPSCoordinates(response));
        }

        public string GetHardwareVersion()
        {
            return SendRequest<string>((CellularIRCommand)0x0C, (response) => response.ReadVarstring(15, Encoding.ASCII));
        }

        public IEnumerable<OrionCellularProfileRead> GetIntervalHistory(Unit unit, int days, ushort interval)
        {
            return GetIntervalHistory(unit, days, interval, new EmptyProgressReporter());
        }

        /// <summary>
        /// As an iterator, none of this body runs until the result is enumerated, including the
        /// reporter setup and the Count call. Entries arrive lazily, page by page.
        /// </summary>
        public IEnumerable<OrionCellularProfileRead> GetIntervalHistory(Unit unit, int days, ushort interval, IProgressReporter reporter)
        {
            reporter.Canceled = false;
            var command = new HistoricalIntervalCommand(comLayer);
            uint count = command.Count(unit);

            // A days value of -1 means no limit. Otherwise the count is capped using integer
            // division. For example, interval 15 and days 7 give (1440 / 15) * 7 = 672, or fewer
            // if the endpoint holds fewer.
            if (days != -1)
            {
                count = Math.Min((uint)((1440 / interval) * days), count);
            }

            const byte pageSize = 42;

            reporter.MaxProgress = (int)Math.Ceiling(count / (double)pageSize);
            reporter.Progress = 0;
            reporter.Style = ProgressStyle.Continuous;

            // startPage advances by one per entry returned rather than per page. The next request
            // therefore starts right after the last entry received, and each page asks for at most
            // 42 entries or the number still remaining.
            for (ushort startPage = 0; count > 0 && !reporter.Canceled; )
            {
                foreach (var item in command.Get(unit, startPage, (byte)Math.Min(count, (uint)pageSize)))
                {
                    count--;
                    startPage++;
                    yield return item;
                }
                reporter.Progress = reporter.Progress + 1;
            }
        }

        public ModemHostConfiguration GetModemHostConfiguration()
        {
            return SendRequest<ModemHostConfiguration>((CellularIRCommand)0x1F, (response) =>  new ModemHostConfiguration(response));
        }

        public string GetModemIdentifier()
        {
            return SendRequest<string>((CellularIRCommand)0x24, (response) => response.ReadVarstring(Encoding.ASCII), minDelay: 2, maxDelay: 9);
        }

        public IDictionary<string, string> GetModemProperties()
        {
            // Each response item is a string split at its first colon, so "a:b:c" gives key "a"
            // and value "b:c". Strings without a colon are skipped, and a repeated key keeps its
            // last value.
            return SendRequest<LazyDictionary<string, string>>((CellularIRCommand)0x21, (response) =>
            {
                // The dictionary is built with a factory that yields String.Empty for a key.
                var info = new LazyDictionary<string, string>((key) => String.Empty);

                while (response.NotAtEnd())
                {
                    string rawData = response.ReadVarstring(Encoding.ASCII);
                    int index = rawData.IndexOf(':');

                    if (index != -1)
                    {
                        info[rawData.Substring(0, index)] = rawData.Substring(index + 1);
                    }
                }

                return info;
            });
        }

        public NetworkType GetNetworkType()
        {
            return SendRequest<NetworkType>((CellularIRCommand)0x1D, (response) => (NetworkType)response.ReadByte());
        }

        public DateTime GetNextScheduledTransmitTime()
        {
            return SendRequest<DateTime>((CellularIRCommand)0x57, (response) => OrionCellularTime.ToOrionCellularTime(response.ReadLittleEndianUInt32()));
        }

        public OperatingMode GetOperatingMode()
        {
            return SendRequest<OperatingMode>((CellularIRCommand)0x1B, (response) => (OperatingMode)response.ReadByte());
        }

        public uint GetProductCode()
        {
            return SendRequest<uint>((CellularIRCommand)0x0E, (response) => response.ReadLittleEndianUInt32());
        }

        public ProfileTimings GetProfileTimings()
        {
            return SendRequest<ProfileTimings>((CellularIRCommand)0x09, (response) => new ProfileTimings(response));
        }

        public string GetSIMCardIdentifier()
        {
            return SendRequest<string>((CellularIRCommand)0x25, (response) => response.ReadVarstring(Encoding.ASCII), minDelay: 2, maxDelay: 9);
        }

        public byte GetRamByte(ushort address)
        {
            // The byte after the address selects the access width: 0 here for a single byte, 1 in
            // GetRamWord for a 16-bit word.
            return SendRequest<byte>((CellularIRCommand)0x73, (body) =>
            {
                body.WriteLittleEndian(address);
                body.WriteByte((byte)0);
            }, (response) => (byte)response.ReadByte());
        }

        public ushort GetRamWord(ushort address)
        {
            return SendRequest<ushort>((CellularIRCommand)0x73, (body) =>
            {
                body.WriteLittleEndian(address);
                body.WriteByte((byte)1);
            }, (response) => response.ReadLittleEndianUInt16());
        }

        public ResetType GetResetCause()
        {
            return SendRequest<ResetType>((CellularIRCommand)0x4E, (response) => (ResetType)response.ReadByte(), minDelay: 1, maxDelay: 9);
        }

        public uint GetRuntime()
        {
            return SendRequest<uint>((CellularIRCommand)0x0B, (response) => response.ReadLittleEndianUInt32());
        }

        public virtual string GetSerialNumber(Unit unit)
        {
            // The serial number is read with a 14-character limit, the same limit SetSerialNumber
            // writes with.
            return SendRequest<string>((CellularIRCommand)0x05, (body) => body.WriteByte((byte)unit), (response) => response.ReadVarstring(14, Encoding.ASCII));
        }

        public DateTime GetSleepModeTime()
        {
            return SendRequest<DateTime>((CellularIRCommand)0x5B, (response) => OrionCellularTime.ToOrionCellularTime(response.ReadLittleEndianUInt32()));
        }

        public short GetTemperature()
        {
            return SendRequest<short>((CellularIRCommand)0x53, (response) => response.ReadLittleEndianInt16());
        }

        public TransmitTimings GetTransmitTimings()
        {
            return SendRequest<TransmitTimings>((CellularIRCommand)0x07, (response) => new TransmitTimings(response));
        }

        public ushort GetVWVoltage()
        {
            return SendRequest<ushort>((CellularIRCommand)0x4F, (response) => response.ReadLittleEndianUInt16(), minDelay: 2, maxDelay: 9);
        }

        public SetResponse Provision(string modemId, string mdn, string min)
        {
            // Each string is written with its own length as the limit, so no field is truncated
            // here.
            return SendRequest((CellularIRCommand)0x26, (body) =>
            {
                body.WriteVarstring(modemId, modemId.Length, Encoding.ASCII);
                body.WriteVarstring(mdn, mdn.Length, Encoding.ASCII);
                body.WriteVarstring(min, min.Length, Encoding.ASCII);
            });
        }

        public SetResponse Reset()
        {
            return SendRequest((CellularIRCommand)0x80);
        }

        public SetResponse ResetBatteryStatistics()
        {
            return SendRequest((CellularIRCommand)0x54);
        }

        public SetResponse RunEEPROMTest()
        {
            return SendRequest((CellularIRCommand)0x4C, minDelay: 2, maxDelay: 9);
        }

        public SetResponse RunModemTest()
        {
            return SendRequest((CellularIRCommand)0x29, minDelay: 1, maxDelay: 9);
        }

        public SetResponse SetAdaptorType(Unit unit, EncoderAdaptorType adaptorType)
        {
            return SendRequest((CellularIRCommand)0x16, (body) =>
            {
                body.WriteByte((byte)unit);
                body.WriteByte((byte)adaptorType);
            });
        }

        public SetResponse SetBatteryType(BatteryType type)
        {
            return SendRequest((CellularIRCommand)0x52, (body) => body.WriteByte((byte)type));
        }

        public SetResponse SetCurrentReading(Unit unit, uint curentReading)
        {
            return SendRequest((CellularIRCommand)0x10, (body) =>
            {
                body.WriteByte((byte)unit);
                body.WriteLittleEndian(curentReading);
            });
        }

        public SetResponse SetCurrentTime(DateTime value)
        {
            // The DateTime is converted to the endpoint's numeric time format and sent
            // little-endian, the inverse of the conversion that GetCurrentTime applies.
            return SendRequest((CellularIRCommand)0x04, (body) => body.WriteLittleEndian(OrionCellularTime.FormatOrionCellularTime(value)));
        }

        public SetResponse SetGPSCoordinates(GPSCoordinates value)
        {
            return SendRequest((CellularIRCommand)0x1A, (body) => value.WriteTo(body));
        }

        public SetResponse SetHardwareVersion(string value)
        {
            return SendRequest((CellularIRCommand)0x0D, (body) => body.WriteVarstring(value, 15, Encoding.ASCII));
        }

        public SetResponse SetModemHostConfiguration(ModemHostConfiguration value)
        {
            return SendRequest((CellularIRCommand)0x20, (body) => value.WriteTo(body));
        }

        public SetResponse SetNetworkType(NetworkType value)
        {
            return SendRequest((CellularIRCommand)0x1E, (body) => body.WriteByte((byte)value));
        }

        public SetResponse SetOperatingMode(OperatingMode value)
        {
            return SendRequest((CellularIRCommand)0x1C, (body) => body.WriteByte((byte)value));
        }

        public SetResponse SetProfileTimings(ProfileTimings value)
        {
            return SendRequest((CellularIRCommand)0x0A, (body) => value.WriteTo(body));
        }

        public SetResponse SetRam(ushort address, byte value)
        {
            // The same command writes either width. A 0 after the address is followed by one byte,
            // and a 1 (in the ushort overload) is followed by a little-endian word.
            return SendRequest((CellularIRCommand)0x74, (body) =>
            {
                body.WriteLittleEndian(address);
                body.WriteByte((byte)0);
                body.WriteByte((byte)value);
            });
        }

        public SetResponse SetRam(ushort address, ushort value)
        {
            return SendRequest((CellularIRCommand)0x74, (body) =>
            {
                body.WriteLittleEndian(address);
                body.WriteByte((byte)1);
                body.WriteLittleEndian(value);
            });
        }

        public SetResponse SetSerialNumber(Unit unit, string serialNumber)
        {
            // After the unit byte and the serial number, the body carries a key generated from
            // that same serial number, so both reach the endpoint in one request.
            return SendRequest((CellularIRCommand)0x06, (body) =>
            {
                body.WriteByte((byte)unit);
                body.WriteVarstring(serialNumber, 14, Encoding.ASCII);
                EncryptionKeyGenerator encryption = new EncryptionKeyGenerator();

                byte[] encryptionKey = encryption.Generate(serialNumber);
                body.Write(encryptionKey, 0, encryptionKey.Length);
            });
        }

        public SetResponse SetTransmitTimings(TransmitTimings value)
        {
            return SendRequest((CellularIRCommand)0x08, (body) => value.WriteTo(body));
        }

        public SetResponse TurnModemOn()
        {
            return SendRequest((CellularIRCommand)0x23, minDelay: 2, maxDelay: 9);
        }

        /// <summary>
        /// Disposes the layer and suppresses the finalizer, since nothing is left for it to do.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
