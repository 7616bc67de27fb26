/*
 * Stack item holding an int. GetBoxed and SetBoxed move the value through object, and Clone copies
 * both the number and the flags. CopyFrom converts another stack item by switching on its GetKind
 * code and casting to the matching value class. This class reports kind 14.
 */
using System;

internal sealed class Int32Value : StackItem
{
    private int number;
    public Int32Value()
    {
    }

    public int Number()
    {
        return this.number;
    }

    public void Number(int value)
    {
        this.number = value;
    }

    public override object GetBoxed()
    {
        return this.Number();
    }

    /// <summary>
    /// long, ushort, uint, ulong, float and double are unboxed with explicit casts, so 3.9 becomes
    /// 3. Every other type goes through Convert.ToInt32, which throws OverflowException for values
    /// out of range.
    /// </summary>
    public override void SetBoxed(object value)
    {
        if (value is long)
        {
            this.Number((int)((long)value));
            return;
        }
        if (value is ushort)
        {
            this.Number((int)((ushort)value));
            return;
        }
        if (value is uint)
        {
            this.Number((int)((uint)value));
            return;
        }
        if (value is ulong)
        {
            this.Number((int)((ulong)value));
            return;
        }
        if (value is float)
        {
            this.Number((int)((float)value));
            return;
        }
        if (value is double)
        {
            this.Number((int)((double)value));
            return;
        }
        this.Number(Convert.ToInt32(value));
    }

    public override StackItem Clone()
    {
        Int32Value copy = new Int32Value();
        copy.Number(this.number);
        copy.Flags(this.Flags());
        return copy;
    }

    public override int GetKind()
    {
        return 14;
    }

    /// <summary>
    /// Flags are copied before the switch, so they change even when an unsupported kind then throws
    /// ArgumentOutOfRangeException. Int64 and enum sources go through Convert.ToInt32 and throw
    /// when out of range; UInt64, double and pointer sources use casts. Returns this.
    /// </summary>
    public override StackItem CopyFrom(StackItem source)
    {
        this.Flags(source.Flags());
        switch (source.GetKind())
        {
            case 0:
                // A bool becomes 1 or 0 through Convert.ToByte.
                this.Number((int)Convert.ToByte(((BoolValue)source).Value()));
                break;
            case 2:
                this.Number((int)((ByteValue)source).Number());
                break;
            case 6:
                this.Number((int)(uint)((UIntPtrValue)source).Pointer());
                break;
            case 7:
                this.Number((int)((SByteValue)source).Number());
                break;
            case 8:
                this.Number(Convert.ToInt32(((EnumValue)source).Value3()));
                break;
            case 10:
                this.Number((int)((JumpTarget)source).Offset());
                break;
            case 14:
                this.Number(((Int32Value)source).Number());
                break;
            case 15:
                this.Number((int)((FunctionPointerValue)source).Pointer());
                break;
            case 16:
                this.Number(Convert.ToInt32(((Int64Value)source).Number()));
                break;
            case 18:
                this.Number((int)((Int16Value)source).Number());
                break;
            case 19:
                this.Number((int)((DoubleValue)source).Number());
                break;
            case 20:
                this.Number((int)((UInt64Value)source).Number());
                break;
            case 21:
                this.Number(Convert.ToInt32(((ObjectValue)source).Value()));
                break;
            case 23:
                this.Number((int)((IntPtrValue)source).Pointer());
                break;
            case 24:
                this.Number((int)((UInt16Value)source).Number());
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        return this;
    }
}
