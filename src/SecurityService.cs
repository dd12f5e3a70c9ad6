using System;
using System.Security.Cryptography;
using System.Text;

namespace Obnelio.ToadsWorld
{
    /// <summary>
    /// Authenticated encryption of saved values: AES-GCM with a key derived from the key string, a
    /// random nonce and the tag stored in front of the cipher text, and Base64 for storage.
    /// </summary>
    public static class SecurityService
    {
        private const int NonceLength = 12;
        private const int TagLength = 16;

        public static string Encrypt(string value, string key)
        {
            byte[] plain = Encoding.UTF8.GetBytes(value);
            var result = new byte[NonceLength + TagLength + plain.Length];
            var nonce = new Span<byte>(result, 0, NonceLength);
            RandomNumberGenerator.Fill(nonce);
            using (var aes = new AesGcm(DeriveKey(key), TagLength))
            {
                aes.Encrypt(nonce, plain, new Span<byte>(result, NonceLength + TagLength, plain.Length),
                    new Span<byte>(result, NonceLength, TagLength));
            }
            return Convert.ToBase64String(result);
        }

        /// <summary>
        /// Returns null for a value that is not the output of Encrypt with the same key: a changed,
        /// cut or foreign value fails the tag check.
        /// </summary>
        public static string Decrypt(string value, string key)
        {
            try
            {
                byte[] data = Convert.FromBase64String(value);
                if (data.Length < NonceLength + TagLength)
                {
                    return null;
                }
                var plain = new byte[data.Length - NonceLength - TagLength];
                using (var aes = new AesGcm(DeriveKey(key), TagLength))
                {
                    aes.Decrypt(new ReadOnlySpan<byte>(data, 0, NonceLength),
                        new ReadOnlySpan<byte>(data, NonceLength + TagLength, plain.Length),
                        new ReadOnlySpan<byte>(data, NonceLength, TagLength), plain);
                }
                return Encoding.UTF8.GetString(plain);
            }
            catch (FormatException)
            {
                return null;
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        private static byte[] DeriveKey(string key)
        {
            return SHA256.HashData(Encoding.UTF8.GetBytes(key));
        }
    }
}
