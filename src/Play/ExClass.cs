namespace Play
{
    public static class ExClass
    {
        public static string PHP_AES_Encrypt(string text, string key) { throw new System.NotImplementedException(); }
        public static string PHP_AES_Decrypt(string text, string key) { throw new System.NotImplementedException(); }
        public static string C_AES_Encrypt(string text, string passPhrase) { throw new System.NotImplementedException(); }
        public static string C_AES_Decrypt(string text, string passPhrase) { throw new System.NotImplementedException(); }
        public static string Node_AES_Encrypt(string text, string passPhrase) { throw new System.NotImplementedException(); }
    }
}
