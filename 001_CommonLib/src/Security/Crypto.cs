using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace CommonLib.Security
{
    /// <summary>
    /// AES string encryption with a shared secret. The output is base64 of salt (16 bytes), IV
    /// (16 bytes), cipher text and an HMAC-SHA256 of salt, IV and cipher text (32 bytes). The AES
    /// and HMAC keys are derived from the secret and the salt, so the same text encrypts
    /// differently every time, and a wrong key or altered text throws on decryption.
    /// </summary>
    public static class Crypto
    {
        private const int SaltSize = 16;
        private const int MacSize = 32;

        public static string EncryptStringAES(string plainText, string key)
        {
            byte[] salt = new byte[SaltSize];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                rng.GetBytes(salt);
            using (Aes aes = Aes.Create())
            using (HMACSHA256 mac = new HMACSHA256())
            {
                DeriveKeys(key, salt, aes, mac);
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(plainText);
                byte[] body;
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                    body = salt.Concat(aes.IV).Concat(encryptor.TransformFinalBlock(plain, 0, plain.Length)).ToArray();
                return Convert.ToBase64String(body.Concat(mac.ComputeHash(body)).ToArray());
            }
        }

        public static string DecryptStringAES(string cipherText, string key)
        {
            byte[] data = Convert.FromBase64String(cipherText);
            if (data.Length < SaltSize * 2 + MacSize)
                throw new CryptographicException("The cipher text is too short.");
            using (Aes aes = Aes.Create())
            using (HMACSHA256 mac = new HMACSHA256())
            {
                DeriveKeys(key, data.Take(SaltSize).ToArray(), aes, mac);
                int bodyLength = data.Length - MacSize;
                if (!mac.ComputeHash(data, 0, bodyLength).SequenceEqual(data.Skip(bodyLength)))
                    throw new CryptographicException("The key is wrong or the cipher text was altered.");
                aes.IV = data.Skip(SaltSize).Take(SaltSize).ToArray();
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, SaltSize * 2, bodyLength - SaltSize * 2));
            }
        }

        private static void DeriveKeys(string key, byte[] salt, Aes aes, HMACSHA256 mac)
        {
            using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(key, salt, 10000))
            {
                aes.Key = kdf.GetBytes(32);
                mac.Key = kdf.GetBytes(32);
            }
        }
    }
}
