/*
 * Stack item holding a native-size pointer, with the same boxing, Clone and CopyFrom pattern as
 * the other stack items and kind code 23. CopyFrom widens small integers through int and larger
 * ones through long before building the IntPtr.
 */
using System;

internal sealed class IntPtrValue : StackItem
{
    private IntPtr pointer;
    public IntPtrValue()
    {
    }

    public IntPtr Pointer()
    {
        return this.pointer;
    }

    public void Pointer(IntPtr value)
    {
        this.pointer = value;
    }

    public override StackItem Clone()
    {
        IntPtrValue copy = new IntPtrValue();
        copy.Pointer(this.pointer);
        copy.Flags(this.Flags());
        return copy;
    }

    public override object GetBoxed()
    {
        return this.Pointer();
    }

    /// <summary>
    /// Unboxes directly, so any value other than a boxed IntPtr throws InvalidCastException.
    /// </summary>
    public override void SetBoxed(object value)
    {
        this.Pointer((IntPtr)value);
    }

    public override int GetKind()
    {
        return 23;
    }

    /// <summary>
    /// Flags are copied first. Unsupported kinds, including kind 0 that Int32Value accepts, throw
    /// ArgumentOutOfRangeException. Conversions from long throw OverflowException in a 32-bit
    /// process when the value does not fit.
    /// </summary>
    public override StackItem CopyFrom(StackItem source)
    {
        this.Flags(source.Flags());
        int kind = source.GetKind();
        switch (kind)
        {
            case 2:
                this.Pointer((IntPtr)((int)((ByteValue)source).Number()));
                break;
            case 4:
                this.Pointer(((MethodHandleValue)source).Handle());
                break;
            case 7:
                this.Pointer((IntPtr)((int)((SByteValue)source).Number()));
                break;
            case 8:
                this.Pointer(new IntPtr(Convert.ToInt64(((EnumValue)source).Value3())));
                break;
            case 10:
                this.Pointer((IntPtr)((long)((JumpTarget)source).Offset()));
                break;
            case 14:
                this.Pointer((IntPtr)((Int32Value)source).Number());
                break;
            case 15:
                this.Pointer((IntPtr)((long)((FunctionPointerValue)source).Pointer()));
                break;
            case 16:
                this.Pointer((IntPtr)((Int64Value)source).Number());
                break;
            case 18:
                this.Pointer((IntPtr)((int)((Int16Value)source).Number()));
                break;
            case 19:
                this.Pointer((IntPtr)((long)((DoubleValue)source).Number()));
                break;
            case 20:
                this.Pointer((IntPtr)((long)((UInt64Value)source).Number()));
                break;
            case 21:
                this.Pointer((IntPtr)((ObjectValue)source).Value());
                break;
            case 23:
                this.Pointer(((IntPtrValue)source).Pointer());
                break;
            case 24:
                this.Pointer((IntPtr)((int)((UInt16Value)source).Number()));
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        return this;
    }
}
