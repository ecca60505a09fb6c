/*
 * Encrypts and decrypts strings with AES, and makes the random salts and keys it needs. Every
 * EncryptAes and DecryptAes call builds a fresh AES object through CreateAes, so nothing is kept
 * between calls. The caller must store the salt with the cipher bytes, because decryption derives
 * the key and IV again from that same salt.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace beldeLin.Controls
{
    /// <summary>
    /// AES for values the app keeps on the device. The AES key and IV are derived from a key
    /// string and a salt (PBKDF2), so the same key and salt decrypt what they encrypted. Bytes
    /// travel as Base64 text.
    /// </summary>
    public static class Crypto
    {
        /// <summary>
        /// The PBKDF2 round count. Changing it changes every derived key and IV, so values stored
        /// before the change could no longer be decrypted.
        /// </summary>
        const int Iterations = 10000;

        /// <summary>
        /// Returns 32 random bytes as Base64, which is always 44 characters ending in one '=' of
        /// padding.
        /// </summary>
        public static string RandomKey()
        {
            return FromBytesToString(CreateSalt(32));
        }

        public static byte[] CreateSalt(int size)
        {
            // A size of 0 gives an empty array, since GetBytes has nothing to fill.
            byte[] salt = new byte[size];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }
            return salt;
        }

        public static byte[] EncryptAes(string plainText, string key, byte[] salt)
        {
            using (Aes aes = CreateAes(key, salt))
            using (var output = new MemoryStream())
            {
                // The CryptoStream is disposed before output.ToArray is read, which flushes the
                // final padded block into output; reading inside the inner block would lose that
                // block.
                using (var stream = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] plain = Encoding.UTF8.GetBytes(plainText);
                    stream.Write(plain, 0, plain.Length);
                }
                return output.ToArray();
            }
        }

        public static string DecryptAes(byte[] cipher, string key, byte[] salt)
        {
            using (Aes aes = CreateAes(key, salt))
            using (var stream = new CryptoStream(new MemoryStream(cipher), aes.CreateDecryptor(), CryptoStreamMode.Read))
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                // A wrong key or salt can throw CryptographicException at the padding check
                // instead of returning text.
                return reader.ReadToEnd();
            }
        }

        public static string FromBytesToString(byte[] bytes)
        {
            return Convert.ToBase64String(bytes);
        }

        public static byte[] FromStringToBytes(string text)
        {
            return Convert.FromBase64String(text);
        }

        static Aes CreateAes(string key, byte[] salt)
        {
            Aes aes = Aes.Create();
            using (var derive = new Rfc2898DeriveBytes(key, salt, Iterations))
            {
                // The 32-byte key selects AES-256, and the IV is the next 16 bytes of the same
                // PBKDF2 stream. Swapping these two calls would change both values and break
                // decryption of stored data.
                aes.Key = derive.GetBytes(32);
                aes.IV = derive.GetBytes(16);
            }
            return aes;
        }
    }
}
