namespace Play
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// AES-256-CBC for Rijndael: the key is the SHA-256 of the key text, a random IV leads the
    /// cipher text, and the whole is Base64. All three counterparts share this one form.
    /// </summary>
    public static class ExClass
    {
        public static string PHP_AES_Encrypt(string text, string key) { return Encrypt(text, key); }
        public static string PHP_AES_Decrypt(string text, string key) { return Decrypt(text, key); }
        public static string C_AES_Encrypt(string text, string passPhrase) { return Encrypt(text, passPhrase); }
        public static string C_AES_Decrypt(string text, string passPhrase) { return Decrypt(text, passPhrase); }
        public static string Node_AES_Encrypt(string text, string passPhrase) { return Encrypt(text, passPhrase); }

        private static Aes Create(string key)
        {
            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }

        private static string Encrypt(string text, string key)
        {
            using (Aes aes = Create(key))
            using (MemoryStream output = new MemoryStream())
            {
                aes.GenerateIV();
                output.Write(aes.IV, 0, aes.IV.Length);
                byte[] plain = Encoding.UTF8.GetBytes(text);
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                    output.Write(cipher, 0, cipher.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        // A wrong key fails the padding check (CryptographicException) or gives other bytes.
        private static string Decrypt(string text, string key)
        {
            byte[] data = Convert.FromBase64String(text);
            using (Aes aes = Create(key))
            {
                byte[] iv = new byte[16];
                Array.Copy(data, iv, 16);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 16, data.Length - 16));
            }
        }
    }
}
