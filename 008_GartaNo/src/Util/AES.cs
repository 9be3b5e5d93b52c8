using System;
using System.Security.Cryptography;
using System.Text;

namespace GartaNo.Util
{
    /// <summary>
    /// AES-CBC with PKCS7 padding over Base64 text. The key text is taken as UTF-8 bytes, cut or
    /// zero-padded to the key size; the IV is the first 16 bytes of the IV text, zero-padded.
    /// The 128-bit calls use the key as IV.
    /// </summary>
    public static class AES
    {
        public static string AESEncrypt128(string data, string key)
        {
            using (var aes = Create(key, key, 128))
            using (var enc = aes.CreateEncryptor())
            {
                byte[] plain = Encoding.UTF8.GetBytes(data);
                return Convert.ToBase64String(enc.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        public static string AESDecrypt128(string data, string key)
        {
            return Decrypt(data, key, key, 128);
        }

        public static string AESDecrypt256(string data, string key, string iv)
        {
            return Decrypt(data, key, iv, 256);
        }

        static string Decrypt(string data, string key, string iv, int keySize)
        {
            using (var aes = Create(key, iv, keySize))
            using (var dec = aes.CreateDecryptor())
            {
                byte[] cipher = Convert.FromBase64String(data.Trim());
                return Encoding.UTF8.GetString(dec.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        static Aes Create(string key, string iv, int keySize)
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Fit(key, keySize / 8);
            aes.IV = Fit(iv, 16);
            return aes;
        }

        static byte[] Fit(string text, int size)
        {
            byte[] bytes = new byte[size];
            byte[] src = Encoding.UTF8.GetBytes(text ?? string.Empty);
            Array.Copy(src, bytes, Math.Min(src.Length, size));
            return bytes;
        }
    }
}
