using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace CommonLib.Security
{
    /// <summary>
    /// AES string encryption with a shared secret. The output is base64 of salt (16 bytes), IV
    /// (16 bytes) and cipher text. The AES key is derived from the secret and the salt, so the
    /// same text encrypts differently every time.
    /// </summary>
    public static class Crypto
    {
        private const int SaltSize = 16;

        public static string EncryptStringAES(string plainText, string key)
        {
            byte[] salt = new byte[SaltSize];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                rng.GetBytes(salt);
            using (Aes aes = Aes.Create())
            {
                DeriveKey(key, salt, aes);
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(plainText);
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                    return Convert.ToBase64String(salt.Concat(aes.IV).Concat(encryptor.TransformFinalBlock(plain, 0, plain.Length)).ToArray());
            }
        }

        public static string DecryptStringAES(string cipherText, string key)
        {
            byte[] data = Convert.FromBase64String(cipherText);
            using (Aes aes = Aes.Create())
            {
                DeriveKey(key, data.Take(SaltSize).ToArray(), aes);
                aes.IV = data.Skip(SaltSize).Take(SaltSize).ToArray();
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, SaltSize * 2, data.Length - SaltSize * 2));
            }
        }

        private static void DeriveKey(string key, byte[] salt, Aes aes)
        {
            using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(key, salt, 10000))
            {
                aes.Key = kdf.GetBytes(32);
            }
        }
    }
}
