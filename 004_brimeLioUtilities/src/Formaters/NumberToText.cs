/*
 * Formats numbers as text with space-grouped thousands and a chosen count of decimals, acting as
 * its own IFormatProvider and ICustomFormatter. FormatedText checks the value's text with
 * RegularExpression.IsNumber. When it matches, FormatedText calls string.Format with a new
 * instance; GetFormat returns that instance, so its Format builds the pattern and renders the
 * value.
 */
using System;
using System.Globalization;

namespace brimeLio.Utilities.Formaters
{
    public class NumberToText : IFormatProvider, ICustomFormatter
    {
        /// <summary>
        /// When set, only an argument whose ToString is exactly "0" becomes an empty string; 0.5 or
        /// "0.00" text is formatted normally.
        /// </summary>
        public bool SuppressZero { get; set; }
        //http://msdn.microsoft.com/en-us/library/0c899ak8(v=vs.80).aspx

        private readonly ushort decimals;
        /// <summary>
        /// When true, the last decimal position is also optional, so 1.5 with 2 decimals gives
        /// "1.5". When false that position is fixed at 0, so it gives "1.50".
        /// </summary>
        private readonly bool leadingZero;

        public NumberToText(ushort decimals, bool leadingZero)
        {
            this.decimals = decimals;
            this.leadingZero = leadingZero;
        }

        public static string SystemDecimalSeparator()
        {
            return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        }

        public object GetFormat(Type formatType)
        {
            if (formatType == typeof(ICustomFormatter))
                return this;

            return null;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            //Suppress(zero)
            if (SuppressZero && arg != null && (arg.ToString() == "0"))
                return String.Empty;

            string tx;

            // Spaces in the pattern are literal group separators, and unused leading # positions
            // leave blanks. With 0 decimals, 1234 gives "1 234" after the trim. The "." of the
            // pattern prints the decimal separator of the current culture.
            if (decimals > 0)
                tx = @"{0:### ### ### ### ##0." + new String('#', decimals - 1) + (leadingZero ? "#" : "0");
            else
                tx = @"{0:### ### ### ### ##0";
            tx += "}";

            tx = string.Format(tx, arg);
            tx = tx.Trim();

            // For a negative value the minus sign comes before the blanks left by unused #
            // positions, so those blanks are removed to give "-1 234".
            if (tx.StartsWith("-"))
                tx = "-" + tx.Substring(1).Trim();

            return tx;
        }

        public static string FormatedText<T>(T number) where T : struct
        {
            // Defaults to two decimals, with the last one always shown.
            return FormatedText(number, 2, false);
        }

        public static string FormatedText<T>(T number, ushort decimals, bool leadingZero) where T : struct
        {
            string retorno;

            // Text that RegularExpression.IsNumber rejects is returned as the value's own
            // ToString, trimmed.
            if (!RegularExpression.IsNumber(number.ToString()))
                retorno = number.ToString();
            else
                retorno = string.Format(new NumberToText(decimals, leadingZero), "{0}", number);

            return retorno.Trim();
        }
    }
}
