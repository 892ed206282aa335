/*
 * A fixed-capacity ring of bytes that keeps the last BufferLength values pushed. Index 0 of the
 * indexer and of the enumeration is the oldest byte, at startPosition.
 */
using System.Linq; using System.Collections.Generic; using System.Collections;
namespace CalvaVo.FieldSoftware.IO { public class SlidingBuffer : IEnumerable<byte> { private byte[] buffer;
public SlidingBuffer(int bufferLength)
{
    buffer = new byte[bufferLength];
    BufferLength = bufferLength;
    Length = 0;
    startPosition = 0;
}

public int BufferLength { get; private set; }

public int Length { get; private set; }

private int startPosition;

public void Flush()
{
    startPosition = 0;
    Length = 0;
    for(int i = 0; i < buffer.Length; i++)
    { buffer[i] = 0; }
}

public void Push(byte data)
{
    // With capacity 3 after pushing 1, 2 and 3, pushing 4 writes slot (0+3)%3=0 and moves the
    // start to 1, so the contents read 2, 3, 4.
    var position = (startPosition + Length) % buffer.Length;
    if(Length != buffer.Length)
    { Length++; }
    else
    { startPosition = (startPosition + 1) % buffer.Length; }
    buffer[position] = data;
}

public void Push(int data) { Push((byte)data); }

public byte this[int index]
{ get { return buffer[(startPosition + index) % buffer.Length]; } }

public IEnumerator<byte> GetEnumerator() { return Enumerable.Range(0, Length).Select(index => this[index]).GetEnumerator(); }

IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); } } }
