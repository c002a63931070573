namespace brimeLio.Utilities.Extensions
{
    public delegate bool TryParse<T>(string text, out T value);

    public static class ParseExtension
    {
        /// <summary>
        /// Whether the text parses as T with the given TryParse; with trim set, surrounding
        /// blanks are ignored. For example "12".Is&lt;int&gt;(int.TryParse, true) is true.
        /// </summary>
        public static bool Is<T>(this string text, TryParse<T> tryParse, bool trim)
        {
            if (text == null)
                return false;
            T value;
            return tryParse(trim ? text.Trim() : text, out value);
        }
    }
}
