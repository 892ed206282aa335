/*
 * Feeds bytes from a raw link into a PacketScanner, whose framing strategies react to header bytes
 * and pass completed frames to HandleFramingPacket. The 0x73 and 0x53 headers set UsePacket, which
 * decides whether later frames are read as sequenced packets with replies or as CR-terminated
 * text. The other headers send replies on the link or start a frame. Frame text is split into RB,
 * IB and TB fields and raised as PacketReceived only when an IB field exists.
 */
namespace CalvaVo.FieldSoftware.Orion
{
    #region Usings

		using CalvaVo.FieldSoftware.Communications;
		using System;
		using System.IO.Ports;
		using System.Linq;
		using System.Text;

    #endregion

    public class VersaProbeCommunications : IVersaProbeCommunications, IDisposable
    {
			#region Data

			private IRawCommunications communications;
			/// <summary>
			/// Outgoing sequence number, sent with its high bit set, so a value of 5 goes out as
			/// 0x85; the post-increment wraps from 255 to 0.
			/// </summary>
			private byte currentSequenceNumber;
			/// <summary>
			/// Incoming frames whose masked sequence number equals this value are dropped as
			/// repeats.
			/// </summary>
			private byte lastHeardSequenceNumber;
			private PacketScanner scanner;
			private bool isBluetooth;

			#endregion

			#region Construction

			/// <summary>
			/// isBluetooth stays false here, so Dispose never stops Bluetooth for a caller-supplied
			/// link.
			/// </summary>
			public VersaProbeCommunications(IRawCommunications communications)
			{
					SetupPacketScanner(communications);
			}

			public VersaProbeCommunications(string port, bool isBluetooth)
			{
					this.isBluetooth = isBluetooth;

					if (isBluetooth)
					{
							Bluetooth.Start();
					}

					// Both links run at 9600 baud with one stop bit; Bluetooth uses 8 data bits
					// without parity, the wired port 7 data bits with even parity.
					SerialPort serialPort = isBluetooth ? new SerialPort(port, 9600, Parity.None, 8, StopBits.One) : new SerialPort(port, 9600, Parity.Even, 7, StopBits.One);
					SetupPacketScanner(new SerialPortRawCommunications(serialPort));
			}

			~VersaProbeCommunications()
			{
					Dispose(false);
			}

			#endregion

			#region Properties

			protected bool Disposed { get; private set; }

			public bool UsePacket { get; set; }

			#endregion

			#region Methods

			/// <summary>
			/// The handler is removed before the link is disposed so no callback reaches a
			/// half-torn-down object; from the finalizer only the flag is set.
			/// </summary>
			protected virtual void Dispose(bool disposing)
			{
					if (!this.Disposed)
					{
							if (disposing && this.communications != null)
							{
									this.communications.DataReceived -= OnDataReceived;
									this.communications.SafeDispose();
									this.communications = null;

									if (this.isBluetooth)
									{
											Bluetooth.Stop();
									}
							}

							this.Disposed = true;
					}
			}

			private void HandleFramingPacket(FramingPacket packet)
			{
					byte command = 0;

					if (UsePacket)
					{
							// Masking with 0x7f strips the high bit the sender sets, so 0x85 reads
							// as sequence 5.
							packet.RawData.ReadByte(); // STX
							byte sequenceNumber = (byte)(packet.RawData.ReadByte() & 0x7f);
							byte dle = (byte)(packet.RawData.ReadByte() & 0x7f);

							if (sequenceNumber == this.lastHeardSequenceNumber)
							{
									return;
							}

							this.lastHeardSequenceNumber = sequenceNumber;

							switch (dle)
							{
									case 0x0b:  // Begin buffer
											break;

									case 0x0c: // Data
											StringBuilder data = new StringBuilder();

											// Reads until 0x0f or the end of the stream; 0x0c and
											// 0x0f are skipped, CR is dropped and every other byte
											// is appended as a character.
											while (command != 0x0f && packet.RawData.Position < packet.RawData.Length) // ETX
											{
													command = (byte)(packet.RawData.ReadByte() & 0x7f);
													switch (command)
													{
															case 0x0c:
															case 0x0f:
																	break;

															default:
																	if (command != 0x0d) // CR
																	{
																			data.Append((char)command);
																	}

																	break;
													}
											}

											// The reply goes out before parsing, so it is sent
											// even when no event is raised.
											this.SendPacket(0x09); // EOT - end of transmission
											this.ParseVPDataPacket(data);

											break;

									case 0x0a: // End buffer
											SendPacket(0x0b); // ACK
											break;
							}
					}

					else
					{
							StringBuilder data = new StringBuilder();

							// Text mode reads up to the first CR, and a CR is written back once
							// the frame has been read.
							while (command != 0x0d && packet.RawData.Position < packet.RawData.Length)
							{
									command = (byte)(packet.RawData.ReadByte() & 0x7f);
									if (command != 0x0d) // CR
									{
											data.Append((char)command);
									}
							}

							communications.Write(new byte[] { 0x0d });
							this.ParseVPDataPacket(data);
					}
			}

