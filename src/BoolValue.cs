/*
 * Stack item wrapping a single bool in a private field.
 */
using System.Net.NetworkInformation;
using Newtonsoft.Json;

internal sealed class BoolValue : StackItem
{
    private bool value;
    public BoolValue()
    {
    }
}
