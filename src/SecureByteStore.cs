/*
 * Byte store kept inside a SecureString, one char per byte, each stored as the byte value plus
 * one. Each read copies the whole string to unmanaged memory to fetch one char and then zeroes and
 * frees that memory. Writes past the end pad with encoded zeros.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

internal sealed class SecureByteStore : IByteStore, IDisposable
{
    private SecureString store = new SecureString();
    public SecureByteStore()
    {
    }

    public int GetLength()
    {
        return this.store.Length;
    }

    public IByteStore CreateEmpty()
    {
        return new SecureByteStore();
    }

    /// <summary>
    /// Throws ArgumentOutOfRangeException outside 0 to length-1. Chars are two bytes wide, so the
    /// char is read at offset index * 2, and the finally block zeroes and frees the copy.
    /// </summary>
    public void Read(int index, out byte value)
    {
        if (index < 0 || index >= this.GetLength())
        {
            throw new ArgumentOutOfRangeException();
        }
        IntPtr intPtr = IntPtr.Zero;
        char c = '\0';
        try
        {
            intPtr = Marshal.SecureStringToGlobalAllocUnicode(this.store);
            c = (char)Marshal.ReadInt16(intPtr, index * 2);
            value = SecureByteStore.Decode(c, index);
        }
        finally
        {
            SecureMemory.Wipe(ref c);
            if (intPtr != IntPtr.Zero)
            {
                Marshal.ZeroFreeGlobalAllocUnicode(intPtr);
            }
        }
    }

    /// <summary>
    /// Overwrites an existing slot, appends at the end, or pads first: with length 2, writing index
    /// 4 appends encoded zeros at 2 and 3, then the value at 4.
    /// </summary>
    public void Write(int index, ref byte value)
    {
        int length = this.store.Length;
        while (true)
        {
            if (length > index)
            {
                this.store.SetAt(index, SecureByteStore.Encode(value, index));
                return;
            }
            if (length == index)
            {
                this.store.AppendChar(SecureByteStore.Encode(value, length));
                return;
            }
            this.store.AppendChar(SecureByteStore.Encode((byte)0, length));
            length++;
        }
    }

    private static char Encode(byte value, int index)
    {
        return (char)(value + 1);
    }

    private static byte Decode(char value, int index)
    {
        return (byte)(value - '\u0001');
    }

    public void Clear()
    {
        this.store.Clear();
    }

    public void Dispose()
    {
        this.store.Dispose();
        this.store = null;
    }
}
