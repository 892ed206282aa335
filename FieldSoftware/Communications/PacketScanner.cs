/*
 * Finds registered headers in an incoming byte stream and passes each complete packet to a
 * callback. Incoming bytes are appended to an internal MemoryStream. While no packet is pending,
 * each byte is pushed into a sliding window sized to the longest header, and the first registered
 * header that the window ends with (by SequenceEndsWith) creates a packet through its builder. The
 * pending packet then reads its length and body from the same stream. If too few bytes have
 * arrived, scanning stops and resumes at the same position on the next Process call. Nothing is
 * scanned until AddFramingStrategy has been called.
 */
using CalvaVo.FieldSoftware.IO; using System; using System.Collections.Generic; using System.Linq; using System.IO;
namespace CalvaVo.FieldSoftware.Communications { public class PacketScanner { private const int MaxDynamicBufferSpace = 4096;
private Action<FramingPacket> packetHandler;

private SlidingBuffer pendingHeader;

private FramingPacket pendingPacket;

private List<ProtocolHeader> possibleHeaders;

private MemoryStream rawData;

public PacketScanner(Action<FramingPacket> packetHandler) { this.packetHandler = packetHandler; possibleHeaders = new List<ProtocolHeader>(); rawData = new MemoryStream(); }

/// <summary>
/// Registering a strategy drops any half-read packet. It grows the header window when this header
/// is longer, but never shrinks it.
/// </summary>
public void AddFramingStrategy(byte[] header, Func<IEnumerable<byte>, FramingPacket> builder) { possibleHeaders.Add(new ProtocolHeader(header, builder)); pendingPacket = null; if(pendingHeader == null || pendingHeader.BufferLength < header.Length) { pendingHeader = new SlidingBuffer(header.Length); } }

public void Process(byte[] buffer) { Process(buffer, 0, buffer.Length); }

public void Process(byte[] buffer, int offset, int count) { if(offset < 0) { throw new ArgumentOutOfRangeException("offset"); }

if(count < 0)
{ throw new ArgumentOutOfRangeException("count"); }

if(buffer.Length - offset < count)
{ throw new ArgumentException("count"); }

if(possibleHeaders.Count == 0)
{ return; }

// An expired packet is dropped so that scanning goes back to looking for a header.
if(pendingPacket != null && pendingPacket.IsExpired)
{ pendingPacket = null; }

// The position is where the last call stopped reading. New bytes go at the end, and reading
// resumes from that position.
var position = rawData.Position;
rawData.Seek(0, SeekOrigin.End);
rawData.Write(buffer, offset, count);
var lengthSatisfied = true;
rawData.Position = position;
while(rawData.NotAtEnd() && lengthSatisfied != false)
{
    if(pendingPacket == null)
    {
        var b = rawData.ReadByte();
        pendingHeader.Push(b);

        var protocolHeader = possibleHeaders.FirstOrDefault(item => pendingHeader.SequenceEndsWith(item.Value));
        if(protocolHeader != null)
        {
            pendingPacket = protocolHeader.Builder(protocolHeader.Value);
            pendingHeader.Flush();
        }
    }
    else if(pendingPacket.ReadLength(rawData) == false || pendingPacket.CheckSize(rawData) == false)
    { lengthSatisfied = false; }
    else
    {
        pendingPacket.LoadFrom(rawData);
        if(packetHandler != null)
        { packetHandler(pendingPacket); }
        pendingPacket = null;
    }
}

// Once more than 4096 bytes have been consumed and no packet is half-read, the stream is emptied.
// A pending packet keeps its data so that its read can resume.
if(rawData.Position > MaxDynamicBufferSpace && pendingPacket == null)
{ rawData.SetLength(0); } } } }
