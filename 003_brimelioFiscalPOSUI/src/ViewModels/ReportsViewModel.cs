/*
 * Backs a reports screen that asks a remote driver service for fiscal memory, electronic journal,
 * ANAF data, PLU, operator and current-business-day reports. Most handlers cast their parameter to
 * a request argument and stop early if it is the wrong type or if the main page's shared IsBusy
 * flag is already set. Some then ask the user for a destination folder. Each then serializes the
 * argument and awaits RemoteService. IsBusy is raised before the call and cleared in a finally
 * block, so a failed call still frees the page. Saving handlers report through a message box or by
 * putting the returned text into CurrentReportText for the view.
 */
using System.Linq;
using System.Windows.Forms;
using brimelio.FiscalPOS.Model.Contract;
using brimelio.FiscalPOS.Model.Request;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.Models;
using brimelio.FiscalPOS.UI.Services;
using ResponseCodeType = brimelio.FiscalPOS.Model.Request.ResponseCodeType;

namespace brimelio.FiscalPOS.UI.ViewModels
{
    public class ReportsViewModel : ModelBase
    {
        #region Public Properties

        public XCommand FiscalMemoryReportPrintSaveCommand { get; private set; }
        public XCommand ElectronicJournalSaveCommand { get; private set; }
        public XCommand ANAFReportSaveCommand { get; private set; }
        public XCommand ValidateZReportCommand { get; private set; }
        public XCommand PLUReportPrintCommand { get; private set; }
        public XCommand OperatorReportPrintCommand { get; private set; }
        public XCommand DailyReportCommandExecute { get; private set; }

        /// <summary>
        /// Electronic journal report types the view offers for selection; the constructor fills it
        /// without the two Z report validation types.
        /// </summary>
        private EnumHelper<ElectronicJournalReportType>[] documentTypeList;

        public EnumHelper<ElectronicJournalReportType>[] DocumentTypeList
        {
            get { return documentTypeList; }
            set { SetProperty(ref documentTypeList, value); }
        }

        private EnumHelper<ElectronicJournalReportType> selectedDocumentType;

        public EnumHelper<ElectronicJournalReportType> SelectedDocumentType
        {
            get { return selectedDocumentType; }
            set { SetProperty(ref selectedDocumentType, value); }
        }

        private EnumHelper<PLUReportType>[] pluDocumentTypeList;

        public EnumHelper<PLUReportType>[] PLUDocumentTypeList
        {
            get { return pluDocumentTypeList; }
            set { SetProperty(ref pluDocumentTypeList, value); }
        }

        private EnumHelper<PLUReportType> selectedPLUDocumentType;

        public EnumHelper<PLUReportType> SelectedPLUDocumentType
        {
            get { return selectedPLUDocumentType; }
            set { SetProperty(ref selectedPLUDocumentType, value); }
        }

        /// <summary>
        /// Null while no Z validation result is known, because every electronic journal request
        /// clears it first; otherwise holds the IsValid flag from the last Z validation response.
        /// </summary>
        private bool? electonicJurnalIsValidZ = null;

        public bool? ElectonicJurnalIsValidZ
        {
            get { return electonicJurnalIsValidZ; }
            set { SetProperty(ref electonicJurnalIsValidZ, value); }
        }


        /// <summary>
        /// Report text for the Text output type of the fiscal memory and electronic journal
        /// requests; each such successful request replaces it.
        /// </summary>
        private string currentReportText;

        public string CurrentReportText
        {
            get { return currentReportText; }
            set { SetProperty(ref currentReportText, value); }
        }
        #endregion Public Properties

        #region Constructs

        public ReportsViewModel()
        {
            // The two Z validation types are kept out of the selectable list. The electronic
            // journal handler still accepts them when an argument carries one, and then sets
            // ElectonicJurnalIsValidZ.
            documentTypeList =
                EnumHelper<ElectronicJournalReportType>.GetDescriptions()
                                                          .Where(
                                                              x =>
                                                              x.Value !=
                                                              ElectronicJournalReportType.ZReportFileValidation &&
                                                              x.Value != ElectronicJournalReportType.ZReportECRValidation)
                                                          .ToArray();

            // PLU report types are offered unfiltered.
            pluDocumentTypeList = EnumHelper<PLUReportType>.GetDescriptions();
        }

