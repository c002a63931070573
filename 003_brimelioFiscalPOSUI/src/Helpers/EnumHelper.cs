/*
 * Pairs an enum value with display text read by reflection from its DescriptionAttribute, falling
 * back to the member name. ToString returns that text, so list controls show it.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace brimelio.FiscalPOS.UI.Helpers
{
    /// <summary>
    /// An enum value with its display text: the [Description] of the member, else its name.
    /// </summary>
    public class EnumHelper<T>
    {
        public T Value { get; private set; }
        public string Description { get; private set; }

        public EnumHelper(T value)
        {
            Value = value;
            // The value must be a single declared member: GetField looks up a field by the value's
            // name, so a combined or undeclared value finds none.
            var attribute = (DescriptionAttribute)typeof(T).GetField(value.ToString())
                .GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault();
            Description = attribute != null ? attribute.Description : value.ToString();
        }

        public static EnumHelper<T>[] GetDescriptions()
        {
            return Enum.GetValues(typeof(T)).Cast<T>().Select(value => new EnumHelper<T>(value)).ToArray();
        }

        public override string ToString()
        {
            return Description;
        }
    }
}
