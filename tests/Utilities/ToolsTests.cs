/*
 * Checks how Tools.Convert<T> turns text from config and printer responses into enums, numbers,
 * nullables, booleans and strings, and which inputs make it throw. The successful conversions run
 * under the ro-RO culture, and the previous culture is restored afterwards. One more test checks
 * that VATCategory.Clone copies State.
 */
using System;
using System.Globalization;
using System.Threading;
using brimeLio.Utilities;
using brimelio.FiscalPOS.Model.Model;
using Xunit;

namespace brimelio.FiscalPOS.Tests.Utilities
{
    public class ToolsTests
    {
        [Fact]
        public void Convert_reads_the_values_the_config_and_the_printer_give()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // ro-RO uses a comma as its decimal separator, yet "9.50" below is expected to read as
            // 9.5, so Convert must not follow the thread culture for decimals.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ro-RO");
            try
            {
                // The leading space is trimmed and the enum is matched by name.
                Assert.Equal(ECRCommunicationType.RJ45, Tools.Convert<ECRCommunicationType>(" RJ45"));
                // A numeric string is matched against the enum's values.
                Assert.Equal(ECRCommunicationType.RS232, Tools.Convert<ECRCommunicationType>("0"));
                Assert.Equal(9.5m, Tools.Convert<decimal>("9.50"));
                Assert.Equal(4100u, Tools.Convert<uint>("4100 "));
                // An empty string converts to null when the target is nullable.
                Assert.Null(Tools.Convert<ushort?>(""));
                Assert.True(Tools.Convert<bool>("1"));
                Assert.Equal("abc", Tools.Convert<string>(" abc "));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Convert_throws_on_a_name_or_number_that_does_not_fit()
        {
            // An unknown enum name must throw ArgumentException or a type derived from it.
            Assert.ThrowsAny<ArgumentException>(() => Tools.Convert<ECRCommunicationType>("USB"));
            Assert.Throws<FormatException>(() => Tools.Convert<int>("12a"));
        }

        [Fact]
        public void VATCategory_Clone_keeps_State()
        {
            var vat = new VATCategory { Index = 2, Rate = 19, State = VATCategoryState.Exempt };
            var clone = (VATCategory)vat.Clone();
            Assert.Equal(VATCategoryState.Exempt, clone.State);
            // The clone of this category is expected to print as an empty string.
            Assert.Equal("", clone.ToString());
        }
    }
}