        protected override void InitializeCommand()
        {
            FiscalMemoryReportPrintSaveCommand = new XCommand(OnFiscalMemoryReportPrintSaveCommandExecute);
            ElectronicJournalSaveCommand = new XCommand(OnElectronicJournalSaveCommandExecute);
            ANAFReportSaveCommand = new XCommand(OnANAFReportSaveCommandExecute);
            PLUReportPrintCommand = new XCommand(OnPLUReportPrintCommandExecute);
            OperatorReportPrintCommand = new XCommand(OnOperatorReportPrintCommandExecute);
            DailyReportCommandExecute = new XCommand(OnDailyReportCommandExecute);
        }

        #endregion Constructs

        #region Private Methods

        /// <summary>
        /// Sends a fiscal memory report request. For File output, the folder the user picks is
        /// written into the argument before it is serialized. For Text output, the returned text
        /// goes to CurrentReportText. A null response gets no feedback at all.
        /// </summary>
        private async void OnFiscalMemoryReportPrintSaveCommandExecute(object parameter)
        {
            var arg = parameter as FiscalMemoryReportArgument;
            if (arg == null)
            {
                return;
            }

            // A request made while another is in flight is dropped, not queued.
            if (Program.MainPage.IsBusy)
            {
                return;
            }

            if (arg.OutputType == FiscalMemoryReportOutputType.File)
            {
                // If the folder dialog returns a null or empty path, the request ends before
                // IsBusy is set, so nothing is sent.
                var result = Static.BrowseForFolder();
                if (string.IsNullOrEmpty(result))
                {
                    return;
                }
                arg.DestinationFolder = result;
            }

            FiscalMemoryReportResponse retval = null;
            // IsBusy is cleared in finally, so an exception from the call still frees the page;
            // the exception then leaves this async void method.
            Program.MainPage.IsBusy = true;
            try
            {
                retval = await RemoteService.Instance.ServiceCallAsync<FiscalMemoryReportResponse>(DriverCommandType.FiscalMemoryReport, Static.SerializeObject(arg));
            }
            finally
            {
                Program.MainPage.IsBusy = false;
            }

            if (retval != null)
            {
                // With NoData set, only the no-data message is shown and neither output branch
                // runs, so CurrentReportText keeps its previous text.
                if (retval.NoData)
                {
                    XMessage.Show("Nu exista date pe filtrele aplicate.", "Salvare", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // Only File and Text are handled; any other output type ends with no message.
                switch (arg.OutputType)
                {
                    case FiscalMemoryReportOutputType.File:
                        XMessage.Show("Datele au fost salvate in calea specificata.", "Salvare",
                                                                     MessageBoxButtons.OK,
                                                                     MessageBoxIcon.Information);
                        break;
                    case FiscalMemoryReportOutputType.Text:
                        CurrentReportText = retval.OutputText;
                        break;
                }
            }

        }

        /// <summary>
        /// Follows the same flow as the fiscal memory request. It also resets the Z validity result
        /// before sending, and for File output it names the saved file when the service returns
        /// one.
        /// </summary>
        private async void OnElectronicJournalSaveCommandExecute(object parameter)
        {
            var arg = parameter as ElectronicJournalReportArgument;
            if (arg == null)
            {
                return;
            }

            if (Program.MainPage.IsBusy)
            {
                return;
            }

            if (arg.OutputType == ElectronicJournalOutputType.File)
            {
                var result = Static.BrowseForFolder();
                if (string.IsNullOrEmpty(result))
                {
                    return;
                }
                arg.DestinationFolder = result;
            }

            // Cleared before the call so an older validity result is not left on screen for a
            // different or failed request.
            ElectonicJurnalIsValidZ = null;

            ElectronicJournalReportResponse retval = null;
            Program.MainPage.IsBusy = true;
            try
            {
                retval = await RemoteService.Instance.ServiceCallAsync<ElectronicJournalReportResponse>(DriverCommandType.ElectronicJournalReport, Static.SerializeObject(arg));
            }
            finally
            {
                Program.MainPage.IsBusy = false;
            }

            if (retval != null)
            {
                if (retval.NoData)
                {
                    XMessage.Show("Nu exista date pe filtrele aplicate.", "Salvare", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                switch (arg.OutputType)
                {
                    case ElectronicJournalOutputType.File:
                        // For example, a returned OutputFile of report.txt gives the message
                        // naming report.txt; a null or empty OutputFile falls back to the generic
                        // saved-in-path message.
                        if (!string.IsNullOrEmpty(retval.OutputFile))
                        {
                            XMessage.Show(string.Format("Fisierul {0} a fost salvat.", retval.OutputFile), "Salvare",
                                                                         MessageBoxButtons.OK,
                                                                         MessageBoxIcon.Information);
                        }
                        else
                        {
                            XMessage.Show("Datele au fost salvate in calea specificata.", "Salvare",
                                                                         MessageBoxButtons.OK,
                                                                         MessageBoxIcon.Information);
                        }
                        break;
                    case ElectronicJournalOutputType.Text:
                        CurrentReportText = retval.OutputText;
                        break;
                }

                // Only the two Z validation types set the result; for any other type it stays null
                // from the reset above, as it also does when NoData returned early.
                if (arg.ReportType == ElectronicJournalReportType.ZReportFileValidation || arg.ReportType == ElectronicJournalReportType.ZReportECRValidation)
                {
                    ElectonicJurnalIsValidZ = retval.IsValid;
                }
            }
        }

        /// <summary>
        /// ANAF data is always written to a folder, so the folder dialog is not tied to an output
        /// type here.
        /// </summary>
        private async void OnANAFReportSaveCommandExecute(object parameter)
        {
            var arg = parameter as ANAFDataArgument;
            if (arg == null)
            {
                return;
            }

            if (Program.MainPage.IsBusy)
            {
                return;
            }

            var result = Static.BrowseForFolder();
            if (string.IsNullOrEmpty(result))
            {
                return;
            }
            arg.DestinationFolder = result;

            ANAFDataResponse retval = null;
            Program.MainPage.IsBusy = true;
            try
            {
                retval = await RemoteService.Instance.ServiceCallAsync<ANAFDataResponse>(DriverCommandType.ANAFData, Static.SerializeObject(arg));
            }
            finally
            {
                Program.MainPage.IsBusy = false;
            }

            if (retval != null)
            {
                if (retval.NoData)
                {
                    XMessage.Show("Nu exista date pe filtrele aplicate.", "Salvare", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // Any non-null response without NoData is reported as saved; the response carries
                // no file name to show.
                XMessage.Show("Datele au fost salvate in calea specificata.", "Salvare",
                                                             MessageBoxButtons.OK,
                                                             MessageBoxIcon.Information);
            }

        }

        /// <summary>
        /// Prints a PLU report; the response is awaited only to hold IsBusy for the call's duration
        /// and is then discarded.
        /// </summary>
        private async void OnPLUReportPrintCommandExecute(object parameter)
        {
            var arg = parameter as PLUReportArgument;
            if (arg == null)
            {
                return;
            }

            if (Program.MainPage.IsBusy)
            {
                return;
            }

            Program.MainPage.IsBusy = true;
            try
            {
                await RemoteService.Instance.ServiceCallAsync<PLUReportResponse>(DriverCommandType.PLUReport, Static.SerializeObject(arg));
            }
            finally
            {
                Program.MainPage.IsBusy = false;
            }
        }

        /// <summary>
        /// Prints an operator report the same way as the PLU report: busy guard, awaited call,
        /// response discarded.
        /// </summary>
        private async void OnOperatorReportPrintCommandExecute(object parameter)
        {
            var arg = parameter as UserReportArgument;
            if (arg == null)
            {
                return;
            }

            if (Program.MainPage.IsBusy)
            {
                return;
            }

            Program.MainPage.IsBusy = true;
            try
            {
                await RemoteService.Instance.ServiceCallAsync<UserReportReponse>(DriverCommandType.UserReport, Static.SerializeObject(arg));
            }
            finally
            {
                Program.MainPage.IsBusy = false;
            }
        }

        /// <summary>
        /// The parameter is unboxed straight to CurrentBusinessDayReportType, so a null parameter
        /// throws NullReferenceException and another type throws InvalidCastException. This handler
        /// neither reads nor sets IsBusy.
        /// </summary>
        private async void OnDailyReportCommandExecute(object parameter)
        {
            var reportType = (CurrentBusinessDayReportType)parameter;

            await RemoteService.Instance.ServiceCallAsync<CurrentBusinessDayReportResponse>(DriverCommandType.CurrentBusinessDayReport,
                                             Static.SerializeObject(new CurrentBusinessDayReportArgument { ReportType = reportType }));
        }

        #endregion Private Methods
    }
}
