using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.Models;
using Xunit;

namespace brimelio.FiscalPOS.Tests.UI
{
    public class UiRulesTests
    {
        [Fact]
        public void ModelBase_raises_the_name_of_the_property_set_once_per_change()
        {
            var clock = new ClockModel();
            var names = new List<string>();
            clock.PropertyChanged += (s, e) => names.Add(e.PropertyName);

            clock.PrinterClockString = "12:00";
            clock.PrinterClockString = "12:00";
            clock.SystemClockColor = Color.Red;

            Assert.Equal(new[] { "PrinterClockString", "SystemClockColor" }, names);
        }

        [Fact]
        public void BindingHelper_replaces_the_binding_on_a_property_and_ClassicBinding_writes_back()
        {
            using (var form = new Form())
            {
                var label = new Label();
                var text = new TextBox();
                form.Controls.Add(label);
                form.Controls.Add(text);
                form.Show();
                var first = new ClockModel { SystemClockString = "first" };
                var second = new ClockModel { SystemClockString = "second" };

                BindingHelper.Bind(label, "Text", first, "SystemClockString");
                BindingHelper.Bind(label, "Text", second, "SystemClockString");
                first.SystemClockString = "first again";

                Assert.Single(label.DataBindings);
                Assert.Equal("second", label.Text);

                BindingHelper.ClassicBinding(text, "Text", second, "PrinterClockString");
                text.Text = "edited";
                Assert.Equal("edited", second.PrinterClockString);
            }
        }

        [Fact]
        public void InvokeSafe_returns_a_value_computed_on_the_controls_thread_for_a_worker()
        {
            using (var form = new Form())
            {
                form.Show();
                var worker = Task.Run(() => form.InvokeSafe<Form, int>(() => form.Controls.Count + 5));

                RunningUi.WaitFor(() => worker.IsCompleted);
                Assert.Equal(5, worker.Result);
            }
        }

        [Fact]
        public void TitleBarMouseDown_does_not_fail_where_user32_ReleaseCapture_is_missing()
        {
            using (var form = new Form())
            {
                form.Show();
                Static.TitleBarMouseDown(form);
            }
        }
    }
}
