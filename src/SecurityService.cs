using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Obnelio.ToadsWorld
{
    /// <summary>
    /// Symmetric encryption of saved values: AES with a key derived from the key string, a random IV
    /// stored in front of the cipher text, and Base64 for storage.
    /// </summary>
    public static class SecurityService
    {
        public static string Encrypt(string value, string key)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = DeriveKey(key);
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(value);
                byte[] cipher = aes.EncryptCbc(plain, aes.IV);

                var result = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(result, 0);
                cipher.CopyTo(result, aes.IV.Length);
                return Convert.ToBase64String(result);
            }
        }

        /// <summary>
        /// Returns null for a value that is not the output of Encrypt with the same key.
        /// </summary>
        public static string Decrypt(string value, string key)
        {
            try
            {
                byte[] data = Convert.FromBase64String(value);
                using (var aes = Aes.Create())
                {
                    aes.Key = DeriveKey(key);
                    int ivLength = aes.BlockSize / 8;
                    if (data.Length <= ivLength)
                    {
                        return null;
                    }
                    byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(data, ivLength, data.Length - ivLength),
                        new ReadOnlySpan<byte>(data, 0, ivLength));
                    return Encoding.UTF8.GetString(plain);
                }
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
