/*
 * Small string helpers: joining the non-blank values with a delimiter, laying out two name parts,
 * and reducing scanned text to its digits.
 */
using System.Collections.Generic;
using System.Linq;

namespace brimeLio.Utilities.Formaters
{
    public class Text
    {
        public static string JoinStringWithComma(params string[] values)
        {
            return JoinString(", ", values);
        }

        /// <summary>
        /// Null, empty and whitespace-only values are skipped, so "a", "", null, "b" joined with ",
        /// " gives "a, b". A null array throws in the foreach.
        /// </summary>
        public static string JoinString(string delimitator, params string[] values)
        {
            List<string> list = new List<string>();

            foreach (string value in values)
            {
                if (!string.IsNullOrWhiteSpace(value))
                    list.Add(value);
            }

            return string.Join(delimitator, list.ToArray());
        }


        public static string FirstNameLastNameFormat(string firstName, string lastName)
        {
            // The result keeps a trailing space after the second name.
            return string.Format("{0}, {1} ", firstName, lastName);
        }

        public static string ScannedTextReady(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return "";

            string result = "";

            foreach (var tx in text)
            {
                if (char.IsDigit(tx))
                    result += tx;
            }

            // Only digits are kept, and a result of 7 or 12 digits gets one leading zero. For
            // example, "12-345-67" gives "01234567".
            if (result.Length == 7 || result.Length == 12)
                result = "0" + result;

            return result;
        }
    }
}
