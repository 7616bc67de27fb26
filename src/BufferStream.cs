/*
 * Implements an in-memory stream over a byte array, keeping origin, position, length (end of valid
 * data) and capacity as absolute indexes into buffer. Length and Position subtract origin, so a
 * stream over a slice reports offsets from the slice start. Reads stop at length. Writes past
 * length extend it and zero any gap, and they grow the array through EnsureCapacity and
 * SetCapacity only when the stream is expandable. After Dispose, isOpen is false and most members
 * throw.
 */
using System;
using System.IO;
using System.Security;

internal sealed class BufferStream : StreamBase, IDisposable
{
    private byte[] buffer;
    private int origin;
    private int position;
    private int length;
    private int capacity;
    /// <summary>
    /// Only the int constructors set this true; the array-wrapping constructors leave it false, so
    /// writing past their capacity throws from SetCapacity.
    /// </summary>
    private bool expandable;
    private bool writable;
    private bool isOpen;
    private bool disposed;
    public BufferStream()
        : this(0)
    {
    }

    /// <summary>
    /// Starts empty with an owned array; a zero capacity is allowed and the first growing write
    /// allocates at least 256 bytes.
    /// </summary>
    public BufferStream(int initialCapacity)
    {
        if (initialCapacity < 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        this.buffer = new byte[initialCapacity];
        this.capacity = initialCapacity;
        this.expandable = true;
        this.writable = true;
        this.origin = 0;
        this.isOpen = true;
    }

    public BufferStream(byte[] source)
        : this(source, true)
    {
    }

    /// <summary>
    /// Wraps source without copying, so writes land in the caller's array, and the whole array
    /// counts as existing data.
    /// </summary>
    public BufferStream(byte[] source, bool canWrite)
    {
        if (source == null)
        {
            throw new ArgumentNullException();
        }
        this.buffer = source;
        this.length = (this.capacity = source.Length);
        this.writable = canWrite;
        this.origin = 0;
        this.isOpen = true;
    }

    public BufferStream(byte[] source, int index, int count)
        : this(source, index, count, true)
    {
    }

    /// <summary>
    /// Exposes source[index, index+count) as the stream: with index 4 and count 10, origin and
    /// position are 4, length is 14, and Length reports 10.
    /// </summary>
    public BufferStream(byte[] source, int index, int count, bool canWrite)
    {
        if (source == null)
        {
            throw new ArgumentNullException();
        }
        if (index < 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (source.Length - index < count)
        {
            throw new ArgumentException();
        }
        this.buffer = source;
        this.origin = (this.position = index);
        this.length = (this.capacity = index + count);
        this.writable = canWrite;
        this.expandable = false;
        this.isOpen = true;
    }

    public override bool CanRead
    {
        get
        {
            return this.isOpen;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return this.isOpen;
        }
    }

    public override bool CanWrite
    {
        get
        {
            return this.writable;
        }
    }

    /// <summary>
    /// Only marks the stream closed and read-only; the array stays referenced, and repeated calls
    /// do nothing.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                this.isOpen = false;
                this.writable = false;
                this.expandable = false;
            }
            this.disposed = true;
        }
    }

    /// <summary>
    /// Grows to at least 256 bytes and at least double the current capacity. Example: capacity 100
    /// needing 150 gives 256, and capacity 300 needing 350 gives 600. Returns true only when a new,
    /// already zeroed array was allocated, which lets callers skip clearing.
    /// </summary>
    private bool EnsureCapacity(int value)
    {
        if (value < 0)
        {
            throw new IOException();
        }
        if (value > this.capacity)
        {
            int newCapacity = value;
            if (newCapacity < 256)
            {
                newCapacity = 256;
            }
            if (newCapacity < this.capacity * 2)
            {
                newCapacity = this.capacity * 2;
            }
            this.SetCapacity(newCapacity);
            return true;
        }
        return false;
    }

    public override void Flush()
    {
    }

    /// <summary>
    /// Returns the live array, including bytes before origin and past length; GetOriginAndLength
    /// gives the valid range.
    /// </summary>
    internal byte[] GetBuffer()
    {
        return this.buffer;
    }

    internal void GetOriginAndLength(out int originValue, out int lengthValue)
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        originValue = this.origin;
        lengthValue = this.length;
    }

    internal int GetPosition()
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        return this.position;
    }

    /// <summary>
    /// Advances by at most the bytes left before length and returns how many were skipped; a
    /// negative count, or a position already past length, skips 0.
    /// </summary>
    public int Skip(int count)
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        int available = this.length - this.position;
        if (available > count)
        {
            available = count;
        }
        if (available < 0)
        {
            available = 0;
        }
        this.position += available;
        return available;
    }

    public int GetCapacity()
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        return this.capacity - this.origin;
    }

    /// <summary>
    /// Reallocates to exactly value bytes and copies the first length bytes, prefix before origin
    /// included. A value of 0 leaves buffer null. Throws on a fixed-size stream or a value below
    /// length.
    /// </summary>
    public void SetCapacity(int value)
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        if (value != this.capacity)
        {
            if (!this.expandable)
            {
                throw new Exception();
            }
            if (value < this.length)
            {
                throw new ArgumentOutOfRangeException();
            }
            if (value > 0)
            {
                byte[] newBuffer = new byte[value];
                if (this.length > 0)
                {
                    Buffer.BlockCopy(this.buffer, 0, newBuffer, 0, this.length);
                }
                this.buffer = newBuffer;
            }
            else
            {
                this.buffer = null;
            }
            this.capacity = value;
        }
    }

    public override long Length
    {
        get
        {
            if (!this.isOpen)
            {
                throw new Exception();
            }
            return (long)(this.length - this.origin);
        }
    }

    public override long Position
    {
        get
        {
            if (!this.isOpen)
            {
                throw new Exception();
            }
            return (long)(this.position - this.origin);
        }
        // Accepts positions beyond Length: later reads then return 0, and a write zero-fills the
        // gap first.
        set
        {
            if (!this.isOpen)
            {
                throw new Exception();
            }
            if (value < 0L)
            {
                throw new ArgumentOutOfRangeException();
            }
            if (value > 2147483647L)
            {
                throw new ArgumentOutOfRangeException();
            }
            this.position = this.origin + (int)value;
        }
    }

    public override int Read(byte[] target, int offset, int count)
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        if (target == null)
        {
            throw new ArgumentNullException();
        }
        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (target.Length - offset < count)
        {
            throw new ArgumentException();
        }
        int available = this.length - this.position;
        if (available > count)
        {
            available = count;
        }
        if (available <= 0)
        {
            return 0;
        }
        // Eight or fewer bytes are copied one at a time, last byte first; larger counts use
        // Buffer.BlockCopy.
        if (available <= 8)
        {
            int i = available;
            while (--i >= 0)
            {
                target[offset + i] = this.buffer[this.position + i];
            }
        }
        else
        {
            Buffer.BlockCopy(this.buffer, this.position, target, offset, available);
        }
        this.position += available;
        return available;
    }

    public override int ReadByte()
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        if (this.position >= this.length)
        {
            return -1;
        }
        return (int)this.buffer[this.position++];
    }

    /// <summary>
    /// seekOrigin uses SeekOrigin numbering: 0 from origin, 1 from the current position, 2 from
    /// length. A target before origin throws IOException, while one past length is allowed. The
    /// return value is position as an index into buffer.
    /// </summary>
    public override long Seek(long offset, int seekOrigin)
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        if (offset > 2147483647L)
        {
            throw new ArgumentOutOfRangeException();
        }
        switch (seekOrigin)
        {
            case 0:
                if (offset < 0L)
                {
                    throw new IOException();
                }
                this.position = this.origin + (int)offset;
                break;
            case 1:
                if (offset + (long)this.position < (long)this.origin)
                {
                    throw new IOException();
                }
                this.position += (int)offset;
                break;
            case 2:
                if ((long)this.length + offset < (long)this.origin)
                {
                    throw new IOException();
                }
                this.position = this.length + (int)offset;
                break;
            default:
                throw new ArgumentException();
        }
        return (long)this.position;
    }

    /// <summary>
    /// Moves the end of data to origin + value and pulls position back if it now lies past the end.
    /// </summary>
    public override void SetLength(long value)
    {
        if (!this.writable)
        {
            throw new Exception();
        }
        if (value > 2147483647L)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (value < 0L || value > (long)(2147483647 - this.origin))
        {
            throw new ArgumentOutOfRangeException();
        }
        int newLength = this.origin + (int)value;
        // Bytes newly exposed in an old array are zeroed so earlier content does not reappear:
        // shrinking length from 10 to 4 and then setting 8 clears bytes 4 to 7.
        if (!this.EnsureCapacity(newLength) && newLength > this.length)
        {
            Array.Clear(this.buffer, this.length, newLength - this.length);
        }
        this.length = newLength;
        if (this.position > newLength)
        {
            this.position = newLength;
        }
    }

    public byte[] ToArray()
    {
        byte[] copy = new byte[this.length - this.origin];
        Buffer.BlockCopy(this.buffer, this.origin, copy, 0, this.length - this.origin);
        return copy;
    }

    public override void Write(byte[] source, int offset, int count)
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        if (!this.writable)
        {
            throw new Exception();
        }
        if (source == null)
        {
            throw new ArgumentNullException();
        }
        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (source.Length - offset < count)
        {
            throw new ArgumentException();
        }
        int end = this.position + count;
        if (end < 0)
        {
            throw new IOException();
        }
        if (end > this.length)
        {
            // When position was moved past length, the gap holds old bytes and is cleared unless
            // EnsureCapacity just allocated a fresh array. Example: length 5, position 8, count 2
            // clears bytes 5 to 9, then writes 8 and 9.
            bool mustClear = this.position > this.length;
            if (end > this.capacity && this.EnsureCapacity(end))
            {
                mustClear = false;
            }
            if (mustClear)
            {
                Array.Clear(this.buffer, this.length, end - this.length);
            }
            this.length = end;
        }
        if (count <= 8)
        {
            int i = count;
            while (--i >= 0)
            {
                this.buffer[this.position + i] = source[offset + i];
            }
        }
        else
        {
            Buffer.BlockCopy(source, offset, this.buffer, this.position, count);
        }
        this.position = end;
    }

    public override void WriteByte(byte value)
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        if (!this.writable)
        {
            throw new Exception();
        }
        // Same gap clearing as Write, but only from length up to position, since the byte at
        // position is written next.
        if (this.position >= this.length)
        {
            int newLength = this.position + 1;
            bool mustClear = this.position > this.length;
            if (newLength >= this.capacity && this.EnsureCapacity(newLength))
            {
                mustClear = false;
            }
            if (mustClear)
            {
                Array.Clear(this.buffer, this.length, this.position - this.length);
            }
            this.length = newLength;
        }
        this.buffer[this.position++] = value;
    }

    /// <summary>
    /// Writes the whole range from origin to length in one call, regardless of position, which
    /// stays unchanged.
    /// </summary>
    public void WriteTo(Stream target)
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        if (target == null)
        {
            throw new ArgumentNullException();
        }
        target.Write(this.buffer, this.origin, this.length - this.origin);
    }

    /// <summary>
    /// Reads four bytes in a fixed mixed order: bytes 01 02 03 04 give 0x03040102. Position
    /// advances first, and on a short read it is set to length before throwing.
    /// </summary>
    internal int ReadInt32()
    {
        if (!this.isOpen)
        {
            throw new Exception();
        }
        int end;
        this.position = (end = this.position + 4);
        if (end > this.length)
        {
            this.position = this.length;
            throw new Exception();
        }
        return (int)this.buffer[end - 4] << 8 | (int)this.buffer[end - 3] | (int)this.buffer[end - 1] << 16 | (int)this.buffer[end - 2] << 24;
    }
}
