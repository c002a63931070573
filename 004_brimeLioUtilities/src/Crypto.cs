/*
 * Turns strings into ciphertext and back using a password and salt, and also computes a SHA-1 text
 * hash. EncryptN4/DecryptN4 take UTF-8 text, derive the key and IV with Rfc2898DeriveBytes, keep
 * the RijndaelManaged defaults and carry the result as Base64. Encrypt/Decrypt take UTF-16 text
 * and use the password and salt, fixed to 16 characters, directly as a 256-bit key and IV with a
 * 256-bit block, carrying the result as uppercase hex. The VB pair wraps CCryptoAPI with retries.
 * Formats differ, so each pair only reads its own output, and failures inside the try blocks come
 * back as empty strings.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System.Globalization;
using brimeLio.Utilities.CryptoVB;

namespace brimeLio.Utilities
{
    public class Crypto
    {
        /// <summary>
        /// Used by every overload without a salt argument; changing it changes the derived key, so
        /// those overloads can no longer decrypt text made with the old value.
        /// </summary>
        private const string defaultSalt = "╞╣oφñá¬î9~`K╝⌡Σπ";

        public static string EncryptN4(string decryptedText, string encryptionPassword)
        {
            return EncryptN4(decryptedText, encryptionPassword, defaultSalt);
        }

        public static string EncryptN4(string decryptedText, string encryptionPassword, string salt)
        {
            string EncryptedString = "";

            // This check is outside the try, so null text throws NullReferenceException to the
            // caller, while empty text gives an empty result.
            if (decryptedText.Length == 0)
            {
                return EncryptedString;
            }

            try
            {
                byte[] DecryptedData = System.Text.Encoding.UTF8.GetBytes(decryptedText);
                MemoryStream encryptedStream = new MemoryStream();
                // ASCII encoding turns any non-ASCII character into '?', so salts differing only
                // in such characters derive the same key. A salt under 8 bytes makes
                // Rfc2898DeriveBytes throw, and the catch returns empty.
                byte[] saltBytes = System.Text.Encoding.ASCII.GetBytes(salt);
                // Uses the class default of 1000 HMAC-SHA1 iterations.
                Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(encryptionPassword, saltBytes);
                RijndaelManaged RMCrypto = new RijndaelManaged();
                // Key and IV come from one derived stream: first 32 bytes for the default 256-bit
                // key, then 16 for the default 128-bit block. DecryptN4 must read them in the same
                // order, and equal text, password and salt always give equal output.
                RMCrypto.Key = key.GetBytes(RMCrypto.KeySize / 8);
                RMCrypto.IV = key.GetBytes(RMCrypto.BlockSize / 8);
                ICryptoTransform Encryptor = RMCrypto.CreateEncryptor();
                CryptoStream encryptStream = new CryptoStream(encryptedStream, Encryptor, CryptoStreamMode.Write);
                encryptStream.Write(DecryptedData, 0, DecryptedData.Length);
                // Writes the padded last block; without it the ciphertext would be short by that
                // block.
                encryptStream.FlushFinalBlock();
                encryptStream.Close();
                DecryptedData = encryptedStream.ToArray();
                EncryptedString = Convert.ToBase64String(DecryptedData);
                encryptedStream.Close();
            }
            catch
            {
            }

            return (EncryptedString);
        }

        public static string DecryptN4(string encryptedText, string decryptPassword)
        {
            return DecryptN4(encryptedText, decryptPassword, defaultSalt);
        }

        public static string DecryptN4(string encryptedText, string decryptPassword, string salt)
        {
            string DecryptedString = "";

            // As in EncryptN4, null text throws here, before the try.
            if (encryptedText.Length == 0)
            {
                return DecryptedString;
            }

            try
            {
                byte[] EncryptedData = Convert.FromBase64String(encryptedText);
                MemoryStream encryptedStream = new MemoryStream(EncryptedData, 0, EncryptedData.Length);
                byte[] saltBytes = Encoding.ASCII.GetBytes(salt);
                Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(decryptPassword, saltBytes);
                RijndaelManaged RMCrypto = new RijndaelManaged();
                RMCrypto.Key = key.GetBytes(RMCrypto.KeySize / 8);
                RMCrypto.IV = key.GetBytes(RMCrypto.BlockSize / 8);
                ICryptoTransform Decryptor = RMCrypto.CreateDecryptor();
                CryptoStream decryptStream = new CryptoStream(encryptedStream, Decryptor, CryptoStreamMode.Read);
                var sr = new StreamReader(decryptStream);
                // Malformed Base64 or a padding failure during this read lands in the catch, which
                // returns an empty string.
                DecryptedString = sr.ReadToEnd();
                decryptStream.Close();
                encryptedStream.Close();
            }
            catch
            {
            }

            return (DecryptedString);
        }

        public static string Decrypt(string cryptedText, string password)
        {
            return Decrypt(cryptedText, password, defaultSalt);
        }

        public static string Decrypt(string cryptedText, string password, string salt)
        {
            // Whitespace-only input returns empty, mirroring Encrypt, which never produces
            // ciphertext for such text.
            if (string.IsNullOrWhiteSpace(cryptedText))
            {
                return "";
            }
            try
            {
                var keySalt = salt;
                int bValue,
                    keySize = 256,
                    passLength = 16;

                // Forces the password to exactly 16 characters: "abc" becomes "abc" plus 13 '#'.
                // UTF-16 turns that into 32 bytes, the 256-bit key, and only the first 16
                // characters of a longer password matter.
                if (password.Length > passLength)
                {
                    password = password.Substring(0, passLength);
                }
                if (password.Length < passLength)
                {
                    password = password.PadRight(passLength, '#');
                }
                var bPassword = Encoding.Unicode.GetBytes(password);

                // The salt follows the same 16-character rule and becomes the 32-byte IV, matching
                // the 256-bit BlockSize.
                if (keySalt.Length > passLength)
                {
                    keySalt = keySalt.Substring(0, passLength);
                }
                if (keySalt.Length < passLength)
                {
                    keySalt = keySalt.PadRight(passLength, '#');
                }
                var bKeySalt = Encoding.Unicode.GetBytes(keySalt);

                // A 256-bit block is Rijndael rather than AES, whose block is fixed at 128 bits.
                using (var dRijndeal = new RijndaelManaged {BlockSize = keySize, KeySize = keySize})
                using (var msTo = new MemoryStream())
                {
                    // Reads two hex digits per byte, reversing Encrypt's X2 output; with an odd
                    // length the last Substring throws and the method returns empty.
                    for (var i = 0; i < cryptedText.Length; i += 2)
                    {
                        msTo.WriteByte(byte.Parse(cryptedText.Substring(i, 2), NumberStyles.AllowHexSpecifier));
                    }
                    msTo.Position = 0;
                    using (var msForm = new MemoryStream())
                    using (var csForm = new CryptoStream(msTo, dRijndeal.CreateDecryptor(bPassword, bKeySalt), CryptoStreamMode.Read))
                    {
                        while ((bValue = csForm.ReadByte()) != -1)
                        {
                            msForm.WriteByte((byte) bValue);
                        }
                        csForm.Close();
                        msForm.Close();
                        msTo.Close();
                        // MemoryStream.ToArray still works after Close, so the Close calls above
                        // do not lose the decrypted bytes.
                        var bData = msForm.ToArray();
                        return Encoding.Unicode.GetString(bData, 0, bData.Length);
                    }
                }
            }
            catch
            {
                return "";
            }
        }

        public static string Encrypt(string text, string password)
        {
            return Encrypt(text, password, defaultSalt);
        }

        public static string Encrypt(string text, string password, string salt)
        {
            // Whitespace-only text returns empty rather than ciphertext.
            if (string.IsNullOrWhiteSpace(text))
            {
                return "";
            };

            try
            {
                var keySalt = salt;
                int bValue,
                    keySize = 256,
                    passLength = 16;

                if (password.Length > passLength)
                {
                    password = password.Substring(0, passLength);
                }
                if (password.Length < passLength)
                {
                    password = password.PadRight(passLength, '#');
                }
                var bPassword = Encoding.Unicode.GetBytes(password);

                if (keySalt.Length > passLength)
                {
                    keySalt = keySalt.Substring(0, passLength);
                }
                if (keySalt.Length < passLength)
                {
                    keySalt = keySalt.PadRight(passLength, '#');
                }
                var bKeySalt = Encoding.Unicode.GetBytes(keySalt);

                var sbBytes = new StringBuilder();
                using (var dRijndeal = new RijndaelManaged {BlockSize = keySize, KeySize = keySize})
                using (var msTo = new MemoryStream(Encoding.Unicode.GetBytes(text)))
                using (var msForm = new MemoryStream())
                using (var csForm = new CryptoStream(msForm, dRijndeal.CreateEncryptor(bPassword, bKeySalt), CryptoStreamMode.Write))
                {
                    while ((bValue = msTo.ReadByte()) != -1)
                    {
                        csForm.WriteByte((byte) bValue);
                    }
                    // Closing the CryptoStream writes the padded final block into msForm; reading
                    // msForm earlier would miss it.
                    csForm.Close();
                    msForm.Close();
                    msTo.Close();
                    foreach (var b in msForm.ToArray())
                    {
                        // Each byte becomes two uppercase hex digits (10 becomes 0A), so each
                        // 32-byte block yields 64 characters.
                        sbBytes.Append(b.ToString("X2"));
                    }
                    return sbBytes.ToString();
                }
            }
            catch
            {
                return (string.Empty);
            }
        }

        public static string DecryptVB(string text, string password)
        {
            var result = "";
            try
            {
                var crypt = new CCryptoAPI
                {
                    Password = password
                };
                var retryCount = 100;
                // Retries while the result is empty, up to 100 times, each time starting again
                // from the original text; a result still empty after that is returned as is.
                while (string.IsNullOrEmpty(result) && retryCount > 0)
                {
                    result = crypt.UIToStr(text, false);
                    result = crypt.CryptDecryptString(result, CCryptoAPI.eTypeOfCrypt.etcSHA_Y);
                    retryCount--;
                }
                crypt = null;
            }
            catch
            {
                result = "";
            }
            return result;
        }

        /// <summary>
        /// retryCount is decremented before each attempt, and a failure recurses while it is 0 or
        /// more. The default 100 therefore allows 101 attempts, and 1 allows two. Only exceptions
        /// trigger a retry; an empty result is returned as is.
        /// </summary>
        public static string EncryptVB(string text, string password, int retryCount = 100)
        {
            var result = "";
            retryCount--;
            try
            {
                var crypt = new CCryptoAPI {Password = password};
                result = crypt.CryptEncryptString(text, CCryptoAPI.eTypeOfCrypt.etcSHA_Y);
                result = crypt.StrToUI(result, false);
                crypt = null;
            }
            catch
            {
                if (retryCount >= 0)
                {
                    return EncryptVB(text, password, retryCount);
                }
                return "";
            }
            return result;
        }

        /// <summary>
        /// Hashes the UTF-16 bytes of the input with SHA-1 into a 20-byte array; null input throws
        /// from GetBytes.
        /// </summary>
        public static byte[] TextHash(string input)
        {
            byte[] data = Encoding.Unicode.GetBytes(input);
            HashAlgorithm hasher = new SHA1Managed();

            byte[] result = hasher.ComputeHash(data);

            return result;
        }
    }
}
