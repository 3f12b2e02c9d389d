// Stand-in for SecPlayerPrefs.SecurePlayerPrefs: PlayerPrefs with hashed keys and AES-encrypted, base64 values.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace SecPlayerPrefs
{
    public static class SecurePlayerPrefs
    {
        private const string Passphrase = "SecPlayerPrefs stand-in passphrase";
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("SecPlayerPrefs.salt");
        private static byte[] aesKey;

        private static byte[] AesKey
        {
            get
            {
                if (aesKey == null)
                {
                    aesKey = Rfc2898DeriveBytes.Pbkdf2(Passphrase, Salt, 1000, HashAlgorithmName.SHA256, 32);
                }
                return aesKey;
            }
        }

        /// <summary>The PlayerPrefs key a name is stored under: SHA-256 of the name, as hex.</summary>
        private static string StoredKey(string key)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(key)));
        }

        private static void SetRaw(string key, string text)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = AesKey;
                byte[] iv = RandomNumberGenerator.GetBytes(16);
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), iv);
                byte[] stored = new byte[iv.Length + cipher.Length];
                Buffer.BlockCopy(iv, 0, stored, 0, iv.Length);
                Buffer.BlockCopy(cipher, 0, stored, iv.Length, cipher.Length);
                PlayerPrefs.SetString(StoredKey(key), Convert.ToBase64String(stored));
            }
        }

        /// <summary>The decrypted text, or null if the key is missing or its value cannot be decrypted.</summary>
        private static string GetRaw(string key)
        {
            string stored = StoredKey(key);
            if (!PlayerPrefs.HasKey(stored))
            {
                return null;
            }
            try
            {
                byte[] bytes = Convert.FromBase64String(PlayerPrefs.GetString(stored));
                if (bytes.Length <= 16)
                {
                    return null;
                }
                using (Aes aes = Aes.Create())
                {
                    aes.Key = AesKey;
                    byte[] iv = new byte[16];
                    Buffer.BlockCopy(bytes, 0, iv, 0, 16);
                    byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(bytes, 16, bytes.Length - 16), iv);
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

        public static void SetInt(string key, int value)
        {
            SetRaw(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static int GetInt(string key)
        {
            int value;
            string text = GetRaw(key);
            return text != null && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        public static void SetFloat(string key, float value)
        {
            SetRaw(key, value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key)
        {
            float value;
            string text = GetRaw(key);
            return text != null && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
        }

        public static void SetString(string key, string value)
        {
            SetRaw(key, value ?? "");
        }

        public static string GetString(string key)
        {
            return GetRaw(key) ?? "";
        }

        public static void SetBool(string key, bool value)
        {
            SetRaw(key, value ? "1" : "0");
        }

        public static bool GetBool(string key)
        {
            string text = GetRaw(key);
            return text == null ? false : text == "1";
        }

        public static bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(StoredKey(key));
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
