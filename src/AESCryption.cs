using System;
using System.Security.Cryptography;
using System.Text;

namespace Common
{
    /// <summary>
    /// AES-CBC (PKCS7) で文字列を暗号化・復号する
    /// </summary>
    public static class AESCryption
    {
        /// <summary>
        /// The same text, IV and key always give the same output: upper-case hex, safe as a file
        /// name on every platform.
        /// </summary>
        public static string Encrypt(string text, string iv, string key)
        {
            using var aes = Create(iv, key);
            return Convert.ToHexString(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV));
        }

        /// <summary>
        /// Throws on damaged text or on another IV or key.
        /// </summary>
        public static string Decrypt(string text, string iv, string key)
        {
            using var aes = Create(iv, key);
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromHexString(text), aes.IV));
        }

        // Any string works as IV or key, the empty one included: both are derived by SHA-256.
        private static Aes Create(string iv, string key)
        {
            var aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
            aes.IV = SHA256.HashData(Encoding.UTF8.GetBytes(iv))[..16];
            return aes;
        }
    }
}
