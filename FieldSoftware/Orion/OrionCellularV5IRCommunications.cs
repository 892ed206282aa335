#region Using Directives

using CalvaVo.FieldSoftware.Orion.Aquarius;
using CalvaVo.FieldSoftware.Orion.Encryption;
using CalvaVo.FieldSoftware.Orion.Integrity;
using CalvaVo.FieldSoftware.Orion.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

#endregion

namespace CalvaVo.FieldSoftware.Orion
{
    public class OrionCellularV5IRCommunications : BaseDisposable, IOrionCellularV5IRCommunications
    {
        #region Fields
        private CalvaVo.FieldSoftware.Communications.ISuspendedCommunications rawComs;

        protected AquariusSerialPacketSession session;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="OrionCellularV5IRCommunications"/> class.
        /// </summary>
        public OrionCellularV5IRCommunications(CalvaVo.FieldSoftware.Communications.ISuspendedCommunications coms)
        {
            this.rawComs = coms;
            this.session = new AquariusSerialPacketSession(coms, new IPacketEncryptionStrategy[] { new ClearTextEncryptionStrategy() });
        }
        #endregion

        #region Methods
        private AquariusPacketBuilder CreateBuilder()
        {
            // Every packet is sent in clear text with a CRC16 check.
            return new AquariusPacketBuilder(null, new ClearTextEncryptionStrategy(), new CRC16IntegrityStrategy());
        }
        #endregion

        #region Properties

        public CalvaVo.FieldSoftware.Communications.ISuspendedCommunications Raw { get { return this.rawComs; } }

        #endregion

        /// <summary>
        /// Gets the serial number.
        /// </summary>
        public string GetSerialNumber(Unit unit)
        {
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.DeviceID);
            this.session.Send(builder);
            var response = this.session.Receive();
            return response.Parameters[AquariusDataKey.DeviceID].ReadUInt32().ToString();
        }

        /// <summary>
        /// Gets the extended status.
        /// </summary>
        public Status GetExtendedStatus(Unit unit)
        {
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.LegacyExtendedStatus);

            this.session.Send(builder);
            var response = this.session.Receive();

            // No null check here; a reply without this key throws when status.Data is accessed.
            var status = response.Parameters.FirstOrDefault(item => item.Key == AquariusDataKey.LegacyExtendedStatus);

            var data = status.Data.Read((int)status.Length);

            //Unknown bug prevents endpoint from reporting disconnected
            //until a commdata command is sent or another write occurs
            var meterMode = GetMeterMode();
            // The endpoint type is held in bits of byte 1 of the status data.
            var endpointType = (EndpointType)data.ReadData(1, 0, 5);
            if (meterMode == MeterMode.Test && endpointType == EndpointType.NoEndPoint)
            {
                data[1] = 0x01;
            }

