using System.Windows.Forms;

namespace brimelio.FiscalPOS.ViewModel
{
    /// <summary>
    /// How an input dialog closed, and the value accepted.
    /// </summary>
    public class InputDialogResult<T>
    {
        public DialogResult DialogResult { get; set; }
        public T Result { get; set; }
    }
}
