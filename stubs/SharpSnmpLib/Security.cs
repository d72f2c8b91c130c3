// Stand-in for Lextm.SharpSnmpLib's user-based security (written from NetworkManagement's SNMPAgent calls):
// RFC 3414 key localisation, HMAC-MD5-96 / HMAC-SHA-96 authentication, DES-CBC privacy (RFC 3414)
// and AES-128-CFB privacy (RFC 3826).
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;

namespace Lextm.SharpSnmpLib.Security
{
    /// <summary>Security level bits, as in msgFlags.</summary>
    [Flags]
    public enum Levels
    {
        None = 0,
        Authentication = 1,
        Privacy = 2,
        Reportable = 4
    }

    public interface IAuthenticationProvider
    {
        /// <summary>The key of a passphrase localised to an engine (RFC 3414 A.2); null without authentication.</summary>
        byte[] PasswordToKey(byte[] password, byte[] engineId);

        /// <summary>The 12-byte HMAC of a whole message whose authentication parameters are zero; null without authentication.</summary>
        byte[] ComputeHash(byte[] message, byte[] engineId);
    }

    public interface IPrivacyProvider
    {
        IAuthenticationProvider AuthenticationProvider { get; }

        /// <summary>Encrypts a scoped PDU; null when nothing is encrypted (no authentication or no phrase).</summary>
        byte[] Encrypt(byte[] scopedPdu, byte[] engineId, int boots, int time, out byte[] privacyParameters);

        byte[] Decrypt(byte[] data, byte[] engineId, int boots, int time, byte[] privacyParameters);
    }

    /// <summary>No authentication.</summary>
    public sealed class DefaultAuthenticationProvider : IAuthenticationProvider
    {
        public static readonly DefaultAuthenticationProvider Instance = new DefaultAuthenticationProvider();

        private DefaultAuthenticationProvider()
        {
        }

        public byte[] PasswordToKey(byte[] password, byte[] engineId)
        {
            return null;
        }

        public byte[] ComputeHash(byte[] message, byte[] engineId)
        {
            return null;
        }
    }

    /// <summary>No privacy: the scoped PDU goes in clear, authenticated by the provider given.</summary>
    public sealed class DefaultPrivacyProvider : IPrivacyProvider
    {
        public DefaultPrivacyProvider(IAuthenticationProvider auth)
        {
            AuthenticationProvider = auth;
        }

        public IAuthenticationProvider AuthenticationProvider { get; private set; }

        public byte[] Encrypt(byte[] scopedPdu, byte[] engineId, int boots, int time, out byte[] privacyParameters)
        {
            privacyParameters = null;
            return null;
        }

        public byte[] Decrypt(byte[] data, byte[] engineId, int boots, int time, byte[] privacyParameters)
        {
            return data;
        }
    }

    /// <summary>HMAC-96 authentication with the hash the subclass names (RFC 3414 6 and 7).</summary>
    public abstract class HmacAuthenticationProvider : IAuthenticationProvider
    {
        private readonly Func<HashAlgorithm> hash;
        private readonly Func<byte[], HMAC> hmac;
        private readonly byte[] key;

        protected HmacAuthenticationProvider(OctetString phrase, Func<HashAlgorithm> hash, Func<byte[], HMAC> hmac)
        {
            this.hash = hash;
            this.hmac = hmac;
            key = Usm.Digest(hash(), phrase.GetRaw());
        }

        public byte[] PasswordToKey(byte[] password, byte[] engineId)
        {
            return Usm.Localise(hash(), Usm.Digest(hash(), password), engineId);
        }

        public byte[] ComputeHash(byte[] message, byte[] engineId)
        {
            return Usm.Hmac96(hmac(Usm.Localise(hash(), key, engineId)), message);
        }
    }

    public sealed class MD5AuthenticationProvider : HmacAuthenticationProvider
    {
        public MD5AuthenticationProvider(OctetString phrase) : base(phrase, MD5.Create, k => new HMACMD5(k)) { }
    }

    public sealed class SHA1AuthenticationProvider : HmacAuthenticationProvider
    {
        public SHA1AuthenticationProvider(OctetString phrase) : base(phrase, SHA1.Create, k => new HMACSHA1(k)) { }
    }

    /// <summary>DES-CBC (RFC 3414 8): key = first 8 bytes of the localised key, pre-IV = the next 8.</summary>
    public sealed class DESPrivacyProvider : IPrivacyProvider
    {
        private readonly byte[] phrase;

        public DESPrivacyProvider(OctetString phrase, IAuthenticationProvider auth)
        {
            this.phrase = phrase.GetRaw();
            AuthenticationProvider = auth;
        }

        public IAuthenticationProvider AuthenticationProvider { get; private set; }

