/*
 * Shows the printer's options in a property grid and saves them. The grid is bound only after
 * LoadOptions has read the options. The logo button writes a chosen .bmp path into the same
 * options object, and Salveaza hands that object to SaveOptions.
 */
using System.Windows.Forms;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.ViewModels;

namespace brimelio.FiscalPOS.UI.Views
{
    /// <summary>
    /// The printer's options (GetOptions / SetOptions) and its logo, a .bmp file.
    /// </summary>
    public class DeviceOptionsView : OptionsPageView
    {
        private PropertyGrid grdOptions;

        public DeviceOptionsView(OptionsViewModel viewModel) : base(viewModel)
        {
            grdOptions = new PropertyGrid { ToolbarVisible = false, HelpVisible = false };
            AddContent(grdOptions);
            AddButton("Salveaza", async (s, e) => ShowSaved(await ViewModel.SaveOptions()));
            AddButton("Alege logo", (s, e) => BrowseLogo());
            LoadAndBind(ViewModel.LoadOptions, () => ViewModel.Options, () => grdOptions.SelectedObject = ViewModel.Options);
        }

        private void BrowseLogo()
        {
            // If the options were never read, or reading failed, there is nothing to set the path
            // on.
            if (ViewModel.Options == null)
                return;
            var logoPath = Static.BrowseForFile("bmp");
            if (string.IsNullOrEmpty(logoPath))
                return;
            ViewModel.Options.LogoPath = logoPath;
            // The grid does not notice a property set in code, so Refresh is needed to redraw the
            // new path.
            grdOptions.Refresh();
        }
    }
}
