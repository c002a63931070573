/*
 * Looks up the value of a named option in the static Arguments array, which callers must fill
 * before querying.
 */
using brimeLio.Utilities.Extensions;

namespace brimeLio.Utilities.Generics
{
    public class CommandLineArguments
    {
        public static string[] Arguments { get; set; }

        /// <summary>
        /// With "/user:admin" and name "user", the key is "/user:", and TextRight(11-6) returns
        /// "admin". The first match wins, and null means no match or unset Arguments.
        /// </summary>
        public static string ArgumentValue(string argumentName, char delimitator = '/')
        {
            string result = null;
            string key = delimitator + argumentName + ":";
            if (Arguments != null)
                foreach (string item in Arguments)
                {
                    if (item.StartsWith(key))
                    {
                        result = item.TextRight(item.Length - key.Length);
                        break;
                    }
                }
            return result;
        }
    }
}
