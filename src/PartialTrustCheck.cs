/*
 * Decides once, in the static constructor, whether the assembly containing ILInterpreter carries
 * AllowPartiallyTrustedCallersAttribute without a disqualifying security attribute.
 * IsPartiallyTrusted returns the cached result.
 */
using System;

internal static class PartialTrustCheck
{
    private static readonly bool isPartiallyTrusted;
    static PartialTrustCheck()
    {
        PartialTrustCheck.isPartiallyTrusted = PartialTrustCheck.Detect();
    }

    private static bool Detect()
    {
        bool result;
        try
        {
            // Runtimes before major version 4 give false without inspecting attributes.
            if (Environment.Version.Major < 4)
            {
                result = false;
            }
            else
            {
                System.Reflection.Assembly assembly = typeof(ILInterpreter).Assembly;
                System.Type type;
                System.Reflection.Assembly securityAssembly = typeof(System.Security.SecurityCriticalAttribute).Assembly;
                bool allowsPartialTrust = false;
                object[] customAttributes = assembly.GetCustomAttributes(false);
                for (int i = 0; i < customAttributes.Length; i++)
                {
                    object attribute = customAttributes[i];
                    if (attribute is System.Security.AllowPartiallyTrustedCallersAttribute)
                    {
                        allowsPartialTrust = true;
                    }
                    else
                    {
                        type = attribute.GetType();
                        // An attribute from SecurityCriticalAttribute's assembly whose full name
                        // matches a string-table entry, and whose named property read as a byte is
                        // not 2, ends the scan with false.
                        if (type.Assembly == securityAssembly && StringTable.Get(1857398117).Equals(type.FullName, System.StringComparison.Ordinal) && (byte)type.GetProperty(StringTable.Get(1857397896)).GetValue(attribute, null) != 2)
                        {
                            return false;
                        }
                    }
                }
                result = allowsPartialTrust;
            }
        }
        catch
        {
            // Any reflection failure, including a property that is not found, gives false.
            result = false;
        }
        return result;
    }

    public static bool IsPartiallyTrusted()
    {
        return PartialTrustCheck.isPartiallyTrusted;
    }
}
