/*
 * Gathers app-wide state and helpers for the point-of-sale UI: the signed-in user, fiscal device
 * details, a notification log, a file logger and a Romanian culture. It also holds routines for
 * error display, file and folder dialogs, JSON, context menus and window dragging.
 * ShowErrorMessage logs through Audit and then shows the text through XMessage, and TaskHelper and
 * the dialog helpers report their errors through it. XMessage first picks Program.ActiveView when
 * its handle exists, or else Program.MainPage, and shows the box through that form.
 * ActivateServicePassword joins a password dialog to a remote SystemConfig call.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Drawing;
using System.Management;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.ServiceModel;
using System.Drawing.Drawing2D;

using brimeLio.Utilities;

using Newtonsoft.Json;

using brimelio.FiscalPOS.UI.Services;
using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.Model.Contract;
using brimelio.FiscalPOS.Model.Request;
using brimelio.FiscalPOS.UI.Views;
using brimelio.FiscalPOS.UI.Controls;
using brimelio.FiscalPOS.UI.Models;
using System.Net.NetworkInformation;

namespace brimelio.FiscalPOS.UI.Helpers
{
    public static class Static
    {
        #region Constants

        /// <summary>
        /// Window class style that asks Windows for a drop shadow under the form.
        /// </summary>
        public const int CS_DROPSHADOW = 0x00020000;

        #endregion

        #region Static Variables
        
        /// <summary>
        /// One collection shared by the whole process; the property exposes it read-only, but any
        /// caller can change its contents.
        /// </summary>
        private static readonly ObservableRangeCollection<NotificationModel> notificationLog = new ObservableRangeCollection<NotificationModel>();
        public static ObservableRangeCollection<NotificationModel> NotificationLog
        {
            get { return notificationLog; }
        }

        /// <summary>
        /// Writes its log under the executable's folder with appLogName. appLogName is a const, so
        /// it is available here even though it is declared further down.
        /// </summary>
        public static readonly Audit Audit = new Audit(Static.ApplicationPath, appLogName)
        {
            IncludeFileNameInPath = false,
        };

        #endregion

        #region Fields
                
        private static CultureInfo currentCulture;

        #endregion

        #region Message Constants

        /// <summary>
        /// WM_NCLBUTTONDOWN with HT_CAPTION tells the window that a left press landed on its title
        /// bar, which starts the system's window move.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int HT_CAPTION = 0x2;
        private const string appLogName = "brimelio.FiscalPOS.UI";

        #endregion

        #region Native Methods

        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImportAttribute("user32.dll")]
        private static extern bool ReleaseCapture();

        #endregion

        #region Static Properties

        public static brimelio.FiscalPOS.Model.Model.User User { get; set; }
        /// <summary>
        /// Returns true at once when a user is already cached; otherwise it shows the login and
        /// caches the result. A cancelled or failed login returns false and leaves User null, so
        /// the next call prompts again.
        /// </summary>
        public static bool AuthenticateUser()
        {
            if (User != null)
                return true;

            brimelio.FiscalPOS.Model.Model.User authenticateUser = UI.Views.UserLoginView.ValidateUser();
            if (authenticateUser == null)
                return false;
            User = authenticateUser;
            return true;
        }
        public static string ApplicationPath
        {
            get { return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location); }
        }

        /// <summary>
        /// Both are settable by any code; ActivateServicePassword compares ECRModel against the
        /// excluded device list.
        /// </summary>
        public static DeviceStatusCodeType[] DeviceStatus { get; set; }
        public static string ECRModel { get; set; }

        #endregion

        #region Static Methods

        /// <summary>
        /// Null callbacks are ignored, and any exception is logged rather than rethrown, so the
        /// caller cannot tell success from failure.
        /// </summary>
        public static void InvokeSafe(Action callback)
        {
            try
            {
                if (callback != null)
                    callback();
            }
            catch (Exception ex)
            {
                Audit.ToLog(ex);
            }
        }

        /// <summary>
        /// Deep-copies by writing source to memory with DataContractSerializer and reading it back.
        /// Rewinding Position to 0 is required, or ReadObject would start at the end of the stream.
        /// T must be serializable by that serializer.
        /// </summary>
        public static T Clone<T>(T source)
        {
            DataContractSerializer serializer = new DataContractSerializer(typeof(T));
            using (MemoryStream ms = new MemoryStream())
            {
                serializer.WriteObject(ms, source);

                ms.Position = 0;
                return (T)serializer.ReadObject(ms);
            }
        }

        public static void ShowErrorMessage(Exception ex)
        {
            // A logging failure is swallowed so the message box still appears.
            try
            {
                Audit.ToLog(ex.ToString());
            }
            catch
            {
            }
            XMessage.Show(ex.Message);
        }

        /// <summary>
        /// Logs the full exception text but shows only ex.Message, as a notification on the main
        /// page rather than a dialog.
        /// </summary>
        public static void ShowErrorNotification(Exception ex)
        {
            Audit.ToLog(ex.ToString());
            Program.MainPage.InvokeSafe(mainpage => { mainpage.ShowNotification(true, ex.Message); });
        }

        public static string GetServiceReponseMessage(ResponseCode responseCode)
        {
            // A message from the service takes precedence; a local text is chosen by code only
            // when it is empty. CROffline, CRVATFault and CRDateTimeFault get fixed texts: printer
            // off or bad connection settings, VAT rates not matching, and dates not matching.
            // Every other code returns the original message, which may be null or empty.
            string message = responseCode.Message;
            if (string.IsNullOrEmpty(message))
            {
                switch (responseCode.Code)
                {
                    case ResponseCodeType.NoError:
                    case ResponseCodeType.DeviceUsedByMe:
                    case ResponseCodeType.DeviceInUse:
                        break;
                    case ResponseCodeType.CROffline:
                        message = "Imprimanta este oprita / setarile de conectare sunt incorecte.";
                        break;
                    case ResponseCodeType.CRVATFault:
                        message = "Cotele de TVA ale sistemului nu corespund cu cele ale imprimantei.";
                        break;
                    case ResponseCodeType.CRDateTimeFault:
                        message = "Data sistemului nu este egala cu cea a imprimantei.";
                        break;
                    default:
                        break;
                }
            }
            return message;
        }

        public static void ResizeImage(ButtonX control, int size = 48)
        {
            if (control.Image == null)
                return;
        }

        public static int PaperColumnsCount { get; set; }

        #region Culture Properties

        /// <summary>
        /// Built once on first read and cached; AbbreviatedMonthNames needs 13 entries, the last empty,
        /// because the 13-month calendar slot must be present.
        /// </summary>
        public static CultureInfo CurrentCulture
        {
            get
            {
                if (currentCulture == null)
                {
                    string[] monthNames = { "Ian.", "Feb.", "Mar.", "Apr.", "Mai", "Iun.", "Iul.", "Aug.", "Sept.", "Oct.", "Noi.", "Dec.", "" };
                    // CreateSpecificCulture returns a writable culture, which is why its
                    // AbbreviatedMonthNames can be replaced.
                    currentCulture = CultureInfo.CreateSpecificCulture("ro-RO");
                    currentCulture.DateTimeFormat.AbbreviatedMonthNames = monthNames;
                }
                return currentCulture;
            }
        }

        #endregion

        #endregion

        #region Form Events
          
        public static void TitleBarMouseDown(IWin32Window owner = null)
        {
            try
            {
                ReleaseCapture();
            }
            catch (EntryPointNotFoundException)
            {
                // Mono has no ReleaseCapture; its SendMessage below still starts the move.
            }
            // Without an owner, the main window is the one moved.
            if (owner == null)
                owner = Program.MainPage;
            SendMessage(owner.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
        }

        #endregion

        #region IO Methods

        public static string BrowseForFile(string fileExtension)
        {
            // Returns an empty string on cancel or on any error; an error is shown to the user
            // first.
            string fileName = "";
            try
            {
                // For fileExtension xml the filter becomes xml files(*.xml)|*.xml, so only that
                // extension is listed. The dialog starts in Settings.FolderDefaultPath but does
                // not update it.
                OpenFileDialog openFileDialog = new OpenFileDialog
                {
                    AddExtension = true,
                    InitialDirectory = Settings.FolderDefaultPath,
                    RestoreDirectory = true,
                    Title = "Selectati fisierul",
                    DefaultExt = fileExtension,
                    Filter = string.Format("{0} files(*.{0})|*.{0}", fileExtension),
                    FilterIndex = 1,
                    CheckFileExists = true,
                    CheckPathExists = true,
                    Multiselect = false
                };
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    fileName = openFileDialog.FileName;
                }
            }
            catch (Exception ex)
            {
                Static.ShowErrorMessage(ex);
            }
            return fileName;
        }

        public static string BrowseForFolder()
        {
            string folder = "";
            try
            {
                FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
                folderBrowserDialog.Description = "Selectati folder";
                folderBrowserDialog.ShowNewFolderButton = true;
                folderBrowserDialog.SelectedPath = Settings.FolderDefaultPath;
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                {
                    folder = folderBrowserDialog.SelectedPath;
                    // The chosen folder is saved as the new default, so the next file or folder
                    // dialog starts there.
                    Settings.FolderDefaultPath = folderBrowserDialog.SelectedPath;
                    Settings.SetSettings();
                }
            }
            catch (Exception ex)
            {
                Static.ShowErrorMessage(ex);
            }
            return folder;
        }

        #region JSON Methods

        /// <summary>
        /// DefaultValueHandling.Ignore drops members equal to their type's default (0, false,
        /// null), so the receiving side must treat a missing member as that default.
        /// </summary>
        public static string SerializeObject(object value)
        {
            var settings = new JsonSerializerSettings
            {
                DefaultValueHandling = DefaultValueHandling.Ignore
            };

            return JsonConvert.SerializeObject(value, settings);
        }

        #endregion

        #endregion

        public static void ShowContextMenu(Control control, ContextMenuStrip menu)
        {
            if (control == null || menu == null)
                return;
            // Opens below the control unless the menu would pass the bottom of the screen's
            // working area, in which case it opens above. Example: control bottom at screen Y 900,
            // menu 200 tall, working area ending at 1040. Since 1100 exceeds 1040, the menu opens
            // at (0,-200).
            if (control.PointToScreen(new Point(0, control.Height)).Y + menu.Size.Height > Screen.FromControl(control).WorkingArea.Bottom)
                menu.Show(control, new Point(0, -menu.Size.Height));
            else
                menu.Show(control, new Point(0, control.Height));
        }
        public  async static Task<bool> ActivateServicePassword()
        {
            bool activated = false;
            // Devices listed in ExcludedFiscalDevices skip the prompt and count as activated.
            if (Settings.ExcludedFiscalDevices != null && Settings.ExcludedFiscalDevices.Contains(Static.ECRModel))
                return true;
            var result = InputDialogView<string>.ShowView<string>(new TextControl { IsPassword = true }, "Activare parola service", "Introduceti parola de service.", true, true);
            // A cancelled dialog or an empty password returns false without calling the service.
            if (result.DialogResult == DialogResult.OK && !string.IsNullOrEmpty(result.Result))
            {
                Service service = new Service() { ServicePassword = result.Result, ActivateServicePassword = true };
                var response = await RemoteService.Instance.ServiceCallAsync<Model.Request.SystemConfigResponse>(DriverCommandType.SystemConfig,  SerializeObject(new SystemConfigArgument() { ArgumentType = SystemConfigArgumentType.ServiceActivatePassword, Service = service }));
                // Success is read as a non-null response whose Service part is null; a null
                // response counts as failure.
                if (response != null && response.Service == null)
                    activated = true;
            }

            return activated;
        }

        /// <summary>
        /// Chooses between the two masks stored in application settings according to VAT
        /// registration.
        /// </summary>
        public static string GetFiscalizationMask(bool vatRegistered)
        {
            string mask = string.Empty;
            if (vatRegistered)
                mask = Properties.Settings.Default.FiscalizationMaskVatRegistered;
            else
                mask = Properties.Settings.Default.FiscalizationMaskNotVatRegistered;
            return mask;
        }

        public static DateTime DateWithEndTime(DateTime value)
        {
            // Truncates to midnight and adds 23:59:59, so a 14:10 input becomes 23:59:59 of the
            // same day, with milliseconds left at 0.
            var result = value.Date;

            result = result.AddHours(23);
            result = result.AddMinutes(59);
            result = result.AddSeconds(59);

            return result;
        }
    }

    public class TaskHelper<T>
    {
        /// <summary>
        /// Runs on a thread-pool task and always completes with default(T). Exceptions from the
        /// action are caught and shown rather than faulting the task.
        /// </summary>
        public static Task<T> Execute(Action action)
        {
            return Task.Factory.StartNew(
                () =>
                {
                    try
                    {
                        if (action != null)
                            action();
                    }
                    catch (Exception ex)
                    {
                        Static.ShowErrorMessage(ex);
                    }

                    return default(T);
                });
        }

        /// <summary>
        /// Returns func's result, or default(T) when func is null or throws, so callers cannot tell
        /// a failure from a genuine default value.
        /// </summary>
        public static Task<T> Execute(Func<T> func)
        {
            return Task.Factory.StartNew(
                () =>
                {
                    T result = default(T);
                    try
                    {
                        if (func != null)
                            result = func();
                    }
                    catch (Exception ex)
                    {
                        Static.ShowErrorMessage(ex);
                    }

                    return result;
                });
        }

    }

    public static class XMessage
    {
        /// <summary>
        /// Prefers the current view only once its window handle exists; otherwise the main page
        /// becomes the owner.
        /// </summary>
        private static Form ActiveView()
        {
            Form windowsForm;
            if (Program.ActiveView != null && Program.ActiveView.IsHandleCreated)
                windowsForm = Program.ActiveView;
            else
                windowsForm = Program.MainPage;

            return windowsForm;
        }
        public static void Show(string text)
        {
            ActiveView().InvokeSafe(
                    f =>
                    {
                        // A disposed owner falls back to an ownerless message box.
                        if (f != null && !f.IsDisposed)
                            MessageBox.Show(f, text,"", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        else
                            MessageBox.Show(text, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    });
        }
        public static void Show(string text, string caption)
        {
            ActiveView().InvokeSafe(
                    f =>
                    {
                        if (f != null && !f.IsDisposed)
                            MessageBox.Show(f, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        else
                            MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    });
        }
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return ActiveView().InvokeSafe(() =>
            {
                return MessageBox.Show(Program.MainPage, text, caption, buttons);
            });
        }
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return ActiveView().InvokeSafe(() =>
            {
                return MessageBox.Show(ActiveView(), text, caption, buttons, icon);
            });
        }
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return ActiveView().InvokeSafe(() =>
            {
                return MessageBox.Show(ActiveView(), text, caption, buttons, icon, defaultButton);
            });
        }
        public static void Show(Exception exception)
        {
            ActiveView().InvokeSafe(
                    f =>
                    {
                        // A null exception shows nothing. Otherwise the full ToString text, stack
                        // trace included, is shown under the caption Eroare.
                        if (exception == null)
                            return;
                        if (f != null && !f.IsDisposed)
                            MessageBox.Show(f, exception.ToString(), "Eroare", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        else
                            MessageBox.Show(exception.ToString(), "Eroare", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    });
        }
    }
}
