using System;
using System.Linq;

namespace brimelio.FiscalPOS.Driver.CR.Datecs.Drivers.LowLevel
{
    /// <summary>
    /// This class is a support class for datecs commands
    /// </summary>
    public static class ConvertEx
    {
        /// <summary>
        /// Converts the hexadecimal string in integer
        /// </summary>
        /// <param name="text">String to be converted</param>
        /// <returns> the integer corresponding to the string</returns>
        public static int ToInt(this string text)
        {
            // Parses hex digits with no 0x prefix or sign. For example, "1F" gives 31. Invalid or
            // empty text throws FormatException.
            return Int32.Parse(text, System.Globalization.NumberStyles.AllowHexSpecifier);
        }

        /// <summary>
        /// Converts an integer to hexa represented string
        /// </summary>
        /// <param name="value">integer value to be converted</param>
        /// <returns> hexa representation of the integer value (ascii characters)</returns>
        public static string ToHex(this int value)
        {
            // Uppercase hex with no padding, so 255 gives "FF".
            return value.ToString("X");
        }

        /// <summary>
        /// Converts a string into a bytes vector
        /// </summary>
        /// <param name="text">string to be converted</param>
        /// <returns> the bytes vector of the string </returns>
        public static byte[] ToBytes(this string text)
        {
            // Uses the system ANSI code page, so the bytes depend on the machine's regional
            // settings.
            return System.Text.Encoding.Default.GetBytes(text);
        }

        /// <summary>
        /// Converts a string into a bytes vector, adding the increment to each value
        /// </summary>
        /// <param name="text">string to be converted</param>
        /// <param name="byteIncrement">the increment added to the value</param>
        /// <returns> the bytes vector of the string, bigger with the increment value </returns>
        public static byte[] ToBytes(this string text, int byteIncrement)
        {
            // Each character must be a single hex digit. The increment is also read as hex from
            // its decimal text, so 20 counts as 0x20, which is 32.
            return text.Select(c => (byte)(ToInt(c.ToString()) + ToInt(byteIncrement.ToString()))).ToArray();
        }

        public static string ToText(this byte[] data)
        {
            return System.Text.Encoding.Default.GetString(data);
        }

        public static string Base64ToText(this string text)
        {
            return Convert.FromBase64String(text).ToText();
        }

        /// <summary>
        /// Converts a bytes vector into an integer, subtracting the decrement from each value
        /// </summary>
        /// <param name="data">bytes vector to be converted</param>
        /// <param name="byteDecrement">the decrement to be subtracted from the original value.</param>
        /// <returns> the integer corresponding to the bytes vector, decreased with the decrement value </returns>
        public static int ToInt(this byte[] data, int byteDecrement)
        {
            // Each byte minus the decrement, also read as hex, becomes hex digits that are joined
            // and parsed. For example, bytes {0x31,0x32} with decrement 30 (0x30) give "1" + "2" =
            // "12", which is 18. A negative difference or more than 8 digits makes the parse fail.
            return string.Concat(data.Select(c => (c - ToInt(byteDecrement.ToString())).ToHex()).ToArray()).ToInt();
        }
    }
}
