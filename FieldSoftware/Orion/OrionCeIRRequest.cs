/*
 * Builds one framed IR request and exchanges it for a reply. The caller writes the body into the
 * stream from GetRequestStream. GetResponse frames it with BuildPacket, retries the exchange while
 * holding the communication layer's lock, and wraps the raw reply in an OrionCeIRResponse with
 * this request's message type.
 */
using System;
using System.IO;
using System.Threading;
using CalvaVo.FieldSoftware.Communications;
using SI = System.IO.StreamExtensions;

namespace CalvaVo.FieldSoftware.Orion
{
	public class OrionCeIRRequest : IRequest
	{
		private const byte RequestHeader = 0x87;
		private const byte ResponseHeader = 0x78;
		private readonly IRawCommunications comLayer;
		private readonly MemoryStream requestStream;
		private IResponseReader responseReader;

		/// <summary>
		/// The reader is built with header ResponseHeader.
		/// </summary>
		public OrionCeIRRequest(IRawCommunications comLayer, int responseLength) : this(comLayer, new OrionCeIRResponseReader(comLayer, ResponseHeader, responseLength)) { }

		public OrionCeIRRequest(IRawCommunications comLayer, IResponseReader responseReader)
		{
			this.comLayer = comLayer;
			this.responseReader = responseReader;

			requestStream = new MemoryStream();
		}

		public virtual Byte[] BuildPacket()
		{
			MemoryStream restOfPacket = new MemoryStream();

			// The message type must be included
			restOfPacket.WriteByte(MessageType);

			// Add the rest of the body
			SI.CopyTo(requestStream, restOfPacket);

			// Prepare the CRC for calculating
			Byte[] rest = restOfPacket.ToArray();

			// The CRC bytes are written in reverse order
			Byte[] crc = CRC16.Create("CE").ComputeHash(rest);

			// Layout: 0x87, the two CRC bytes, the message type, then the body. The CRC covers
			// only the message type and the body, so a request with an empty body is four bytes
			// long.
			Byte[] packet = new Byte[rest.Length + 3];
			packet[0] = RequestHeader;
			packet[1] = crc[1];
			packet[2] = crc[0];
			Array.Copy(rest, 0, packet, 3, rest.Length);

			return packet;
		}

		public byte MessageType { get; set; }

		public Stream GetRequestStream()
		{
			return requestStream;
		}

		public IResponse GetResponse()
		{
			Byte[] data = BuildPacket();
			IResponse response = null;

			// The local keeps the object that Enter took, so Exit releases that same object.
			// Holding the lock across all attempts stops other users of comLayer from interleaving
			// their writes and reads.
			Object locker;
			Monitor.Enter (locker = comLayer.Locker);
			try 
			{
				int attempts = 0;
				// Makes up to three attempts, each after a 20 ms pause. Only a TimeoutException is
				// retried; any other exception leaves at once, and finally releases the lock.
				while (response == null && attempts < 3)
				{
					try
					{
						Thread.Sleep(20);
						attempts += 1;
						comLayer.Write(data);
						response = new OrionCeIRResponse(responseReader.ReadResponse(), MessageType);
					}
					catch (TimeoutException) { }
				}

				if (response == null)
					throw new TimeoutException();
			} 
			finally 
			{
				Monitor.Exit (locker);
			}
			return response;
		}
	}
}
