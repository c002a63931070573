using System.Threading.Tasks;
using System.Windows.Forms;
using brimelio.FiscalPOS.UI.Helpers;
using Xunit;

namespace brimelio.FiscalPOS.Tests.UI
{
    public class UiRulesTests
    {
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
    }
}
