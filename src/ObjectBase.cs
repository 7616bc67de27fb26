/*
 * Abstract base for stack items that cannot be boxed: GetBoxed and SetBoxed both throw
 * InvalidOperationException.
 */
using System;

internal abstract class ObjectBase : StackItem
{
    protected ObjectBase()
    {
    }

    public override object GetBoxed()
    {
        throw new InvalidOperationException();
    }

    public override void SetBoxed(object value)
    {
        throw new InvalidOperationException();
    }
}
