/*
 * Lazily yields each public instance field value declared directly on FieldValues, cast to
 * Setting.
 */
using System.Collections.Generic;
using System.Reflection;

internal sealed class FieldValues
{
    public IEnumerable<Setting> GetValues()
    {
        FieldInfo[] fields = typeof(FieldValues).GetFields(
            BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance);
        for (int index = 0; index < fields.Length; ++index)
        {
            // A value that isn't a Setting throws InvalidCastException during enumeration.
            yield return (Setting) fields[index].GetValue(this);
        }
    }
}
