// Stand-in for DevExpress.XtraTab (DevExpress WinForms, not served by any package registry here):
// the tab control and its pages, on the WinForms TabControl and TabPage.
using System.Windows.Forms;

namespace DevExpress.XtraTab
{
    public class XtraTabPage : TabPage
    {
    }

    public class XtraTabControl : TabControl
    {
    }
}