        public byte[] Encrypt(byte[] scopedPdu, byte[] engineId, int boots, int time, out byte[] privacyParameters)
        {
            privacyParameters = null;
            byte[] key = Usm.PrivacyKey(AuthenticationProvider, phrase, engineId);
            if (key == null)
                return null;
            privacyParameters = Usm.BigEndian(boots).Concat(Usm.BigEndian((int)Usm.NextSalt())).ToArray();
            byte[] padded = new byte[(scopedPdu.Length + 7) / 8 * 8];
            Buffer.BlockCopy(scopedPdu, 0, padded, 0, scopedPdu.Length);
            using (var des = Des())
                return des.CreateEncryptor(key.Take(8).ToArray(), Iv(key, privacyParameters)).TransformFinalBlock(padded, 0, padded.Length);
        }

        public byte[] Decrypt(byte[] data, byte[] engineId, int boots, int time, byte[] privacyParameters)
        {
            byte[] key = Usm.PrivacyKey(AuthenticationProvider, phrase, engineId);
            using (var des = Des())
                return des.CreateDecryptor(key.Take(8).ToArray(), Iv(key, privacyParameters)).TransformFinalBlock(data, 0, data.Length);
        }

        private static DES Des()
        {
            DES des = DES.Create();
            des.Mode = CipherMode.CBC;
            des.Padding = PaddingMode.None;
            return des;
        }

        private static byte[] Iv(byte[] key, byte[] salt)
        {
            return Enumerable.Range(0, 8).Select(i => (byte)(key[8 + i] ^ salt[i])).ToArray();
        }
    }

    /// <summary>AES-128-CFB (RFC 3826): key = first 16 bytes of the localised key, IV = boots, time, 8-byte salt.</summary>
    public sealed class AESPrivacyProvider : IPrivacyProvider
    {
        private readonly byte[] phrase;

        public AESPrivacyProvider(OctetString phrase, IAuthenticationProvider auth)
        {
            this.phrase = phrase.GetRaw();
            AuthenticationProvider = auth;
        }

        public IAuthenticationProvider AuthenticationProvider { get; private set; }

        public byte[] Encrypt(byte[] scopedPdu, byte[] engineId, int boots, int time, out byte[] privacyParameters)
        {
            privacyParameters = null;
            byte[] key = Usm.PrivacyKey(AuthenticationProvider, phrase, engineId);
            if (key == null)
                return null;
            privacyParameters = BitConverter.GetBytes(Usm.NextSalt()).Reverse().ToArray();
            return Cfb(key, boots, time, privacyParameters, scopedPdu, true);
        }

        public byte[] Decrypt(byte[] data, byte[] engineId, int boots, int time, byte[] privacyParameters)
        {
            return Cfb(Usm.PrivacyKey(AuthenticationProvider, phrase, engineId), boots, time, privacyParameters, data, false);
        }

        // CFB with 128-bit feedback, built on the AES block encryption.
        private static byte[] Cfb(byte[] key, int boots, int time, byte[] salt, byte[] data, bool encrypt)
        {
            byte[] register = Usm.BigEndian(boots).Concat(Usm.BigEndian(time)).Concat(salt).ToArray();
            byte[] stream = new byte[16];
            byte[] output = new byte[data.Length];
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                using (ICryptoTransform block = aes.CreateEncryptor(key.Take(16).ToArray(), new byte[16]))
                {
                    for (int i = 0; i < data.Length; i += 16)
                    {
                        block.TransformBlock(register, 0, 16, stream, 0);
                        for (int j = 0; j < 16 && i + j < data.Length; j++)
                        {
                            output[i + j] = (byte)(data[i + j] ^ stream[j]);
                            register[j] = encrypt ? output[i + j] : data[i + j];
                        }
                    }
                }
            }

            return output;
        }
    }

    internal static class Usm
    {
        private static long salt = new Random().Next();

        internal static long NextSalt()
        {
            return Interlocked.Increment(ref salt);
        }

        internal static byte[] BigEndian(int value)
        {
            return BitConverter.GetBytes(value).Reverse().ToArray();
        }

        /// <summary>RFC 3414 A.2: the digest of the passphrase repeated over 1 MiB.</summary>
        internal static byte[] Digest(HashAlgorithm hash, byte[] password)
        {
            byte[] buffer = new byte[1048576];
            for (int i = 0; i < buffer.Length; i++)
                buffer[i] = password[i % password.Length];
            return hash.ComputeHash(buffer);
        }

        internal static byte[] Localise(HashAlgorithm hash, byte[] key, byte[] engineId)
        {
            return hash.ComputeHash(key.Concat(engineId).Concat(key).ToArray());
        }

        internal static byte[] Hmac96(HMAC hmac, byte[] message)
        {
            return hmac.ComputeHash(message).Take(12).ToArray();
        }

        internal static byte[] PrivacyKey(IAuthenticationProvider auth, byte[] phrase, byte[] engineId)
        {
            return phrase.Length == 0 ? null : auth.PasswordToKey(phrase, engineId);
        }
    }
}
