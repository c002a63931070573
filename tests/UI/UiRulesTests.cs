/*
 * Checks small UI helpers on their own: InvokeSafe across threads, the number pad after its handle
 * is remade, context menu placement, and the change notifications of ObservableRangeCollection.
 * Each test builds its own form or collection, so none of them needs the service or the UI
 * fixture.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using brimelio.FiscalPOS.UI.Controls;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.Models;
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
                // Called from a pool thread, so InvokeSafe must run the lambda on the form's
                // thread; an empty form has 0 controls, so the expected result is 0 + 5 = 5.
                var worker = Task.Run(() => form.InvokeSafe<Form, int>(() => form.Controls.Count + 5));

                // WaitFor pumps this thread's messages, which the marshalled call needs in order
                // to run here.
                RunningUi.WaitFor(() => worker.IsCompleted);
                Assert.Equal(5, worker.Result);
            }
        }

        [Fact]
        public void NumPadOkStillAnswersAfterThePadsHandleIsMadeAgain()
        {
            using (var form = new Form())
            {
                int accepted = 0;
                var pad = new NumPadX { OnOkAction = () => accepted++ };
                form.Controls.Add(pad);
                form.Show();
                // RecreateHandle is protected; it destroys and rebuilds the pad's window handle,
                // so the click below tests that the OK wiring outlives it.
                typeof(Control).GetMethod("RecreateHandle", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pad, null);
                Application.DoEvents();

                // OnClick on the OK button, found by name among nested controls, acts as a user
                // tap; accepted must count exactly one.
                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pad.Controls.Find("btnOK", true)[0], new object[] { System.EventArgs.Empty });

                Assert.Equal(1, accepted);
            }
        }

        [Fact]
        public void ContextMenuOpensBelowAControlWithRoomUnderIt()
        {
            int screen = Screen.PrimaryScreen.WorkingArea.Height;
            using (var form = new Form { StartPosition = FormStartPosition.Manual, Location = Point.Empty, Size = new Size(300, screen) })
            using (var menu = new ContextMenuStrip())
            {
                // Two thirds down a form as tall as the working area, which leaves about a third
                // of the screen below the button for the menu.
                var button = new Button { Top = screen * 2 / 3, Height = 30 };
                form.Controls.Add(button);
                menu.Items.Add("Rapoarte");
                form.Show();

                Static.ShowContextMenu(button, menu);

                // A menu top at or below the button's bottom edge, in screen coordinates, means
                // the menu opened downward.
                Assert.True(menu.Top >= button.PointToScreen(new Point(0, button.Height)).Y);
            }
        }

        [Fact]
        public void AddRangeOfClonesReportsTheClonesInserted()
        {
            var collection = new ObservableRangeCollection<FiscalizationInfoModel>();
            var reported = new List<object>();
            collection.CollectionChanged += (s, e) => reported.AddRange(e.NewItems.Cast<object>());

            // The last argument requests clones, so the event must report the very objects the
            // collection now holds, and the assert checks reference identity.
            collection.AddRange(new[] { new FiscalizationInfoModel { CompanyName = "SC DEMO SRL" } }, NotifyCollectionChangedAction.Add, true);

            Assert.Same(collection.Single(), reported.Single());
        }

        [Fact]
        public void RemoveRangeReportsTheNewCount()
        {
            var collection = new ObservableRangeCollection<string>(new[] { "a", "b" });
            int counts = 0;
            ((INotifyPropertyChanged)collection).PropertyChanged += (s, e) => counts += e.PropertyName == "Count" ? 1 : 0;

            // Each call removes one item, whether passed an array or a list, and each must raise
            // its own Count notification, two in all.
            collection.RemoveRange(new[] { "a" });
            collection.RemoveRange(new List<string> { "b" });

            Assert.Equal(2, counts);
        }
    }
}
