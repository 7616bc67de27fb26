/*
 * Stack item holding null or a boxed value type; the constructor and setter reject any
 * reference-type value with ArgumentException. CopyFrom either replaces the held object or
 * overwrites the fields of a compatible struct in place. This class reports kind 12.
 */
using System;
using System.Reflection;

internal sealed class ObjectRefValue : StackItem
{
    private object value;
    public ObjectRefValue(object initial)
    {
        if (initial != null && !(initial is ValueType))
        {
            throw new ArgumentException();
        }
        this.value = initial;
    }

    public object Value()
    {
        return this.value;
    }

    public void Value(object newValue)
    {
        if (newValue != null && !(newValue is ValueType))
        {
            throw new ArgumentException();
        }
        this.value = newValue;
    }

    public override object GetBoxed()
    {
        return this.Value();
    }

    public override void SetBoxed(object newValue)
    {
        this.Value(newValue);
    }

    public override int GetKind()
    {
        return 12;
    }

    public override StackItem CopyFrom(StackItem source)
    {
        this.Flags(source.Flags());
        switch (source.GetKind())
        {
            case 12:
                // When both sides hold objects of a non-primitive, non-enum type and the source's
                // type is assignable to this one's, the instance fields are copied into the
                // existing box, so every holder of that box sees the new values. Otherwise the
                // source object replaces it.
                if (this.Value() != null)
                {
                    object obj = ((ObjectRefValue)source).Value();
                    Type type = this.Value().GetType();
                    if (obj != null && !type.IsPrimitive && !type.IsEnum && type.IsAssignableFrom(obj.GetType()))
                    {
                        FieldInfo[] fields = type.GetFields(BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField | BindingFlags.SetField);
                        for (int i = 0; i < fields.Length; i++)
                        {
                            FieldInfo fieldInfo = fields[i];
                            fieldInfo.SetValue(this.Value(), fieldInfo.GetValue(obj));
                        }
                    }
                    else
                    {
                        this.Value(obj);
                    }
                }
                else
                {
                    this.Value(((ObjectRefValue)source).Value());
                }
                break;
            // Both of these paths go through the setter, so a reference-type value throws; for the
            // default path, a source like ObjectBase throws InvalidOperationException from
            // GetBoxed.
            case 21:
                this.Value(((ObjectValue)source).Value());
                break;
            default:
                this.Value(source.GetBoxed());
                break;
        }
        return this;
    }

    public override StackItem Clone()
    {
        // The copy holds the same object reference as this item, not a new box.
        ObjectRefValue copy = new ObjectRefValue(this.value);
        copy.Flags(this.Flags());
        return copy;
    }
}
