/*
 * Translates user-interface text and caches each result per language. TranslateText normalizes a
 * string and looks it up in a concurrent dictionary keyed by language, hash and text. On a miss,
 * text that is not blank, blacklisted or an integer goes to the NewTranslation callback for the
 * current language, or to ReadTranslation for any other language, and the answer is cached. The
 * TranslateControl overloads read the captions, texts and prompts of one kind of WinForms or
 * DevExpress element, pass each through TranslateText with the current language and write the
 * result back. Translator is used as a single instance through Instance, and every lookup reuses
 * one static key record.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraLayout;
using DevExpress.XtraNavBar;
using DevExpress.XtraTab;
using DevExpress.XtraVerticalGrid;
using brimeLio.Utilities.Extensions;
using Control = System.Windows.Forms.Control;
using Diagnostics = System.Diagnostics;

namespace brimeLio.Utilities.Translation
{
    /// <summary>
    /// A language choice; ID -1 marks no language, and TranslateText then skips lookup and returns
    /// the text unchanged apart from formatting.
    /// </summary>
    public class Language
    {
        public int ID { get; set; }
        public string Name { get; set; }

        public Language()
        {
            ID = -1;
        }
    }

    /// <summary>
    /// Key of the translation dictionary: normalized source text, its hash code and the language it
    /// is translated into.
    /// </summary>
    public class RecordHash
    {
        public int TextHash { get; set; }
        public int LanguageId { get; set; }
        public string Text { get; set; }

        public RecordHash()
        {
        }

        /// <summary>
        /// Two records are equal when the text, its hash and the language match. The hash XORs
        /// the text hash and the language, so a text hash of 5 in language 3 and a text hash of 3
        /// in language 5 share a bucket but still compare unequal.
        /// </summary>
        public class EqualityComparer : IEqualityComparer<RecordHash>
        {

            public bool Equals(RecordHash x, RecordHash y)
            {
                return x.TextHash == y.TextHash
                       && x.LanguageId == y.LanguageId
                       && x.Text == y.Text;
            }

            public int GetHashCode(RecordHash obj)
            {
                return (obj.TextHash ^ obj.LanguageId);
            }
        }

    }

    public partial class Translator : IDisposable
    {
        private int stepOfTranslateXtraBarDock = 0;

        /// <summary>
        /// When a debugger is attached and a text equal to this value, ignoring case, is
        /// translated, execution breaks inside TranslateText.
        /// </summary>
        private readonly string debugLookupText = @"Dominic";

        /// <summary>
        /// Create the new translation of the away source
        /// </summary>
        public delegate string TranslationDelegate(int language, string key, ref bool handled);

        /// <summary>
        /// Asked for missing translations in the current language; it returns the translated text,
        /// or null to keep the source text.
        /// </summary>
        public TranslationDelegate NewTranslation { get; set; }

        /// <summary>
        /// Asked for missing translations in any language other than the current one; a null result
        /// keeps the source text.
        /// </summary>
        public TranslationDelegate ReadTranslation { get; set; }

        public delegate void ControlTranslationDelegate(Control control);

        public ControlTranslationDelegate NewControlTranslation { get; set; }

        /// <summary>
        /// Cache of translations; replaced by null in Dispose, after which lookups on this instance
        /// can no longer reach it.
        /// </summary>
        public ConcurrentDictionary<RecordHash, string> TranslationDictionary { get; private set; }
  
        /// <summary>
        /// Static key reused by every lookup in TranslateText; each call overwrites its three
        /// fields before querying the dictionary.
        /// </summary>
        static RecordHash testRecord;

        /// <summary>
        /// An empty or null normalized translation is never stored. The key is kept in its
        /// normalized form, with its hash. A later call for the same key and language replaces
        /// the earlier value.
        /// </summary>
        public void AddTranslation(int language, string key, string translation)
        {
            // The translation must not be null, because NormalizeText calls Replace on it
            // directly.
            var ntranslation = NormalizeText(translation);
            if (string.IsNullOrEmpty(ntranslation))
                return;
            var hash = new RecordHash
            {
                LanguageId = language,
                TextHash = NormalizeText(key).GetHashCode(),
                Text = NormalizeText(key)
            };
            // The update delegate ignores the existing value, so the newest translation always
            // wins.
            TranslationDictionary.AddOrUpdate(hash, ntranslation, (RecordHash hashIn, string existingText) => ntranslation);
        }

        public List<Language> Languages { get; private set; }
        public Language Language { get; set; }
        public bool TestMode { get; set; }

        /// <summary>
        /// Labels never sent for translation, keyed by string hash code; see IsForbidden.
        /// </summary>
        private readonly Dictionary<int, string> blackList;

        private static Translator instance;
        public static Translator Instance
        {
            // Created on first read; later reads return the same object until the setter replaces
            // it.
            get { if (instance == null) instance = new Translator(); return instance; }
            set
            {
                // Assigning null disposes the current instance, so the next read builds a fresh
                // one with empty cache and no callbacks.
                if (value == null && instance != null) instance.Dispose();
                instance = value;
            }
        }

        private Translator()
        {

            Languages = new List<Language>();
            Language = new Language();
            TestMode = false;

            testRecord = new RecordHash();
            // The custom comparer makes keys equal by value, so a freshly built key finds an entry
            // stored by another key object.
            TranslationDictionary = new ConcurrentDictionary<RecordHash, string>(new RecordHash.EqualityComparer());

            // Labels that must stay as written. They are keyed by the string's hash code, and a
            // text matches only the label stored under its hash.
            blackList = new Dictionary<int, string>();
            // A string whose hash code is already stored is skipped, so duplicates are added once,
            // and a different string with a colliding hash is not added at all.
            Action<string> addBlack = s => { if (!blackList.ContainsKey(s.GetHashCode())) blackList.Add(s.GetHashCode(), s); };
            addBlack("---->");
            addBlack("AM");
            addBlack("PM");
            addBlack(":");
            addBlack("=");
            addBlack(".");
            addBlack("-");
            addBlack(" - ");
            addBlack("00");
            addBlack("0 / 0");
            addBlack("00:00");
            addBlack("powered by brimelio");
            addBlack("[Table.BusinessDateEnd]");
            addBlack("...");
            addBlack("20-Sep-2013");
            addBlack("19-05-2013");
            addBlack("LabelDeliveryCustomer");
            addBlack("DeliveryContactEdit");
            addBlack("DriverClocking");
            addBlack("ListEntity");
            addBlack("OpenItem");
            addBlack("Powered by ® brimelio");
            addBlack("Powered by brimelio");
            addBlack("Powered by brimeLio");
            addBlack("ReprotLabelProducts");
            addBlack("XY");
            addBlack("x1");
            addBlack("x2");
            addBlack("x3");
            addBlack("x4");
            addBlack("x5");
            addBlack("x6");
            addBlack("x7");
            addBlack("x8");
            addBlack("x9");
            addBlack("x10");
            addBlack("1 / 12");
            addBlack("0.5");
            addBlack("RS232");
            addBlack("layoutControlGroup2");
            addBlack("EntityInformation");
            addBlack(" / ");
            addBlack("FACTURA FISCALA");
            addBlack("Total General:");
            addBlack("Delivery Customer Label (obsolete) (obsolete)");
            addBlack("Factura fiscala Greece");
            addBlack("gridColumn7");
            
        }

        private static string NormalizeText(string text)
        {
            // Turns the literal four characters backslash r backslash n into a real line break and
            // doubled quotes into one; for example, a source text holding two double quotes around
            // hi becomes hi inside single double quotes. A null text throws.
            return text.Replace(@"\r\n", Environment.NewLine).Replace("\"\"","\"");
        }

        bool IsForbidden(string text)
        {
            // Blank text is always treated as forbidden, so it is neither cached nor sent to a
            // callback.
            if (string.IsNullOrWhiteSpace(text))
                return true;

            // The hash only narrows the search; the stored label must also equal the text exactly,
            // so a different string with the same hash is still allowed.
            if (blackList.ContainsKey(text.GetHashCode()) && blackList[text.GetHashCode()] == text)
                return true;

            // Text that the Is extension accepts through int.TryParse is reserved and left
            // untranslated.
            if (text.Is<int>(int.TryParse, true)) // all number are reserved
                return true;
            
            
            return false;
        }

        public string TranslateText(string text, params string[] parameters)
        {
            // Uses the current language; with the default ID of -1 the text is returned
            // untranslated, formatted only when parameters are given.
            return TranslateText(Language.ID, text, parameters);
        }

        public string TranslateText(string text, int language)
        {
            // Forwards with no parameters, so the text is never passed to string.Format.
            return TranslateText(language, text); 
        }

        public string TranslateText(int language, string text, params string[] parameters)
        {
            // Null or empty text is returned at once, without formatting.
            if (string.IsNullOrEmpty(text))
                return text;

            if (!string.IsNullOrWhiteSpace(debugLookupText))
            {
                var privateLookup = debugLookupText.Equals(text, StringComparison.InvariantCultureIgnoreCase);
                if (privateLookup && Diagnostics.Debugger.IsAttached)
                    Diagnostics.Debugger.Break();
            }


            string textToTranslate = text;
            // Whitespace text or language -1 skips normalization and lookup, so the original text
            // goes straight to formatting.
            if (!string.IsNullOrWhiteSpace(text) && language != -1)
            {

                text = NormalizeText(text);
                
                // Fills the shared key in place instead of allocating one per lookup.
                testRecord.LanguageId = language;
                testRecord.TextHash = text.GetHashCode();
                testRecord.Text = text;
                // A hit returns the cached translation; text is also updated to it.
                if (TranslationDictionary.TryGetValue(testRecord, out textToTranslate))
                    text = textToTranslate;
                else
                {
                    textToTranslate = text;
                    // Forbidden text is returned normalized, but is neither cached nor sent to a
                    // callback.
                    if (!IsForbidden(text))
                    {
                        var handled = false;
                        // The current language consults NewTranslation and every other language
                        // consults ReadTranslation; the handled flag is passed by reference but
                        // not read afterwards.
                        if (language == Language.ID)
                        {
                            if (NewTranslation != null)
                                textToTranslate = NewTranslation(language, text, ref handled) ?? text;
                        }
                        else if (ReadTranslation != null)
                        {
                            textToTranslate = ReadTranslation(language, text, ref handled) ?? text;
                        }
                        // The result is cached even when no callback answered, mapping the text to
                        // itself, so the next request for that text and language hits the cache
                        // without calling out.
                        AddTranslation(language, text, textToTranslate);
                    }
                }
            }

            try
            {
                // Without parameters the text is returned as is, so braces in it are never
                // interpreted as format items.
                if (parameters.Count() == 0)
                    return textToTranslate;

                return string.Format(textToTranslate, parameters);
            }
            catch
            {
                // A format failure, such as a placeholder {2} with only one parameter, or a null
                // parameter array, returns the unformatted translation instead of throwing.
                return textToTranslate;
            }
        }

        public void TranslateContainer(Control container)
        {
            if (container == null)
                return;
            // Every control returned by the GetAllControls extension is passed to TranslateControl
            // in turn.
            var controls = container.GetAllControls<Control>();
            foreach (var ctrl in controls)
            {
                TranslateControl(ctrl);
            }
        }

        public void TranslateControl(TextEdit control)
        {
            // Empty text, prompt and tooltip are left alone; TranslateText would return them
            // unchanged anyway.
            if (!string.IsNullOrEmpty(control.Text))
            {
                control.Text = TranslateText(control.Text);
            }

            // The null-value prompt is translated only while it is set to show for empty values.
            if (control.Properties.NullValuePromptShowForEmptyValue)
            {
                if (!string.IsNullOrEmpty(control.Properties.NullValuePrompt))
                    control.Properties.NullValuePrompt = TranslateText(control.Properties.NullValuePrompt);
            }

            if (string.IsNullOrEmpty(control.ToolTip) == false)
            {
                control.ToolTip = TranslateText(control.ToolTip);
            }
        }

        /// <summary>
        /// Only the null-value prompt is translated, under the same condition as for TextEdit.
        /// </summary>
        public void TranslateControl(LookUpEdit control)
        {

            if (control.Properties.NullValuePromptShowForEmptyValue)
            {
                if (!string.IsNullOrEmpty(control.Properties.NullValuePrompt))
                    control.Properties.NullValuePrompt = TranslateText(control.Properties.NullValuePrompt);
            }
        }


        public void TranslateControl(BarManager control)
        {
            // Every item caption in the manager's Items is translated.
            foreach (BarItem item in control.Items)
            {
                item.Caption = TranslateText(item.Caption);
            }
        }

        public void TranslateControl(SimpleButton control)
        {
            control.Text = TranslateText(control.Text);
            // Word wrapping and vertical centering are set on every call, whatever length the
            // translated text has.
            control.Appearance.TextOptions.WordWrap = WordWrap.Wrap;
            control.Appearance.TextOptions.VAlignment = VertAlignment.Center;
        }

        public void TranslateControl(NavBarControl control)
        {
            // Each group caption is translated, then the caption of the item behind each link in
            // that group.
            foreach (NavBarGroup navBarGroup in control.Groups)
            {
                navBarGroup.Caption = TranslateText(navBarGroup.Caption);
                foreach (NavBarItemLink navBarItemLink in navBarGroup.ItemLinks)
                {
                    navBarItemLink.Item.Caption = TranslateText(navBarItemLink.Item.Caption);
                }
            }
        }

        public void TranslateControl(XtraTabControl control)
        {
            foreach (XtraTabPage page in control.TabPages)
            {
                page.Text = TranslateText(page.Text);
            }
        }

        public void TranslateControl(RibbonControl control)
        {
            // Entries in Pages that are not RibbonPage are skipped; for each page its text and
            // every group text are translated.
            foreach (object item in control.Pages)
            {
                var ribbonPage = item as RibbonPage;
                if (ribbonPage == null)
                    continue;

                ribbonPage.Text = this.TranslateText(ribbonPage.Text);


                foreach (RibbonPageGroup ribbonPageGroup in ribbonPage.Groups)
                {
                    ribbonPageGroup.Text = this.TranslateText(ribbonPageGroup.Text);
                }
            }

            foreach (object item in control.Items)
            {
                // Among the ribbon items, only BarButtonItem captions are translated.
                if (item is BarButtonItem)
                {
                    var buttonItem = item as BarButtonItem;
                    buttonItem.Caption = TranslateText(buttonItem.Caption);
                }
            }
        }

        public void TranslateControl(LayoutControl control)
        {
            try
            {
                // The customization menu is turned off before the items are checked, even when
                // Items is null.
                control.AllowCustomizationMenu = false;
                if (control.Items == null)
                    return;

                foreach (var itemObject in control.Items)
                {
                    try
                    {
                        if (itemObject == null)
                            continue;

                        // Each item is passed on as a group or as a plain item; any other kind is
                        // skipped.
                        var itemGroup = itemObject as LayoutControlGroup;
                        if (itemGroup != null)
                        {
                            this.TranslateControl(itemGroup);
                            continue;
                        }

                        var itemItem = itemObject as LayoutControlItem;
                        if (itemItem != null)
                        {
                            this.TranslateControl(itemItem);
                            continue;
                        }
                    }
                    catch (Exception e)
                    {
                        // Errors are written to the console and rethrown, so the first failing
                        // item stops the loop and reaches the caller.
                        Console.WriteLine(e);
                        throw;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        public void TranslateControl(LayoutControlGroup control)
        {
            // The group can no longer be hidden or shown in the customization form, even when its
            // text is not translated.
            control.AllowHide = false;
            control.ShowInCustomizationForm = false;

            // The caption is translated only when it is displayed, meaning borders and text are
            // both visible.
            if (control.GroupBordersVisible && control.TextVisible)
            {
                control.Text = TranslateText(control.Text);
            }
        }

        public void TranslateControl(LayoutControlItem control)
        {
            // Hidden captions are left untranslated.
            if (control.TextVisible)
            {
                control.Text = TranslateText(control.Text);
            }
        }

        public void TranslateControl(GridControl control)
        {
            // Bands are handled only in banded views; columns are handled in every view whose
            // column headers are shown.
            foreach (GridView view in control.ViewCollection)
            {

                var bandedView = view as BandedGridView;
                if (bandedView != null)
                {
                    foreach (GridBand gridBand in bandedView.Bands)
                    {
                        // Hidden bands and bands whose caption still equals their name are left
                        // untranslated.
                        if (gridBand.Visible == false)
                            continue;

                        if (gridBand.Name == gridBand.Caption) // some times the gridColumn has the same name and caption
                            continue;

                        gridBand.Caption = TranslateText(gridBand.Caption);
                    }
                }

                if (view.OptionsView.ShowColumnHeaders)
                {
                    foreach (GridColumn gridColumn in view.Columns)
                    {
                        // A column caption is translated only when shown and different from the
                        // column name; the column editor is translated either way.
                        if (gridColumn.OptionsColumn.ShowCaption)
                            if (gridColumn.Name != gridColumn.Caption) // some times the gridColumn has the same name and caption
                                gridColumn.Caption = TranslateText(gridColumn.Caption);

                        if (gridColumn.ColumnEdit != null)
                            this.TranslateControl(gridColumn.ColumnEdit);

                    }
                }
            }
        }

        public void TranslateControl(RepositoryItem control)
        {
            // Only button-edit repository items are handled: each button caption is translated and
            // set to wrap and center vertically.
            if (control is RepositoryItemButtonEdit)
            {
                RepositoryItemButtonEdit buttonEdit = control as RepositoryItemButtonEdit;
                foreach (EditorButton button in buttonEdit.Buttons)
                {
                    button.Caption = TranslateText(button.Caption);
                    button.Appearance.TextOptions.WordWrap = WordWrap.Wrap;
                    button.Appearance.TextOptions.VAlignment = VertAlignment.Center;
                }
            }
        }

        public void TranslateControl(PictureEdit control)
        {
            // Only a non-empty null text is translated.
            if (!string.IsNullOrEmpty(control.Properties.NullText))
            {
                control.Properties.NullText = TranslateText(control.Properties.NullText);
            }
        }

        public void TranslateControl(RepositoryItemPictureEdit control)
        {
            // Only a non-empty null text is translated, as for PictureEdit.
            if (!string.IsNullOrEmpty(control.NullText))
            {
                control.NullText = TranslateText(control.NullText);
            }
        }

        public void TranslateControl(VGridControl control)
        {
            // Only top-level rows are visited; category rows then handle their own editor
            // children.
            foreach (var row in control.Rows)
            {
                if (row is DevExpress.XtraVerticalGrid.Rows.CategoryRow)
                    TranslateControl(row as DevExpress.XtraVerticalGrid.Rows.CategoryRow);

                if (row is DevExpress.XtraVerticalGrid.Rows.EditorRow)
                    TranslateControl(row as DevExpress.XtraVerticalGrid.Rows.EditorRow);
            }
        }

        public void TranslateControl(DevExpress.XtraVerticalGrid.Rows.CategoryRow control)
        {
            control.Properties.Caption = TranslateText(control.Properties.Caption);

            // Only direct editor children are translated; nested category rows under a category
            // are not visited.
            foreach (var row in control.ChildRows)
            {
                if (row is DevExpress.XtraVerticalGrid.Rows.EditorRow)
                    TranslateControl(row as DevExpress.XtraVerticalGrid.Rows.EditorRow);
            }
        }

        public void TranslateControl(DevExpress.XtraVerticalGrid.Rows.EditorRow control)
        {
            // The editor row caption is translated as is, even when it is empty.
            control.Properties.Caption = TranslateText(control.Properties.Caption);
        }

        public void Dispose()
        {
            // Dropping the callbacks stops further calls out for missing translations.
            NewTranslation = null;
            ReadTranslation = null;
            if (TranslationDictionary != null)
            {
                // Clearing and then dropping the cache leaves this instance unusable for later
                // lookups.
                TranslationDictionary.Clear();
                TranslationDictionary = null;
            }
        }
    }
}
