/*
 * Static extension and helper methods for shutting down timers and WCF objects without throwing,
 * lenient parsing of text into XML, Guids and numbers, fixed-width padding, reflection-based
 * mapping of DataTable rows to objects, shallow and serialization-based cloning, day, week and
 * month boundaries, classifying SqlException errors, and dictionary get-or-add. No state is shared
 * between calls; each method works only on its arguments. A few methods build on others: PadCenter
 * ends in PadLeft, and the week and month helpers use FirstDayOfMonth, AddStartTime and
 * AddEndTime. Most parsing helpers swallow failures and return false, null, zero or the default
 * value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.ServiceModel;
using System.Xml.Linq;
using System.Reflection;
using System.Data.SqlClient;

namespace brimeLio.Utilities.Extensions
{
    public static class SystemExtension
    {
        /// <summary>
        /// Disposes the timer, then blocks for up to millisecondsTimeout while its queued or
        /// running callbacks finish; a null timer does nothing.
        /// </summary>
        public static void WaitAndDispose(this Timer timer, int millisecondsTimeout)
        {
            if (timer == null)
            { 
                return; 
            }

            WaitHandle wh = new AutoResetEvent(false);
            // Dispose(WaitHandle) returns false when the timer was already disposed; wh is then
            // never signalled, so it is released at once instead of being waited on.
            if (timer.Dispose(wh))
            {
                // If the timeout passes first, WaitAll returns false and the method goes on
                // without error, so a callback may still be running; the timer signals wh then,
                // so it is disposed only once signalled.
                if (WaitHandle.WaitAll(new WaitHandle[] { wh }, millisecondsTimeout))
                    wh.Dispose();
            }
            else
                wh.Dispose();

            timer = null;
        }

        /// <summary>
        /// Close can throw, for example when the object is faulted; Abort then tears it down, and
        /// any exception from Abort is swallowed too, so no exception leaves this method.
        /// </summary>
        public static void CloseWCFProxy(this ICommunicationObject proxy)
        {
            if (proxy == null)
            { 
                return; 
            }

            try
            {
                proxy.Close();
            }
            catch
            {
                try
                {
                    proxy.Abort();
                }
                catch { }
            }
        }

        /// <summary>
        /// Same close-then-abort sequence as CloseWCFProxy, for an IClientChannel.
        /// </summary>
        public static void CloseWCFChannel(this IClientChannel channel)
        {
            if (channel == null)
            {
                return;
            }

            try
            {
                channel.Close();
            }
            catch
            {
                try
                {
                    channel.Abort();
                }
                catch { }
            }
        }

        /// <summary>
        /// True only when the text parses as one well-formed root element; "&lt;a/&gt;&lt;b/&gt;"
        /// or plain text fail, and null or whitespace is rejected before parsing.
        /// </summary>
        public static bool IsXml(this String text)
        {
            if (String.IsNullOrWhiteSpace(text)) { return false; }
            try
            {
                XElement.Parse(text);
                return true;
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Same check as IsXml, but it returns the parsed element, or null when the text is blank
        /// or does not parse.
        /// </summary>
        public static XElement AsXml(this String text)
        {
            if (String.IsNullOrWhiteSpace(text)) { return null; }
            XElement xElement = null;
            try
            {
                xElement = XElement.Parse(text);
            }
            catch { }
            return xElement;
        }

        /// <summary>
        /// Loads from the URI's string form, so the resource is actually read and then discarded;
        /// any load or parse failure gives false.
        /// </summary>
        public static bool IsXml(this Uri uri)
        {
            if (uri == null) { return false; }
            try
            {
                XElement.Load(uri.ToString());
                return true;
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Like AsXml without the blank-text guard: null or empty text makes Parse throw, which is
        /// caught, so the result is still null.
        /// </summary>
        public static XElement ToXml(this String text)
        {
            XElement xElement = null;
            try
            {
                xElement = XElement.Parse(text);
            }
            catch { }
            return xElement;
        }

        /// <summary>
        /// A null value counts as default. A value type is boxed and compared with default(T), so
        /// 0, false and zero-valued structs give true; a non-null reference object is compared with
        /// null through its Equals, which normally gives false.
        /// </summary>
        public static bool IsDefault<T>(this T valueType)
        {
            if (valueType != null)
            {
                return valueType.Equals(default(T));
            }
            return true;
        }

        /// <summary>
        /// On failure TryParse leaves the default Guid in the out value, so text that is not a Guid
        /// yields that value instead of throwing.
        /// </summary>
        public static Guid ToGuid(this String text)
        {
            Guid guid = new Guid();
            Guid.TryParse(text, out guid);
            return guid;
        }

        /// <summary>
        /// Places the four bytes of value, in the machine's byte order, at the start of a 16-byte
        /// array and leaves the rest zero; on a little-endian machine 1 becomes
        /// 00000001-0000-0000-0000-000000000000, and distinct integers give distinct Guids.
        /// </summary>
        public static Guid ToGuid(this Int32 value)
        {
            var bytes = new Byte[16];
            BitConverter.GetBytes(value).CopyTo(bytes, 0);
            return new Guid(bytes);
        }

        /// <summary>
        /// Keeps, in order, only the characters that Char.IsDigit accepts, which includes decimal
        /// digits from other scripts; "(02) 1234-5678" gives "0212345678", and null or empty gives
        /// an empty string.
        /// </summary>
        public static String ToNumeric(this String text)
        {
            String sNumeric = "";
            if (String.IsNullOrEmpty(text)) { return sNumeric; }
            foreach (var value in text)
            {
                if (Char.IsDigit(value))
                {
                    sNumeric += value;
                }
            }
            return sNumeric;
        }

        public static Int32 IntegerValue(this String text)
        {
            Int32 value;
            // Text that is not a whole number (empty too) gives 0.
            Int32.TryParse(text, out value);
            return value;
        }

        public static Boolean IsUBigInteger(this String text)
        {
            UInt64 value;
            // Digits only: no sign, no spaces, no separators.
            return UInt64.TryParse(text, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// Same parsing rules as IsUBigInteger; failure, including values past UInt64.MaxValue such
        /// as 18446744073709551616, gives 0.
        /// </summary>
        public static UInt64 UBigIntegerValue(this String text)
        {
            UInt64 value;
            UInt64.TryParse(text, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out value);
            return value;
        }

        /// <summary>
        /// Takes the instance by ref so a setter can replace it, which matters when TSource is a
        /// struct.
        /// </summary>
        public delegate void PropertySetterDelegate<T>(object propertyValue, ref T classInstance);
        /// <summary>
        /// 轉換 DataTable 成 List<T>
        /// </summary>
        /// <typeparam name="TSource">欲新增物件的型別</typeparam>
        /// <param name="dataTable">資料表</param>
        /// <param name="setters">(選填)欲指定型別的特定欄位操作委派</param>
        public static List<TSource> ToList<TSource>(this DataTable dataTable, Dictionary<String, PropertySetterDelegate<TSource>> setters = null)
            where TSource : new()
        {
            // Maps each row to a new TSource by matching column names to property names.
            List<TSource> lstItem = new List<TSource>();

            // Public and non-public instance properties are both candidates; names are wrapped in
            // anonymous objects so Intersect matches them by value, which is case-sensitive.
            var tsourceHeaders = typeof(TSource).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Select(aProp => new { Name = aProp.Name }).ToList();
            var dataTableHeaders = dataTable.Columns.Cast<DataColumn>().Select(aHeader => new { Name = aHeader.ColumnName }).ToList();

            // Columns with no matching property, and properties with no matching column, are
            // ignored.
            var commonHeaders = tsourceHeaders.Intersect(dataTableHeaders).ToList();   //Property共同的Column
            foreach (DataRow dr in dataTable.AsEnumerable().ToList())                  //迴圈DataRow
            {
                // Held as object so that SetValue on a struct TSource changes the boxed instance
                // that is later unboxed and added; setting a copy would lose the change.
                object item = new TSource();
                foreach (var aHeader in commonHeaders)                                 //迴圈Column Name
                {
                    PropertyInfo propInfo = item.GetType().GetProperty(aHeader.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    Type propertyType = Nullable.GetUnderlyingType(propInfo.PropertyType) ?? propInfo.PropertyType;  //可為空值型別的Properties

                    // DBNull writes null through reflection without consulting any custom setter.
                    if (dr[aHeader.Name] == DBNull.Value)
                    {
                        propInfo.SetValue(item, null, null);
                    }
                    else
                    {
                        // A custom setter for this column takes precedence over the built-in
                        // conversion; its result is boxed back into item, so later columns write
                        // to the updated instance.
                        if ((setters != null) && (setters.ContainsKey(aHeader.Name)))
                        {
                            var typedItem = (TSource)item;
                            setters[aHeader.Name](dr[aHeader.Name], ref typedItem);      //輸出時需對此欄位作特別處理
                            item = typedItem;
                        }
                        else
                        {
                            // Guid is parsed from the value's text because Convert.ChangeType only
                            // converts IConvertible types, and Guid is not one.
                            if (propertyType == typeof(Guid))
                            {
                                propInfo.SetValue(item, Guid.Parse(dr[aHeader.Name].ToString()), null);
                            }
                            else
                            {
                                // Nullable properties convert to their underlying type, so a
                                // decimal column feeding an int? property becomes an int; a value
                                // that cannot be converted throws and stops the whole conversion.
                                propInfo.SetValue(item, Convert.ChangeType(dr[aHeader.Name], propertyType), null);
                            }
                        }
                    }
                }
                lstItem.Add((TSource)item);
            }

            return lstItem;
        }

        //---------------------------------------------------------------------------
        //String 應用
        //---------------------------------------------------------------------------
        public static String ZeroAheadInt(this Int32 number, Int32 digits)
        {
            // digits is raised to the length of the number's text, so the result is never shorter
            // than the number itself.
            String sNumber = number.ToString();
            if (sNumber.Length > digits)
            {
                digits = sNumber.Length;
            }

            return Tools.TextRight(Tools.TextDuplicate('0', digits) + number.ToString(), digits);
        }

        /// <summary>
        /// Centres text in totalWidth, putting any odd leftover space on the right; blank text
        /// yields totalWidth spaces, and longer text is cut to its leftmost totalWidth characters.
        /// </summary>
        public static String PadCenter(this String text, Int32 totalWidth)
        {
            if (String.IsNullOrWhiteSpace(text))
            {
                text = "";
            }

            if (text.Length > totalWidth)
            {
                return text.TextLeft(totalWidth);
            }

            // The inner format right-aligns text in (totalWidth + length) / 2 columns and the
            // outer format left-aligns that in totalWidth; "ab" in 6 gives "  ab  ", while "abc"
            // in 6 uses width 4 and gives " abc  ".
            var padString = String.Format("{0,-" + totalWidth + "}", String.Format("{0," + ((totalWidth + text.Length) / 2) + "}", text));

            // padString already has exactly totalWidth characters here, so this call leaves it
            // unchanged.
            return PadLeft(padString, totalWidth, true);
        }

        /// <summary>
        /// With withTruncate, text longer than totalWidth keeps its rightmost characters; without
        /// it, the text is returned whole. text.PadLeft(totalWidth) below binds to the String
        /// instance method, since instance methods win over extensions, so the call does not
        /// recurse.
        /// </summary>
        public static String PadLeft(this String text, Int32 totalWidth, Boolean withTruncate)
        {
            if (text.Length > totalWidth)
            {
                if (withTruncate)
                {
                    return text.TextRight(totalWidth);
                }
            }
            return text.PadLeft(totalWidth);
        }

        /// <summary>
        /// Same as the overload above, but pads with paddingChar.
        /// </summary>
        public static String PadLeft(this String text, Int32 totalWidth, Char paddingChar, Boolean withTruncate)
        {
            if (text.Length > totalWidth)
            {
                if (withTruncate)
                {
                    return text.TextRight(totalWidth);
                }
            }
            return text.PadLeft(totalWidth, paddingChar);
        }

        /// <summary>
        /// Mirror of PadLeft: truncation keeps the leftmost characters, and padding goes on the
        /// right.
        /// </summary>
        public static String PadRight(this String text, Int32 totalWidth, Boolean withTruncate)
        {
            if (text.Length > totalWidth)
            {
                if (withTruncate)
                {
                    return text.TextLeft(totalWidth);
                }
            }
            return text.PadRight(totalWidth);
        }

        public static String PadRight(this String text, Int32 totalWidth, Char paddingChar, Boolean withTruncate)
        {
            if (text.Length > totalWidth)
            {
                if (withTruncate)
                {
                    return text.TextLeft(totalWidth);
                }
            }
            return text.PadRight(totalWidth, paddingChar);
        }

        /// <summary>
        /// Wraps Tools.TextLeft and Tools.TextRight as extensions; PadCenter and the Pad overloads
        /// truncate through them.
        /// </summary>
        public static String TextLeft(this String text, Int32 length)
        {
            return Tools.TextLeft(text, length);
        }

        public static String TextRight(this String text, Int32 length)
        {
            return Tools.TextRight(text, length);
        }

        //複製物件
        public static T Clone<T>(this T sourceObject, params String[] noClonableProperties) where T : class, new()
        {
            // A null source gives null; otherwise a new T receives a shallow copy of the
            // properties that pass the filters below.
            if (sourceObject == null)
            {
                return default(T);
            }

            var obj = new T();
            var properties = obj.GetType().GetProperties();
            foreach (var property in properties)
            {
                //跳過不需複製的property
                if ((noClonableProperties.Count() > 0) && (noClonableProperties.Contains(property.Name)))
                {
                    continue;
                }
                //只複製可以寫入的property
                if (!property.CanWrite) { continue; }

                //只有八種primitive type、null type 與 string 可複製, Entity可能還有其他非Primitive type(Entity Type)相關欄位 -> 如CreatedBy.
                if ((property.PropertyType.IsPrimitive == false) && (property.PropertyType.IsValueType == false) && (property.PropertyType != typeof(String)) && (property.PropertyType.IsArray == false))
                {
                    // Other reference-type properties keep whatever new T() gave them. Array
                    // properties pass the filter and are copied by reference, so both objects
                    // share the same array.
                    continue;
                }
                //複製目標Type的property
                obj.GetType().GetProperty(property.Name).SetValue(obj, property.GetValue(sourceObject, null), null);
            }

            return obj;
        }

        /// <summary>
        /// Deep copy made by serializing to memory and reading the result back; every type in the
        /// object graph must be marked serializable, or Serialize throws.
        /// </summary>
        public static T CloneDep<T>(this T obj)
        {
            using (var ms = new System.IO.MemoryStream())
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                bf.Serialize(ms, obj);
                // The stream is rewound after writing; otherwise Deserialize would start reading
                // at its end.
                ms.Position = 0;
                return (T)bf.Deserialize(ms);
            }
        }

        /// <summary>
        /// Combines this GUID with the specified GUID, using XOR.
        /// </summary>
        /// 
        /// <param name="guid1">This GUID.</param>
        /// <param name="guid2">The other GUID.</param>
        /// 
        /// <returns>The combined GUID value.</returns>
        public static Guid Combine(this Guid guid1, Guid guid2)
        {
            // XORs the first eight bytes of guid1 with the last eight of guid2, and the reverse,
            // so swapping the arguments swaps the two halves of the result, and combining a Guid
            // with itself gives two equal halves rather than zero.
            byte[] guidBytes1 = guid1.ToByteArray();
            byte[] guidBytes2 = guid2.ToByteArray();

            return new Guid(BitConverter.GetBytes(BitConverter.ToUInt64(guidBytes1, 0) ^ BitConverter.ToUInt64(guidBytes2, 8)).Concat(BitConverter.GetBytes(BitConverter.ToUInt64(guidBytes1, 8) ^ BitConverter.ToUInt64(guidBytes2, 0))).ToArray());
        }

        //移除 秒 與 毫秒
        public static DateTime TruncateNoSecondsMilliseconds(this DateTime date)
        {
            // The result always has DateTimeKind.Unspecified, whatever the input's Kind, because
            // this constructor takes no kind.
            return new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, 0);
        }

        //移除 毫秒
        public static DateTime TruncateNoMilliseconds(this DateTime date)
        {
            // Drops the sub-second part; Kind becomes Unspecified, as above.
            return new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second);
        }
        
        /// <summary>
        /// Set time to 23:59:59
        /// </summary>
        [System.ComponentModel.Description("Set time to 23:59:59")]
        public static DateTime AddEndTime(DateTime Data)
        {
            // Keeps the date and sets the time to exactly 23:59:59, so instants later in that
            // final second fall outside. This and the date helpers after it are plain static
            // methods, not extensions.
            return Data.Date + new TimeSpan(23, 59, 59);
        }

        /// <summary>
        /// Set time to 00:00:00
        /// </summary>
        [System.ComponentModel.Description("Set time to 00:00:00")]
        public static DateTime AddStartTime(DateTime Data)
        {
            return Data.Date + new TimeSpan(0, 0, 0);
        }

        /// <summary>
        /// Get first day of week
        /// </summary>
        [System.ComponentModel.Description("Get first day of week")]
        public static DateTime FirstDayOfWeek(DateTime date)
        {
            DateTime aDate = date;
            // Subtracting DayOfWeek values gives how many days the date lies after the current
            // culture's first day of the week; Wednesday minus Monday is 2, while Sunday minus
            // Monday is -1, which becomes 6 and lands on the preceding Monday.
            var diff = aDate.DayOfWeek - System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            if (diff < 0) diff += 7;
            aDate = aDate.AddDays(-diff);
            return AddStartTime(aDate);
        }

        /// <summary>
        /// Get last day of week
        /// </summary>
        [System.ComponentModel.Description("Get last day of week")]
        public static DateTime LastDayOfWeek(DateTime date)
        {
            // Six days after the week's start, at 23:59:59.
            DateTime aDate = FirstDayOfWeek(date);
            aDate = aDate.AddDays(6);
            return AddEndTime(aDate);
        }

        /// <summary>
        /// Get last day of month
        /// </summary>
        [System.ComponentModel.Description("Get last day of month")]
        public static DateTime LastDayOfMonth(DateTime date)
        {
            // The 1st plus one month, less a day, is the month's last day: any April date gives 30
            // April, and a February in a leap year gives the 29th.
            DateTime aDate = FirstDayOfMonth(date);
            return AddEndTime(aDate.AddMonths(1).AddDays(-1));
        }

        /// <summary>
        /// Get first day of month
        /// </summary>
        [System.ComponentModel.Description("Get first day of month")]
        public static DateTime FirstDayOfMonth(DateTime date)
        {
            // Kind is Unspecified in the result, as with the truncation helpers.
            return new DateTime(date.Year, date.Month, 1, 0, 0, 0);
        }

        public static TimeSpan TodayTimeSpan(this TimeSpan time)
        {
            // Caps the span at 23:59:59 so it fits within one day; 25 hours becomes 23:59:59,
            // while negative spans pass through unchanged.
            TimeSpan maxTime = new TimeSpan(23, 59, 59);
            if (time > maxTime) { return maxTime; }
            return time;
        }

        //---------------------------------------------------------------------------
        // Exception Extensions
        //---------------------------------------------------------------------------
        public static Boolean IsAdoDeadlockException(this Exception exception)
        {
            if (exception == null) { return false; }

            // Checks the exception itself and, failing that, only its direct InnerException; a
            // SqlException nested deeper is not found.
            var sqlException = exception as SqlException;
            if (sqlException == null)
            {
                if (exception.InnerException != null)
                {
                    sqlException = exception.InnerException as SqlException;
                }
            }
            // Only this single error number counts as a match.
            return ((sqlException != null) && (sqlException.Number == 1205));
        }

        public static Boolean IsTransportLevelException(this Exception exception)
        {
            if (exception == null) { return false; }

            var sqlException = exception as SqlException;
            if (sqlException == null)
            {
                if (exception.InnerException != null)
                {
                    sqlException = exception.InnerException as SqlException;
                }
            }
            // Both ErrorCode and Number must equal the fixed values here; either one alone is not
            // enough.
            return ((sqlException != null) && (sqlException.ErrorCode == -2146232060) && (sqlException.Number == -1));
        }

        /// <summary>
        /// 取得字典中的value，若無則回傳一新的instance。
        /// </summary>
        /// <typeparam name="T">欲建立的型別</typeparam>
        /// <typeparam name="K">字典中 Key 的型別</typeparam>
        /// <param name="dictionary">字典</param>
        /// <param name="key">字典的key</param>
        /// <param name="newInstanceCallback">回呼函式(Callback function)以建立一新instance</param>
        public static T TryGetValueOrNew<T, K>(this Dictionary<K, T> dictionary, K key, Func<K, T> newInstanceCallback)
        {
            // On a miss the callback builds the value from the key, and the value is stored before
            // it is returned, so later calls with the same key get that same instance; if the
            // callback throws, nothing is added.
            T value = default(T);
            if (dictionary.TryGetValue(key, out value))
            {
                return value;
            }
            else
            {
                value = newInstanceCallback(key);
                dictionary.Add(key, value);
                return value;
            }
        }
    }
}
