/*
 * Translates one WinForms control by its type: a known DevExpress control is cast and passed to
 * the TranslateControl overload for that type, and a plain Label, ButtonBase or GroupBox gets its
 * Text replaced by TranslateText's result. Other controls keep their text, and this method does
 * not visit child controls.
 */
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraLayout;
using DevExpress.XtraNavBar;
using DevExpress.XtraTab;
using DevExpress.XtraVerticalGrid;
using Control = System.Windows.Forms.Control;

namespace brimeLio.Utilities.Translation
{
    public partial class Translator
    {
        /// <summary>
        /// Sends the control to the overload of its own type (the most derived one first), or
        /// translates the Text of a plain label, button or group box; then NewControlTranslation,
        /// when set, sees the control.
        /// </summary>
        public void TranslateControl(Control control)
        {
            // A null control returns here, so NewControlTranslation is never called with null.
            if (control == null)
                return;

            // The first match wins, so a LookUpEdit, which is also a TextEdit, must be tested
            // before TextEdit.
            if (control is LookUpEdit)
                TranslateControl((LookUpEdit)control);
            else if (control is TextEdit)
                TranslateControl((TextEdit)control);
            else if (control is SimpleButton)
                TranslateControl((SimpleButton)control);
            else if (control is PictureEdit)
                TranslateControl((PictureEdit)control);
            else if (control is NavBarControl)
                TranslateControl((NavBarControl)control);
            else if (control is XtraTabControl)
                TranslateControl((XtraTabControl)control);
            else if (control is RibbonControl)
                TranslateControl((RibbonControl)control);
            else if (control is LayoutControl)
                TranslateControl((LayoutControl)control);
            else if (control is GridControl)
                TranslateControl((GridControl)control);
            else if (control is VGridControl)
                TranslateControl((VGridControl)control);
            else if (control is Label || control is ButtonBase || control is GroupBox)
                control.Text = TranslateText(control.Text);

            // The handler gets every non-null control, matched or not; for a label, button or
            // group box it sees the Text already translated.
            if (NewControlTranslation != null)
                NewControlTranslation(control);
        }
    }
}
