/*
 * Formatter that strips a value down to its digits and rejoins them with hyphens, usable as the
 * provider passed to string.Format.
 */
using System;

namespace brimeLio.Utilities.Formaters
{
    public class PhoneNumberFormater : IFormatProvider, ICustomFormatter
    {

        #region IFormatProvider Members

        /// <summary>
        /// Returns itself for any requested type, so one instance acts as both provider and
        /// formatter.
        /// </summary>
        public object GetFormat(Type type)
        {
            return this;
        }

        #endregion

        #region ICustomFormatter Members

        /// <summary>
        /// The format string is ignored; null prints as empty.
        /// </summary>
        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            if (arg == null)
                return "";

            return FormatedPhoneNumber(UnformatedPhoneNumber(arg.ToString()));
        }

        #endregion

        /// <summary>
        /// Keeps characters for which Char.IsNumber is true, then passes the result through
        /// Tools.TextLeft with 50.
        /// </summary>
        public static string UnformatedPhoneNumber(string formatedPhoneNumber)
        {
            if (string.IsNullOrEmpty(formatedPhoneNumber)) return formatedPhoneNumber;
            string result = "";
            foreach (Char caracter in formatedPhoneNumber)
            {
                if (Char.IsNumber(caracter))
                    result += caracter;
            }
            return Tools.TextLeft(result, 50);
        }
        /// <summary>
        /// Hyphens go before indices 4 and 7: "(809) 555-1234" becomes digits "8095551234", which
        /// gives "8095-551-234".
        /// </summary>
        public static string FormatedPhoneNumber(string phoneNumber)
        {
            if (string.IsNullOrEmpty(phoneNumber)) return phoneNumber;
            string tmpCadena = UnformatedPhoneNumber(phoneNumber);
            string cadena = "";
            for (int i = 0; i < tmpCadena.Length; i++)
            {
                if (i == 4 || i == 7)
                    cadena += '-';
                cadena += tmpCadena[i];
            }
            return cadena;
        }

    }
}
