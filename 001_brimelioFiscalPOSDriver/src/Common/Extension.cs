/*
 * Extension helpers: XML path and attribute lookup as used by Config, fixed-width text splitting,
 * and number formatting that yields plain digits with a dot decimal separator under any culture.
 * GetAttributeValue builds on GetElement and turns its failures into either a ManagedException or
 * a default value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace brimelio.FiscalPOS.Driver.Common
{
    public static class Extension
    {
        //
        public static System.Xml.Linq.XElement GetElement(this System.Xml.Linq.XElement document, params string[] nodes)
        {
            string tempPath = "./";
            System.Xml.Linq.XElement tempElement = document;
            // Empty names are skipped, so a call with only "" returns the element itself. The
            // first missing child throws ManagedException naming the path walked so far.
            foreach (var node in nodes.Where(P => P.Length > 0))
            {
                try
                {
                    tempElement = tempElement.Element(node);
                }
                catch
                {
                }
                tempPath += node;
                if (tempElement == null)
                {
                    throw new brimeLio.Utilities.Exceptions.ManagedException(string.Format("invalid path '{0}'", tempPath));
                }
            }
            return tempElement;
        }
        public static T GetAttributeValue<T>(this System.Xml.Linq.XElement document, string attributeName, bool abortOnNullEmpty, params string[] nodes)
        {
            T result = default(T);
            System.Xml.Linq.XAttribute attribute = null;
            try
            {
                // Any failure of GetElement, such as a missing node, is swallowed and treated like
                // a missing attribute.
                attribute = document.GetElement(nodes).Attribute(attributeName);
            }
            catch
            {
            }
            if (attribute == null)
            {
                // Required values throw with a path such as ./CR/Connection@Port; optional ones
                // return default(T), for example 0 for int or null for string.
                if (abortOnNullEmpty)
                {
                    throw new brimeLio.Utilities.Exceptions.ManagedException(string.Format("invalid attribute '{0}'", "./" + brimeLio.Utilities.Formaters.Text.JoinString("/", nodes) + "@" + attributeName));
                }
                else
                {
                    return result;
                }
            }
            if (string.IsNullOrEmpty(attribute.Value))
            {
                if (abortOnNullEmpty)
                {
                    throw new brimeLio.Utilities.Exceptions.ManagedException(string.Format("null attribute '{0}'", "./" + brimeLio.Utilities.Formaters.Text.JoinString("/", nodes) + "@" + attributeName));
                }
                else
                {
                    return result;
                }
            }
            // Conversion errors from Tools.Convert are not caught here and reach the caller.
            result = brimeLio.Utilities.Tools.Convert<T>(attribute.Value);
            return result;
        }
        //
        public static string[] TextWrap(this string text, ushort lineLength)
        {
            var result = new List<string>();
            // Cuts the text into pieces of lineLength characters: "abcdefg" with 3 gives "abc",
            // "def", "g", and null or empty text gives an empty array.
            while (!string.IsNullOrEmpty(text))
            {
                string lineText;
                if (text.Length > lineLength)
                {
                    lineText = text.Substring(0, lineLength);
                    text = text.Substring(lineLength);
                }
                else
                {
                    lineText = text;
                    text = "";
                }
                result.Add(lineText);
            }
            return result.ToArray();
        }
        //
        public static string ToText(this decimal value, ushort decimals)
        {
            // Rounds half away from zero and formats with group separators, then keeps only the
            // digits and puts a dot before the last decimals of them. For example, 1234.565 with 2
            // becomes "1,234.57" or "1.234,57" depending on culture, then "123457", then
            // "1234.57".
            return OnlyDigitsAndDotAsDecimalDelimitator(Math.Round(value, decimals, MidpointRounding.AwayFromZero).ToString($"n{decimals}"), decimals);
        }
        public static string ToText(this double value, ushort decimals)
        {
            var roundResult = Math.Round(value, decimals, MidpointRounding.AwayFromZero);
            return OnlyDigitsAndDotAsDecimalDelimitator(roundResult.ToString($"n{decimals}"), decimals);
        }
        private static string OnlyDigitsAndDotAsDecimalDelimitator(string text, ushort decimals)
        {
            string result = "";
            foreach (char chr in text)
            {
                if (char.IsDigit(chr))
                {
                    result = result + chr.ToString();
                }
            }
            if (decimals > 0)
            {
                // The minus sign is not a digit and is dropped, so -5 with 2 decimals gives
                // "5.00"; with 0 decimals no dot is inserted.
                result = result.Insert(result.Length - decimals, ".");
            }
            return result;
        }
    }
}
