/*
 * Static, independent helpers that check a string by character pattern or by invariant-culture
 * number parsing, and that turn a name into a usable file name.
 */
using System.IO;

namespace brimeLio.Utilities {
    public class RegularExpression {
        /// <summary>
        /// Only digits, parentheses, slash, plus, space and hyphen are allowed, and the empty
        /// string passes because the group may repeat zero times.
        /// </summary>
        public static bool IsPhoneNumber(string text) {
            return System.Text.RegularExpressions.Regex.IsMatch(text, @"^([0-9\(\)\/\+ \-]*)$");
        }

        /// <summary>
        /// The first pattern rejects any non-digit and the second needs a non-zero digit, so "007"
        /// passes while "000" and "" fail.
        /// </summary>
        public static bool IsNaturalNumber(string text) {
            System.Text.RegularExpressions.Regex negativeNumber = new System.Text.RegularExpressions.Regex(@"[^0-9]");
            System.Text.RegularExpressions.Regex validNumber = new System.Text.RegularExpressions.Regex(@"0*[1-9][0-9]*");
            return !negativeNumber.IsMatch(text) && validNumber.IsMatch(text);
        }
        
        public static bool IsNumber(string text) {
            double result;
            if (double.TryParse(text, System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out result)) {
                return true;
            }

            return false; 
        }

        public static bool IsPositiveNumber(string text) {
            // Only digits and dots are allowed, validNumber needs a trailing digit, and
            // invalidNumber rejects a second dot: "12.5" and ".5" pass, "5." and "1.2.3" fail.
            System.Text.RegularExpressions.Regex negativeNumber = new System.Text.RegularExpressions.Regex(@"[^0-9.]");
            System.Text.RegularExpressions.Regex validNumber = new System.Text.RegularExpressions.Regex(@"^[.][0-9]+$|[0-9]*[.]*[0-9]+$");
            System.Text.RegularExpressions.Regex invalidNumber = new System.Text.RegularExpressions.Regex(@"[0-9]*[.][0-9]*[.][0-9]*");
            return !negativeNumber.IsMatch(text) && validNumber.IsMatch(text) && !invalidNumber.IsMatch(text);
        }

        public static string MakeValidFileName(string name) {
            string invalidChars = System.Text.RegularExpressions.Regex.Escape(new string(Path.GetInvalidFileNameChars()));
            // Each run of invalid characters, or such a run ending in trailing dots, becomes one
            // underscore: "a<>b" gives "a_b" and "name..." gives "name_".
            string invalidRegStr = string.Format(@"([{0}]*\.+$)|([{0}]+)", invalidChars);

            return System.Text.RegularExpressions.Regex.Replace(name, invalidRegStr, "_");
        }
    }
}
