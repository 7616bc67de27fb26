/*
 * Caches frequently compared Type objects and the current assembly.
 */
using System;
using System.Reflection;

internal static class TypeRegistry
{
    public static readonly Type ObjectType = typeof(object);
    public static readonly Type NullableType = typeof(Nullable<>);
    public static readonly Type EnumType = typeof(Enum);
    public static readonly Type ValueTypeType = typeof(ValueType);
    public static readonly Assembly OwnAssembly = typeof(TypeRegistry).Assembly;
    /// <summary>
    /// typeof(int?) gives true and typeof(int) gives false; the open typeof(Nullable&lt;&gt;) also
    /// gives true, since its definition is itself.
    /// </summary>
    public static bool IsNullable(Type type)
    {
        return type.IsGenericType && type.GetGenericTypeDefinition() == TypeRegistry.NullableType;
    }
}
