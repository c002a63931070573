using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace brimeLio.Utilities
{
    public static class Tools
    {
        /// <summary>
        /// Converts a text read from a file or a device: the text is trimmed; empty text gives
        /// default(T); enums by name or by number; numbers in the invariant culture; bool from
        /// "0"/"1" or "true"/"false". Text that does not fit T throws.
        /// </summary>
        public static T Convert<T>(string value)
        {
            var text = value == null ? null : value.Trim();
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type == typeof(string))
                return (T)(object)text;
            if (string.IsNullOrEmpty(text))
                return default(T);
            if (type.IsEnum)
                return (T)Enum.Parse(type, text, true);
            if (type == typeof(bool))
            {
                int number;
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                    return (T)(object)(number != 0);
                return (T)(object)bool.Parse(text);
            }
            return (T)System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The first length characters, or the whole text when it is shorter.
        /// </summary>
        public static string TextLeft(string text, int length)
        {
            if (text == null || text.Length <= length)
                return text;
            return text.Substring(0, Math.Max(length, 0));
        }

        /// <summary>
        /// The last length characters, or the whole text when it is shorter.
        /// </summary>
        public static string TextRight(string text, int length)
        {
            if (text == null || text.Length <= length)
                return text;
            return text.Substring(text.Length - Math.Max(length, 0));
        }

        public static string TextDuplicate(char character, int count)
        {
            return new string(character, Math.Max(count, 0));
        }

        /// <summary>
        /// The system ANSI code page, as the fiscal printer driver converts its texts.
        /// </summary>
        public static string ConvertByteArrayToText(byte[] data)
        {
            return Encoding.Default.GetString(data);
        }

        public static byte[] ConvertTextToByteArray(string text)
        {
            return Encoding.Default.GetBytes(text);
        }

        /// <summary>
        /// Starts each action on the thread pool; with wait set, returns when all have ended.
        /// </summary>
        public static void AsyncRunActions(bool wait, params Action[] actions)
        {
            var tasks = actions.Select(P => System.Threading.Tasks.Task.Run(P)).ToArray();
            if (wait)
                System.Threading.Tasks.Task.WaitAll(tasks);
        }

        /// <summary>
        /// One key for several values, equal for equal values.
        /// </summary>
        public static int GetHash(params object[] values)
        {
            return string.Join("\u0001", values.Select(P => P == null ? "" : P.ToString())).GetHashCode();
        }

        /// <summary>
        /// Sets to null the delegate fields that the control's own classes (not the framework's)
        /// hold; returns how many were set.
        /// </summary>
        public static int CleanDelegates(Control control)
        {
            int total = 0;
            foreach (var field in OwnMembers(control, (type, flags) => type.GetFields(flags)))
            {
                if (typeof(System.Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly && field.GetValue(control) != null)
                {
                    field.SetValue(control, null);
                    total++;
                }
            }
            return total;
        }

        /// <summary>
        /// Sets to null the reference-type properties with a public setter that the control's own
        /// classes declare; returns how many were not null.
        /// </summary>
        public static int ResetProperties(Control control)
        {
            int total = 0;
            foreach (var property in OwnMembers(control, (type, flags) => type.GetProperties(flags)))
            {
                if (property.PropertyType.IsValueType || !property.CanRead || property.GetSetMethod() == null || property.GetIndexParameters().Length > 0)
                    continue;
                try
                {
                    if (property.GetValue(control, null) == null)
                        continue;
                    property.SetValue(control, null, null);
                    total++;
                }
                catch
                {
                }
            }
            return total;
        }

        private static System.Collections.Generic.IEnumerable<M> OwnMembers<M>(Control control, Func<Type, BindingFlags, M[]> members)
        {
            var frameworkAssembly = typeof(Control).Assembly;
            for (var type = control.GetType(); type != null && type.Assembly != frameworkAssembly && type.Assembly != typeof(object).Assembly; type = type.BaseType)
                foreach (var member in members(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return member;
        }
    }
}
