/*
 * Tests the WinForms helpers: the Translator applied to a form of standard and DevExpress
 * controls, the Splash and Wait windows, and extensions that find, strip and dispose controls. The
 * splash and wait windows are found through Application.OpenForms, and their texts are read with
 * Texts. Translator.Instance is shared state, so the translation test sets it to null in finally.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using brimeLio.Utilities.Extensions;
using brimeLio.Utilities.Splash;
using brimeLio.Utilities.Translation;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DevExpress.XtraTab;
using Xunit;

namespace brimelio.FiscalPOS.Tests.Utilities
{
    public class WinFormsTests
    {
        /// <summary>
        /// Joins the texts of the form's direct child controls with "|". Form.Invoke runs the read
        /// on the thread that owns the form.
        /// </summary>
        private static string Texts(Form form)
        {
            return (string)form.Invoke(new Func<string>(() => string.Join("|", form.Controls.Cast<Control>().Select(P => P.Text))));
        }

        [Fact]
        public void Translator_translates_the_texts_of_a_form()
        {
            var translator = Translator.Instance;
            translator.Language = new Language { ID = 7, Name = "en" };
            // Test translations: "Anulare" becomes "Cancel", "Casa" gets null and any other key is
            // wrapped in brackets.
            translator.NewTranslation = (int language, string key, ref bool handled) => key == "Anulare" ? "Cancel" : key == "Casa" ? null : "[" + key + "]";
            try
            {
                using (var form = new Form())
                {
                    var label = new Label { Text = "Total" };
                    var button = new SimpleButton { Text = "Anulare" };
                    var number = new Label { Text = "123" };
                    var edit = new TextEdit();
                    edit.Properties.NullValuePromptShowForEmptyValue = true;
                    edit.Properties.NullValuePrompt = "Suma";
                    var tabs = new XtraTabControl();
                    tabs.TabPages.Add(new XtraTabPage { Text = "Rapoarte" });
                    var layout = new LayoutControl();
                    layout.Items.Add(new LayoutControlItem { Text = "Casier", Control = new TextBox() });
                    form.Controls.AddRange(new Control[] { label, button, number, edit, tabs, layout });

                    translator.TranslateContainer(form);

                    Assert.Equal("[Total]", label.Text);
                    Assert.Equal("Cancel", button.Text);
                    // A translated SimpleButton is also expected to get word wrapping.
                    Assert.Equal(DevExpress.Utils.WordWrap.Wrap, button.Appearance.TextOptions.WordWrap);
                    // A purely numeric text is expected to stay untranslated.
                    Assert.Equal("123", number.Text);
                    Assert.Equal("[Suma]", edit.Properties.NullValuePrompt);
                    Assert.Equal("[Rapoarte]", tabs.TabPages[0].Text);
                    Assert.Equal("[Casier]", layout.Items[0].Text);
                    // Translating the form also turns off the layout's customization menu.
                    Assert.False(layout.AllowCustomizationMenu);
                }
                Assert.Equal("Cancel", translator.TranslateText("Anulare"));
                // The key is translated first and the argument is filled in after: "Total {0}"
                // becomes "[Total {0}]" and then "[Total 5]".
                Assert.Equal("[Total 5]", translator.TranslateText("Total {0}", "5"));
                // When the translation delegate returns null, the original text is kept.
                Assert.Equal("Casa", translator.TranslateText("Casa"));
            }
            finally
            {
                Translator.Instance = null;
            }
        }

        [Fact]
        public void Splash_and_Wait_show_their_windows_and_close_them()
        {
            using (var splash = new Splash { ApplicationName = "brimelio Fiscal POS", TopMost = false })
            {
                splash.Show();
                splash.Status = "Se conecteaza la casa de marcat";
                Func<SplashView> view = () => Application.OpenForms.OfType<SplashView>().SingleOrDefault();
                Assert.NotNull(view());
                // The status reaches the splash window asynchronously, so the test polls until it
                // shows.
                JobsTests.Until(() => Texts(view()).Contains("Se conecteaza"));
                Assert.Contains("brimelio Fiscal POS", Texts(view()));
                splash.Close();
                // Closing is also asynchronous, so the test polls until no splash form remains
                // open.
                JobsTests.Until(() => view() == null);
                Assert.Null(view());
            }

            string shown = null;
            // The callback gets setters for the caption and the description. The wait window is
            // open while the callback runs and must be closed once Progress returns.
            Wait.Progress("Raport Z", "Se tipareste", (setCaption, setDescription) =>
            {
                setDescription("Pagina 2");
                shown = Texts(Application.OpenForms.OfType<WaitView>().Single());
            });
            // The description set in the callback replaces "Se tipareste", and its control comes
            // first among the form's children.
            Assert.Equal("Pagina 2|Raport Z", shown);
            Assert.Empty(Application.OpenForms.OfType<WaitView>());
        }

        /// <summary>
        /// Holds a delegate field and a string property for RemoveAllDelegates to clear.
        /// </summary>
        private class ReceiptView : UserControl
        {
            public Action OnPrint;
            public string Title { get; set; }
        }

        [Fact]
        public void WinFormExtension_finds_controls_and_strips_their_events_and_delegates()
        {
            using (var view = new ReceiptView { OnPrint = () => { }, Title = "Bon" })
            {
                var clicks = 0;
                var button = new Button();
                button.Click += (sender, e) => clicks++;
                var layout = new LayoutControl();
                layout.Items.Add(new LayoutControlItem { Control = button });
                var panel = new Panel { Size = new System.Drawing.Size(300, 200) };
                // ClearAndAdd is expected to size the layout to the panel's client area and dock
                // it to fill.
                panel.ClearAndAdd(layout);
                Assert.Equal(panel.ClientSize, layout.Size);
                view.Controls.Add(panel);

                // Controls are expected innermost first: button, then layout, then panel.
                Assert.Equal(new Control[] { button, layout, panel }, view.GetAllControls<Control>().ToArray());
                Assert.Equal(DockStyle.Fill, layout.Dock);

                button.PerformClick();
                // Removing events must also reach the nested button, so the second click is not
                // counted.
                view.RemoveAllEvents(true);
                button.PerformClick();
                Assert.Equal(1, clicks);

                // Both the OnPrint field and the Title string property are expected to become
                // null.
                view.RemoveAllDelegates(true, true);
                Assert.Null(view.OnPrint);
                Assert.Null(view.Title);

                var second = new LayoutControl();
                panel.Controls.Add(second);
                // Both layout controls inside the panel must be disposed, including the one added
                // directly to the panel.
                view.DisposeLayoutControls();
                Assert.True(layout.IsDisposed && second.IsDisposed);
            }
        }
    }
}