			private void OnDataReceived(object sender, EventArgs<byte[]> e)
			{
					this.scanner.Process(e.Value);
			}

			protected virtual void OnPacketReceived(VersaProbePacket packet)
			{
					// Copying the delegate first keeps a subscriber leaving between the check and
					// the call from causing a null call.
					var handler = this.PacketReceived;
					if (handler != null)
					{
							handler(this, new EventArgs<VersaProbePacket>(packet));
					}
			}

			private FramingPacket RespondToASCIIHeader(System.Collections.Generic.IEnumerable<byte> headerBuffer)
			{
					communications.Write(new byte[] { 0x0d });
					return new VersaProbeFramingPacket(0x0d); // CR
			}

			private FramingPacket RespondToDataAvailable(System.Collections.Generic.IEnumerable<byte> header)
			{
					if (!UsePacket)
					{
							communications.Write(new byte[] { 0x53, 0x53, 0x0d });
					}

					else
					{
							// In packet mode the request carries the next sequence number, like
							// SendPacket.
							communications.Write(new byte[] { 0x0e, 0x81, (byte)(0x80 | this.currentSequenceNumber++), 0x01, 0xd3, 0x0f });
					}

					return null;
			}

			private void SendPacket(byte code)
			{
					byte[] packet = new byte[] { 0x0e, (byte)0x80, (byte)0x80, (byte)0x01, (byte)0x0f };
					// Byte 2 carries the sequence number and byte 3 the caller's code between the
					// 0x0e and 0x0f bytes.
					packet[2] = (byte)(0x80 | this.currentSequenceNumber++);
					packet[3] = code;

					communications.Write(packet);
			}

			private void SetupPacketScanner(IRawCommunications communications)
			{
					this.communications = communications;
					this.scanner = new PacketScanner(HandleFramingPacket);
					this.scanner.AddFramingStrategy(new byte[] { 0x73 }, header =>
					{
							UsePacket = true;
							return null;
					});
					this.scanner.AddFramingStrategy(new byte[] { 0x53 }, header =>
					{
							UsePacket = false;
							return null;
					});
					this.scanner.AddFramingStrategy(new byte[] { 0x3f, 0x0d }, RespondToDataAvailable);
					this.scanner.AddFramingStrategy(new byte[] { 0x28 }, RespondToASCIIHeader);
					// The frame is created with 0x0f, the byte HandleFramingPacket treats as the
					// end of packet data.
					this.scanner.AddFramingStrategy(new byte[] { 0x0e }, header => new VersaProbeFramingPacket(0x0f));
					// Both counters restart whenever the scanner is set up, so sequence numbering
					// begins afresh for each link.
					this.currentSequenceNumber = 0;
					this.lastHeardSequenceNumber = 0;
					this.communications.DataReceived += OnDataReceived;
			}

			private void ParseVPDataPacket(StringBuilder sb)
			{
					// Pieces of two characters or fewer are skipped; for "IB12;RB34" the
					// instantaneous part is "12" and the register part "34", a later repeat of a
					// code overwrites an earlier one, and unknown codes are ignored.
					string[] pieces = sb.ToString().Split(';');
					string instantaneousBytes = null, registersBytes = null, totalizerBytes = null;

					foreach (string element in pieces.Where(item => !string.IsNullOrEmpty(item) && item.Length > 2))
					{
							var code = element.Substring(0, 2);
							switch (code)
							{
									case "RB": // Register Bytes
											registersBytes = element.Substring(2);
											break;

									case "IB": // Instantaneous Data Bytes
											instantaneousBytes = element.Substring(2);
											break;

									case "TB":
											totalizerBytes = element.Substring(2);
											break;
							}
					}

					if (string.IsNullOrEmpty(instantaneousBytes))
					{
							return;
					}

					OnPacketReceived(new VersaProbePacket(instantaneousBytes, registersBytes, totalizerBytes));
			}

			#endregion

			#region Events

			public event EventHandler<EventArgs<VersaProbePacket>> PacketReceived;

			#endregion

			#region IDisposable Members

			public void Dispose()
			{
					this.Dispose(true);
					GC.SuppressFinalize(this);
			}

			#endregion
		}
}
