using System.Security.Cryptography;

namespace Play
{
    public static class Rijndael
    {
        /// <remarks>
        /// This function encrypts a given plain text using AES Rijndael symmetric encryption algorithm.
        /// text = original text parameter
        /// return encrypted string / 암호화된 문자열 리턴
        /// </remarks>
        public static string EncryptForPHP(string text, string key)
        {
            return ExClass.PHP_AES_Encrypt(text, key);
        }

        public static string DecryptFromPHP(string text, string key)
        {
            return ExClass.PHP_AES_Decrypt(text, key);
        }

        public static string EncryptForC(string plainText, string passPhrase)
        {
            return ExClass.C_AES_Encrypt(plainText, passPhrase);
        }

        public static string DecryptFromC(string cipherText, string passPhrase)
        {
            return ExClass.C_AES_Decrypt(cipherText, passPhrase);
        }

        /// <remarks>
        /// This function encrypts a given plain text using AES Rijndael symmetric encryption algorithm.
        /// </remarks>
        /// <param name="cipherText">plain string / 평문 문자열</param>
        /// <param name="passPhrase">secret key string / 암호화 키 문자열</param>
        /// <returns>encrypted string / 암호화된 문자열 리턴</returns>
        public static string EncryptForNode(string cipherText, string passPhrase)
        {
            return ExClass.Node_AES_Encrypt(cipherText, passPhrase);
        }
    }
}
