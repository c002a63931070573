/*
 * Declares the advapi32 CryptoAPI entry points as P/Invoke signatures, with no logic of its own.
 * Each returns false on failure, and because SetLastError is set, the reason can be read through
 * Marshal.GetLastWin32Error right after the call. Provider, key and hash handles come back as
 * IntPtr, and they must be released with CryptReleaseContext, CryptDestroyKey and
 * CryptDestroyHash.
 */
using System;
using System.Runtime.InteropServices;

namespace brimeLio.Utilities.CryptoVB
{
    /// <summary>
    /// The Windows CryptoAPI functions (advapi32) that CCryptoAPI calls.
    /// </summary>
    internal static class Crypto
    {
        /// <summary>
        /// CharSet.Auto binds the Unicode CryptAcquireContextW on Unicode Windows.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool CryptAcquireContext(out IntPtr hProv, string pszContainer, string pszProvider, uint dwProvType, uint dwFlags);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptReleaseContext(IntPtr hProv, uint dwFlags);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptGetUserKey(IntPtr hProv, uint dwKeySpec, out IntPtr phUserKey);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptGenKey(IntPtr hProv, uint Algid, uint dwFlags, out IntPtr phKey);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptDestroyKey(IntPtr hKey);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptCreateHash(IntPtr hProv, uint Algid, IntPtr hKey, uint dwFlags, out IntPtr phHash);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptHashData(IntPtr hHash, byte[] pbData, int dwDataLen, uint dwFlags);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptDeriveKey(IntPtr hProv, uint Algid, IntPtr hBaseData, uint dwFlags, out IntPtr phKey);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptDestroyHash(IntPtr hHash);

        /// <summary>
        /// pdwDataLen holds the plaintext length on entry and the ciphertext length on return.
        /// dwBufLen is the capacity of pbData, which must leave room for block padding.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptEncrypt(IntPtr hKey, IntPtr hHash, bool Final, uint dwFlags, byte[] pbData, ref uint pdwDataLen, uint dwBufLen);

        /// <summary>
        /// On return pdwDataLen holds the decrypted length, which can be shorter than the input
        /// once padding is removed.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptDecrypt(IntPtr hKey, IntPtr hHash, bool Final, uint dwFlags, byte[] pbData, ref uint pdwDataLen);
    }
}
