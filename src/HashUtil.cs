/*
 * Hashing and Base64 helpers that all work on the UTF-8 bytes of a string. Sha256Hex and Md5Hex
 * format each hash byte with the same string-table format string and join the results in order.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public static class HashUtil
{
    public static string Sha256Hex(string input)
    {
        SHA256Managed sha256 = new SHA256Managed();
        string text = string.Empty;
        byte[] hash = sha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(input), 0, System.Text.Encoding.UTF8.GetByteCount(input));
        for (int i = 0; i < hash.Length; i++)
        {
            // SHA-256 yields 32 bytes, so this appends 32 formatted pieces.
            text += hash[i].ToString(StringTable.Get(1857389837));
        }
        return text;
    }

    public static string Md5Hex(string input)
    {
        System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
        // The input is encoded as UTF-8, as in Sha256Hex.
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(input);
        byte[] hash = md5.ComputeHash(bytes);
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            stringBuilder.Append(hash[i].ToString(StringTable.Get(1857389837)));
        }
        return stringBuilder.ToString();
    }

    public static string ToBase64(string input)
    {
        return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(input));
    }

    /// <summary>
    /// Throws FormatException for input that is not valid Base64; the decoded bytes are read as
    /// UTF-8, reversing ToBase64.
    /// </summary>
    public static string FromBase64(string input)
    {
        byte[] bytes = System.Convert.FromBase64String(input);
        return System.Text.Encoding.UTF8.GetString(bytes);
    }
}
