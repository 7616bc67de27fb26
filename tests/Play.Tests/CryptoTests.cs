using System.Security.Cryptography;
using System.Text;
using Xunit;

public class CryptoTests
{
    const string Text = "{\"region\":\"näh\",\"ping\":12}";

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Encrypt_IsUndoneByItsDecrypt_NotByAnotherKey(bool php)
    {
        Func<string, string, string> encrypt = php ? Play.Rijndael.EncryptForPHP : Play.Rijndael.EncryptForC;
        Func<string, string, string> decrypt = php ? Play.Rijndael.DecryptFromPHP : Play.Rijndael.DecryptFromC;

        string cipher = encrypt(Text, "key one");
        Assert.DoesNotContain("region", cipher);
        Assert.Equal(Text, decrypt(cipher, "key one"));

        string back;
        try { back = decrypt(cipher, "key two"); }
        catch (CryptographicException) { back = null; }
        Assert.NotEqual(Text, back);
    }

    // Node has no decrypt in the program; its counterpart reads AES-256-CBC with the SHA-256 of the
    // pass phrase as key and the IV in the first 16 bytes.
    [Fact]
    public void EncryptForNode_IsAesWithLeadingIV()
    {
        byte[] data = Convert.FromBase64String(Play.Rijndael.EncryptForNode(Text, "phrase"));
        using Aes aes = Aes.Create();
        aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes("phrase"));
        byte[] plain = aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16));
        Assert.Equal(Text, Encoding.UTF8.GetString(plain));
    }
}