            return Status.Parse(data);
        }

        /// <summary>
        /// Sets the extended status.
        /// </summary>
        /// <param name="data">The data.</param>
        public SetResponse SetExtendedStatus(Status data, Unit unit)
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.LegacyExtendedStatus, (stream) =>
            {
                stream.Write(data.ToArray());
            });

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();
            var keyAck = response.Parameters.GetKeyAcknowledge(AquariusDataKey.LegacyExtendedStatus);

            /* is the key ack available and ack'ed */
            return keyAck == null || keyAck.Status != 0
                ? SetResponse.CommandFailed
                : SetResponse.Ok;
        }

        public DateTime? GetLastCommunicationTime()
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.ModemNetworkTime);

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();

            var stream = response.Parameters[AquariusDataKey.ModemNetworkTime];

            // The validity value is read only to move past it to the time string. It is not
            // checked.
            var validity = stream.ReadUInt32();
            var time = stream.ReadString();

            DateTime? result = null;
            try
            {
                // This expects a modem clock reply such as +CCLK: "yy/MM/dd,HH:mm:ss+zz", where
                // the last three characters are a signed offset in quarter hours. For example,
                // "24/01/02,10:00:00-20" parses as 10:00 and -20, giving 10:00 + 300 minutes =
                // 15:00 UTC.
                var noPrefix = time.Replace("+CCLK: ", string.Empty).Replace("\"", string.Empty);
                var noSuffix = noPrefix.Substring(0, noPrefix.Length - 3);

                var dateTime = DateTime.ParseExact(noSuffix, "yy/MM/dd,HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal).ToUniversalTime();

                var offset = int.Parse(noPrefix.Substring(noPrefix.Length - 3));

                result = dateTime.AddMinutes(-offset * 15);
            }
            catch (Exception)
            {
                result = null;
            }
            return result;
        }

        public uint ForceRead(Unit unit)
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.ForceMeterRead);

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            AquariusPacket response = null;
            // A forced read takes time on the endpoint, so the reply is awaited after a delay and
            // tried once more on any failure. A second failure throws to the caller.
            try
            {
                Thread.Sleep(3000);
                response = this.session.Receive();
            }
            catch (Exception)
            {
                Thread.Sleep(3000);
                response = this.session.Receive();
            }

            /* return result */
            return response.Parameters[AquariusDataKey.CurrentMeterReading].ReadUInt32();

        }

        public uint GetCurrentReading(Unit unit)
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.CurrentMeterReading);

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();

            /* return result */
            return response.Parameters[AquariusDataKey.CurrentMeterReading].ReadUInt32();

        }

        public string GetFirmwareVersion()
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.FirmwareVersionString);

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();

            /* return result */
            return response.Parameters[AquariusDataKey.FirmwareVersionString].ReadString();
        }

        public OperatingMode GetOperatingMode()
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.OperatingMode);

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();

            /* return result */
            var data = response.Parameters[AquariusDataKey.OperatingMode].ReadUInt16();

            return OperatingModeEx.ParseV5(data);
        }

        public DateTime GetCurrentTime()
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.CalendarTime);

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();

            /* return result */
            var time = response.Parameters[AquariusDataKey.CalendarTime].ReadUInt32();

            return OrionMeTime.ToOrionMeTime(time);
        }

        public MeterMode GetMeterMode()
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.MeterMode);

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();

            /* return result */
            var data = response.Parameters[AquariusDataKey.MeterMode].ReadByte();
            return (MeterMode)data;

        }

        public SetResponse SetOperatingMode(OperatingMode value)
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            // FormatV4 writes the same codes (0 to 10) that ParseV5 reads in GetOperatingMode.
            builder.Parameters.Add(AquariusDataKey.OperatingMode, (stream) =>
            {
                stream.WriteUInt16(OperatingModeEx.FormatV4(value));
            });

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();
            var keyAck = response.Parameters.GetKeyAcknowledge(AquariusDataKey.OperatingMode);

            /* is the key ack available and ack'ed */
            return keyAck == null || keyAck.Status != 0
                ? SetResponse.CommandFailed
                : SetResponse.Ok;
        }

        public SetResponse SetCurrentReading(Unit unit, uint curentReading)
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.CurrentMeterReading, (stream) =>
            {
                stream.WriteUInt32(curentReading);
            });

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();
            var keyAck = response.Parameters.GetKeyAcknowledge(AquariusDataKey.CurrentMeterReading);

            /* is the key ack available and ack'ed */
            return keyAck == null || keyAck.Status != 0
                ? SetResponse.CommandFailed
                : SetResponse.Ok;
        }

        public SetResponse SetCurrentTime(DateTime time)
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.CalendarTime, (stream) =>
            {
                stream.WriteUInt32(OrionMeTime.FormatOrionMeTime(time));
            });

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();
            var keyAck = response.Parameters.GetKeyAcknowledge(AquariusDataKey.CalendarTime);
            
            /* is the key ack available and ack'ed */
            return keyAck == null || keyAck.Status != 0
                ? SetResponse.CommandFailed
                : SetResponse.Ok;
        }

        public SetResponse SetMeterMode(MeterMode mode)
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.MeterMode, (stream) =>
            {
                // Meter mode is written as 16 bits but read back as a single byte.
                stream.WriteUInt16((ushort)mode);
            });

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();
            var keyAck = response.Parameters.GetKeyAcknowledge(AquariusDataKey.MeterMode);

            /* is the key ack available and ack'ed */
            return keyAck == null || keyAck.Status != 0
                ? SetResponse.CommandFailed
                : SetResponse.Ok;
        }

        public IStatusStringReceiver ForceNetworkTransmit()
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.RunNetworkSession);

            /* send the build buffer */
            this.session.Send(builder);

            // The receiver reads the status stream that follows on the same session, so no other
            // command should use the session while it is active.
            return new OrionV5DebugStringReceiver(this.session);
        }

        /// <summary>
        /// Don't make a request, when you call this, you already get a stream of data back
        /// </summary>
        public IStatusStringReceiver GetNetworkTestListener()
        {
            return new OrionV5DebugStringReceiver(this.session);
        }

        public ushort GetNetworkRegistrationTimeout()
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.NetworkRegistrationTimeout);

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();

            /* return result */
            var data = response.Parameters[AquariusDataKey.NetworkRegistrationTimeout].ReadUInt16();
            return data;

        }

        public SetResponse SetNetworkRegistrationTimeout(ushort value)
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.NetworkRegistrationTimeout, (stream) =>
            {
                stream.WriteUInt16(value);
            });

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();
            var keyAck = response.Parameters.GetKeyAcknowledge(AquariusDataKey.NetworkRegistrationTimeout);

            /* is the key ack available and ack'ed */
            return keyAck == null || keyAck.Status != 0
                ? SetResponse.CommandFailed
                : SetResponse.Ok;
        }

        public ModemPowerStatus GetNetworkPowerStatus()
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.NetworkPowerStatus);

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();

            /* return result */
            var data = response.Parameters[AquariusDataKey.NetworkPowerStatus].ReadUInt16();
            return (ModemPowerStatus)data;

        }

        public SetResponse SetNetworkPowerStatus(ModemPowerStatus status)
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.NetworkPowerStatus, (stream) =>
            {
                stream.WriteUInt16((ushort)status);
            });

            /* send the build buffer */
            this.session.Send(builder);
            // This wait gives the modem time to change power state before its acknowledgement is
            // read.
            Thread.Sleep(5000);
            /* receive the response */
            var response = this.session.Receive();
            var keyAck = response.Parameters.GetKeyAcknowledge(AquariusDataKey.NetworkPowerStatus);

            /* is the key ack available and ack'ed */
            return keyAck == null || keyAck.Status != 0
                ? SetResponse.CommandFailed
                : SetResponse.Ok;
        }

        public NetworkCommunicationStatus GetNetworkCommunicationStatus()
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.NetworkCommunicationStatus);

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();

            NetworkCommunicationStatus retVal = null;

            // Returns null when the endpoint does not include this key.
            if (response.Parameters.ContainsKey(AquariusDataKey.NetworkCommunicationStatus))
                retVal = new NetworkCommunicationStatus(response.Parameters[AquariusDataKey.NetworkCommunicationStatus]);

            return retVal;
        }

        /// <summary>
        /// Sends the A T command.
        /// </summary>
        /// <param name="cmd">The CMD.</param>
        public String SendATCommand(String cmd)
        {
            return SendATCommand(20000, cmd);
        }

        /// <summary>
        /// Sends the A T command.
        /// </summary>
        /// <param name="cmd">The CMD.</param>
        public String SendATCommand(ushort timeout, String cmd)
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            // The timeout is sent to the endpoint and also limits local polling. A carriage return
            // ends the command.
            builder.Parameters.Add(AquariusDataKey.ModemATCommand, (stream) =>
            {
                stream.WriteUInt16(timeout).WriteString(cmd + "\r");
            });

            /* send the build buffer */
            this.session.Send(builder);

            var sw = Stopwatch.StartNew();

            String result = null;

            // Polls about once a second until an acknowledged response arrives or the timeout
            // passes. Receive timeouts are ignored, but other exceptions propagate. Returns null
            // if no acknowledged reply came.
            while((sw.ElapsedMilliseconds < timeout) && (result == null))
            {
                Thread.Sleep(1000);

                try
                {
                    /* receive the response */
                    var response = this.session.Receive();

                    var keyAck = response.Parameters.GetKeyAcknowledge(AquariusDataKey.ModemATCommand);

                    if ((keyAck != null) && (keyAck.Status == 0))
                        result = response.Parameters[AquariusDataKey.ModemATResponse].ReadString();
                }
                catch (TimeoutException)
                {
                }
            }

            return result;
        }

        /// <summary>
        /// Sends one block tagged with its file index. On success, the reply gives the endpoint's
        /// state and the next index it expects.
        /// </summary>
        public AquariusBootloadCommandResponse BootloaderProgram(uint fileIndex, byte[] buffer, int length)
        {
            var result = new AquariusBootloadCommandResponse();
            result.Response = SetResponse.CommandFailed;

            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.FirmwareUpdateProgram, (s) =>
            {
                s.WriteUInt32(fileIndex)
                 .WriteInt32(length)
                 .Write(buffer);
            });

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();
            var keyAck = response.Parameters.GetKeyAcknowledge(AquariusDataKey.FirmwareUpdateProgram);

            /* Is keyAck ok? */
            if (keyAck.Status == 0)
            {
                var data = response.Parameters[AquariusDataKey.FirmwareUpdateStatus];
                result.State = data.ReadByte();
                result.FileIndex = data.ReadUInt32();
                result.Response = SetResponse.Ok;
            }

            return result;
        }

        /// <summary>
        /// Starts an update session by describing the whole image with its product, version,
        /// length, CRC32 and MD5. The reply gives the index to resume from.
        /// </summary>
        public AquariusBootloadCommandResponse EnterBootloader(uint productCode, string firmwareVersion, uint fileSize, uint fileCrc, byte[] hash)
        {
            var result = new AquariusBootloadCommandResponse();
            result.Response = SetResponse.CommandFailed;

            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.FirmwareUpdateStart, subkey =>
            {
                subkey.Add(FirmwareUpdateStartSubKey.ProductID, s => { s.WriteUInt32(productCode); })
                      .Add(FirmwareUpdateStartSubKey.FirmwareVersionString, s => { s.WriteString(firmwareVersion); })
                      .Add(FirmwareUpdateStartSubKey.ImageLength, s => { s.WriteUInt32(fileSize); })
                      .Add(FirmwareUpdateStartSubKey.ImageFormat, s => { s.WriteByte(0); })
                      .Add(FirmwareUpdateStartSubKey.ImageCRC32, s => { s.WriteUInt32(fileCrc); })
                      .Add(FirmwareUpdateStartSubKey.ImageMD5Hash, s => { s.Write(hash); });
            });

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();
            var keyAck = response.Parameters.GetKeyAcknowledge(AquariusDataKey.FirmwareUpdateStart);

            /* Is keyAck ok? */
            if (keyAck.Status == 0)
            {
                var data = response.Parameters[AquariusDataKey.FirmwareUpdateStatus];
                result.State = data.ReadByte();
                result.FileIndex = data.ReadUInt32();
                result.Response = SetResponse.Ok;
            }

            return result;
        }

        public uint GetProductCode()
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.ProductCode);

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();

            /* return result */
            return response.Parameters[AquariusDataKey.ProductCode].ReadUInt32();
        }

        public void Bootload(BootloaderFile file, IProgressReporter reporter, IList<Error> errors)
        {
            /* Bootload the image */
            Bootload(file.Get<uint>("ProductCode"), file.Get<String>("FirmwareVersion"), file.Get<uint>("CRC"), file.Get<byte[]>("Hash"), file.Data, reporter, errors, 1024);
        }

        public SetResponse SoftReset()
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.DeviceSoftReset);

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();
            var keyAck = response.Parameters.GetKeyAcknowledge(AquariusDataKey.DeviceSoftReset);

            /* is the key ack available and ack'ed */
            return keyAck == null || keyAck.Status != 0
                ? SetResponse.CommandFailed
                : SetResponse.Ok;
        }

        public byte[] ReadMemory(uint address, ushort length)
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.DeviceMemoryReadCommand, (stream) =>
            {
                stream.WriteUInt32(address)
                      .WriteUInt16(length);
            });

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();

            byte[] result = null;

            if (response.Parameters.ContainsKey(AquariusDataKey.DeviceMemoryReadResponse))
            {
                var parm = response.Parameters.First(item => item.Key == AquariusDataKey.DeviceMemoryReadResponse);

                // The first 4 bytes of the reply are skipped before the memory contents are
                // returned.
                result = parm.Data.Seek(4).Read(parm.Length - 4);
            }

            return result;
        }

        public SetResponse WriteMemory(uint address, byte[] data)
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.DeviceMemoryWriteCommand, (stream) =>
            {
                stream.WriteUInt32(address)
                      .Write(data);
            });

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();
            var keyAck = response.Parameters.GetKeyAcknowledge(AquariusDataKey.DeviceMemoryWriteCommand);

            /* is the key ack available and ack'ed */
            return keyAck == null || keyAck.Status != 0
                ? SetResponse.CommandFailed
                : SetResponse.Ok;
        }

        public byte[] GetUniqueIdentifier()
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.UniqueIdentifier);

            /* send the build buffer */
            this.session.Send(builder);

            byte[] result = null;

            /* receive the response */
            var response = this.session.Receive();
            var parm = response.Parameters.FirstOrDefault(item => item.Key == AquariusDataKey.UniqueIdentifier);

            // Returns null when the endpoint does not report the identifier.
            if(parm != null)
                result = parm.Data.Read((int)parm.Length);

            return result;
        }

        public SetResponse SetPrimaryBatteryCalibration(short value)
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.PrimaryBatteryCalibration, (stream) =>
            {
                stream.WriteInt16(value);
            });

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();
            var keyAck = response.Parameters.GetKeyAcknowledge(AquariusDataKey.PrimaryBatteryCalibration);

            /* is the key ack available and ack'ed */
            return keyAck == null || keyAck.Status != 0
                ? SetResponse.CommandFailed
                : SetResponse.Ok;
        }

        public SetResponse SetSecondaryBatteryCalibration(short value)
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.SecondardBatteryCalibration, (stream) =>
            {
                stream.WriteInt16(value);
            });

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();
            var keyAck = response.Parameters.GetKeyAcknowledge(AquariusDataKey.SecondardBatteryCalibration);

            /* is the key ack available and ack'ed */
            return keyAck == null || keyAck.Status != 0
                ? SetResponse.CommandFailed
                : SetResponse.Ok;
        }

        public SetResponse SetTemperatureCalibration(short value)
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.DeviceTemperatureCalibration, (stream) =>
            {
                stream.WriteInt16(value);
            });

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();
            var keyAck = response.Parameters.GetKeyAcknowledge(AquariusDataKey.DeviceTemperatureCalibration);

            /* is the key ack available and ack'ed */
            return keyAck == null || keyAck.Status != 0
                ? SetResponse.CommandFailed
                : SetResponse.Ok;
        }

        public SetResponse SetHardwareVersion(string value)
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.HardwareVersionString, (stream) =>
            {
                stream.WriteString(value);
            });

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();
            var keyAck = response.Parameters.GetKeyAcknowledge(AquariusDataKey.HardwareVersionString);

            /* is the key ack available and ack'ed */
            return keyAck == null || keyAck.Status != 0
                ? SetResponse.CommandFailed
                : SetResponse.Ok;
        }

        public SetResponse SetRadioFrequencyCalibration(sbyte value)
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.RadioFrequencyCalibration, (stream) =>
            {
                stream.WriteByte((byte)value);
            });

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();
            var keyAck = response.Parameters.GetKeyAcknowledge(AquariusDataKey.RadioFrequencyCalibration);

            /* is the key ack available and ack'ed */
            return keyAck == null || keyAck.Status != 0
                ? SetResponse.CommandFailed
                : SetResponse.Ok;
        }

        public SetResponse SetSerialNumber(uint value)
        {
            /* Create the command */
            var builder = this.CreateBuilder();
            builder.Parameters.Add(AquariusDataKey.DeviceID, (stream) =>
            {
                stream.WriteUInt32(value);
            });

            /* send the build buffer */
            this.session.Send(builder);

            /* receive the response */
            var response = this.session.Receive();
            var keyAck = response.Parameters.GetKeyAcknowledge(AquariusDataKey.DeviceID);

            /* is the key ack available and ack'ed */
            return keyAck == null || keyAck.Status != 0
                ? SetResponse.CommandFailed
                : SetResponse.Ok;
        }

        /// <summary>
        /// Sends a firmware image block by block after starting an update session. The endpoint's
        /// start reply gives the file index to resume from, so an interrupted update continues
        /// where it stopped instead of starting over. Each program reply names the next index, and
        /// the stream is moved there, which lets the endpoint ask for a block again or skip ahead.
        /// A block is tried at most 3 times in a row before the loop gives up. Failures go into
        /// errors rather than being thrown, so callers must check errors for ErrorType.Error
        /// entries.
        /// </summary>
        private void Bootload(uint productCode, String firmwareVersion, uint crc, byte[] hash, Stream bootloadImage, IProgressReporter reporter, IList<Error> errors, int blockSize)
        {
            reporter.Progress = 0;
            // The progress maximum always divides by 1024, whatever blockSize is, so the count
            // only matches when blockSize is 1024. For example, a 5000 byte image gives
            // Ceiling(4.88) = 5 steps.
            reporter.MaxProgress = (int)Math.Ceiling((double)bootloadImage.Length / 1024);
            reporter.Style = ProgressStyle.Indetermined;
            reporter.Canceled = false;

            /* Inform the user we're going to start bootloading the file */
            reporter.ProgressText = Resources.Starting_Update;

            /* Call enter bootlooder method */
            AquariusBootloadCommandResponse response = null;
            // If this fails twice, an Error is recorded and the check below skips the transfer.
            // The seek moves the image to the index the endpoint already holds.
            SuppressTimeoutTwice(reporter, errors, Resources.Retrying_to_start_update, Resources.Unable_to_start_update_Align_IR_head_with_endpoint_LED_and_retry, () =>
            {
                response = EnterBootloader(productCode, firmwareVersion, (uint)bootloadImage.Length, crc, hash);
                bootloadImage.Seek(response.FileIndex, SeekOrigin.Begin);
            });

            /* if at the first part of the process, we didn't get an error, continue */
            if (!errors.Any(item => item.Type == ErrorType.Error) && !reporter.Canceled)
            {
                /* create data buffer and file pointers */
                var data = new byte[blockSize];
                var retryCount = 0;
                var index = (uint)bootloadImage.Position;
                var length = 0;

                /* continue while not at the end of the file and retries are less than 3 fails */
                reporter.ProgressText = Resources.Loading_Firmware;

                // Stops on cancel, at end of image, or after 3 failed attempts in a row on one
                // index.
                while (!reporter.Canceled && bootloadImage.NotAtEnd() && retryCount < 3)
                {
                    /* read data only if we are not retrying a particular file index */
                    if (retryCount == 0)
                    {
                        /* read the data from the image */
                        index = (uint)bootloadImage.Position;
                        // The last block can be shorter than blockSize. For example, 5000 bytes in
                        // 1024 byte blocks ends with a 904 byte block.
                        var max = bootloadImage.Length - bootloadImage.Position;
                        length = bootloadImage.Read(data, 0, (int)Math.Min(max, data.Length));
                    }

                    /* Write to the modem */
                    try
                    {
                        // Clearing this first means a thrown call leaves response null, so the
                        // final error message falls back to the local index.
                        response = null;
                        response = BootloaderProgram(index, data, length);
                        // The endpoint decides the next index, and the stream follows it even when
                        // the reply is not Ok.
                        index = response.FileIndex;
                        bootloadImage.Seek(index, SeekOrigin.Begin);

                        /* if success, reset retry counter to allow for another file to 
                         * be sent   if we failed try the same index up to 3 times          */
                        if (response.Response == SetResponse.Ok)
                        {
                            reporter.Progress += 1;
                            retryCount = 0;
                        }
                        else
                        {
                            errors.Add(new Error(ErrorType.Warning, String.Format("{0} {1}", Resources.Retrying_at_index, index)));
                            retryCount += 1;
                        }
                    }
                    catch
                    {
                        errors.Add(new Error(ErrorType.Warning, String.Format("{0} {1}", Resources.Retrying_at_index, index)));
                        retryCount += 1;
                    }
                }

                /* if the data has been sent, wait for the endpoint to reset and check
                 * the firmware version                                                */
                if (!bootloadImage.NotAtEnd() && !reporter.Canceled)
                {
                    reporter.Style = ProgressStyle.Continuous;
                    reporter.ProgressText = Resources.Validating_Update_Please_Wait;

                    /* hold on, give the modem time to process this request */
                    Thread.Sleep(7000);

                    SuppressTimeoutTwice(reporter, errors, Resources.Retrying_Validation, Resources.Validation_timeout_failure_Align_IR_head_with_endpoint_LED_and_retry, () =>
                    {
                        var currentVersion = GetFirmwareVersion();
                        // This is an exact, case-sensitive comparison with the version string that
                        // was sent in the start command.
                        if (!String.Equals(firmwareVersion, currentVersion))
                        {
                            errors.Add(new Error(ErrorType.Error, String.Format("{0} {1}", Resources.Validation_failure_unable_to_update_endpoint_Endpoint_is_reporting_version, currentVersion)));
                        }
                    });
                }
                else
                {
                    // This is reached on cancel as well as on running out of retries.
                    errors.Add(new Error(ErrorType.Error, String.Format("{0} {1}", Resources.Failed_to_update_endpoint_at_index, response != null ? response.FileIndex : index)));
                }
            }
        }

        /// <summary>
        /// Runs the action up to two times and records an Error only when both attempts throw.
        /// </summary>
        protected void SuppressTimeoutTwice(IProgressReporter reporter, IList<Error> errors, string warningMessage, string errorMessage, Action action)
        {
            SuppressTimeout(reporter, errors, warningMessage, errorMessage, action, 2);
        }

        /// <summary>
        /// Any exception from the action counts as a failed attempt, not only timeouts. Each
        /// attempt after the first adds a Warning, and an Error is added only if no attempt
        /// succeeds. When times is zero or less, the action never runs and the Error is recorded at
        /// once.
        /// </summary>
        protected void SuppressTimeout(IProgressReporter reporter, IList<Error> errors, string warningMessage, string errorMessage, Action action, int times)
        {
            /* set flags an enter loop */
            var success = false;
            var first = true;
            while(times > 0 && !success)
            {
                /* try action, count the failures */
                if (!first)
                {
                    errors.Add(new Error(ErrorType.Warning, warningMessage));
                }
                else
                    first = false;

                try
                {
                    action.Invoke();
                    success = true;
                }
                catch
                {
                }

                /* decrement the retry count */
                times--;
            }

            if(!success)
                errors.Add(new Error(ErrorType.Error, errorMessage));
        }

        #region IDisposable
        /// <summary>
        /// Releases all the managed resources used by this object instance when 
        /// <see cref="M:System.Object.Finalize" /> or <see cref="M:System.IDisposable.Dispose" /> 
        /// is called the derived class can release managed resources within this method.
        /// </summary>
        protected override void DisposeManaged()
        {
            /* dispose of the session */
            if (this.session != null)
            {
                // The raw communications object is not disposed here because this class did not
                // create it.
                this.session.SafeDispose();
                this.session = null;
            }
        }
        #endregion
    }
}
