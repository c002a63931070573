/*
 * A dashboard user control for a fiscal point-of-sale screen. It shows the system and printer
 * clocks, fiscalization details, the printer profile and the state of a background service and its
 * queue. Buttons and menu entries either run commands on a DashboardViewModel or call Action
 * callbacks that the host assigns. The view model reports changes through PropertyChanged, and the
 * handler sends each property name to a method that updates the matching labels through
 * InvokeSafe. The host must await LoadData to fill the view. When the handle is destroyed, the
 * view unsubscribes from the view model, disposes it and sets it to null.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.Model.Request;
using brimelio.FiscalPOS.UI.Controls;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.Properties;
using brimelio.FiscalPOS.UI.ViewModels;
using ButtonX = brimelio.FiscalPOS.UI.Controls.ButtonX;

namespace brimelio.FiscalPOS.UI.Views
{
    public class DashboardView : UserControl
    {
        /// <summary>
        /// Drop-down menu built by InitMenuButton. The menu handlers check it for null before
        /// hiding it, so the menu closes before their action runs.
        /// </summary>
        private ToolStripDropDown menu;

        private IContainer components;
        private Panel pnlClock;
        private Label lblPrinterClock;
        private Label lblSystemClock;
        private Label label2;
        private Label label1;
        private EllipseButtonX btnReports;
        private EllipseButtonX btnXReport;
        private EllipseButtonX btnCloseDay;
        private ButtonX btnUpdatePrinterClock;
        private Panel pnlClockLabel;
        private Label label9;
        private Panel pnlTop;
        private ButtonX btnClose;
        private ButtonX btnMenu;
        private Label lblTitle;
        private Panel pnlFooter;
        private Label lblServiceQueueStatus;
        private SwitchX swServiceQueueStatus;
        private ButtonX btnNotificationLog;
        private ButtonX btnMaximize;
        private PictureBox pictureBox1;
        private Label lblCopyright;
        private Panel panel1;
        private Label label3;
        private Label lblFiscalInfo;
        private ButtonX btnGetClocks;
        private Panel panel2;
        private Label label4;
        private Label lblDeviceProfileExpiresOn;
        private Label lblDeviceProfileActivatedOn;
        private Label lblDeviceProfileType;

        /// <summary>
        /// Host callbacks. Each one is invoked only when it is not null, so a callback left unset
        /// makes its button do nothing.
        /// </summary>
        public Action OnCloseAction { get; set; }
        public Action<OptionsViewModel.OptionEnum, ResponseCodeType?> OnOptionsAction { get; set; }
        public Action OnReportsAction { get; set; }
        public Action OnNotificationLogAction { get; set; }
        public Action OnShowAboutAction { get; set; }

        /// <summary>
        /// Created before InitializeComponent and set to null in OnHandleDestroyed. BindProfile
        /// checks for that null.
        /// </summary>
        public DashboardViewModel ViewModel { get; private set; }

        public DashboardView()
        {
            ViewModel = new DashboardViewModel();
            // This must run before the calls below, because they read controls such as pnlTop and
            // swServiceQueueStatus that only exist after this call.
            InitializeComponent();


            // Sets the switch from the queue flag before the subscription exists. ServiceState
            // then runs last in the constructor and overwrites the switch and the label, so the
            // Windows service state is what shows first.
            OnServiceQueueStatusChanged();

            ViewModel.PropertyChanged += ViewModel_PropertyChanged;

            InitMenuButton();
            BindClockValues();
            ServiceState();
        }

        /// <summary>
        /// Calls GetServiceStatus, then reads IsServiceRunning to choose the display. When the
        /// service is not running, only NotInstalled and NotRunning change the label text. Any
        /// other result turns the switch off but keeps the earlier text.
        /// </summary>
        private void ServiceState()
        {
            var resultState = ViewModel.GetServiceStatus();

            if (!ViewModel.IsServiceRunning)
            {
                swServiceQueueStatus.InvokeSafe(c => c.Checked = false);

                switch (resultState)
                {
                    case WmiHelper.ServiceStateResult.NotInstalled:
                        lblServiceQueueStatus.InvokeSafe(lbl => lbl.Text = "Serviciul nu este instalat.");
                        break;
                    case WmiHelper.ServiceStateResult.NotRunning:
                        lblServiceQueueStatus.InvokeSafe(lbl => lbl.Text = "Serviciul nu este pornit.");
                        break;
                }
            }
            else
            {
                swServiceQueueStatus.InvokeSafe(c => c.Checked = true);
                lblServiceQueueStatus.InvokeSafe(lbl => lbl.Text = "Serviciu activ.");
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }

        /// <summary>
        /// Unsubscribing comes before Dispose so the disposed view model no longer reaches this
        /// control. The null check and the null assignment keep a second handle destruction from
        /// disposing it again.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
                ViewModel.Dispose();
                ViewModel = null;
            }
            base.OnHandleDestroyed(e);
        }

        private void InitMenuButton()
        {
            // Height is taken from the control's current size. With the designer size that is 1451
            // - 108 = 1343.
            menu = new ToolStripDropDown
            {
                DropShadowEnabled = false,
                AutoClose = true,
                AutoSize = true,
                Height = Height - pnlTop.Height,
                BackColor = pnlTop.BackColor
            };
            
            // Items appear in the order they are added: Despre, Vanzare, Raport tehnic, Optiuni.
            menu.Items.Add(GetMenuItem("Despre", OnShowAbout));
            
            menu.Items.Add(GetMenuItem("Vanzare", OnShowSaleModule));
            // Hides the menu before running the diagnostic command, the same way the named
            // handlers do.
            menu.Items.Add(GetMenuItem("Raport tehnic", () =>
            {
                if (menu != null)
                    menu.Hide();
                ViewModel.FiscalDiagnosticCommand.Execute();
            }));
            menu.Items.Add(GetMenuItem("Optiuni", OnShowOptions));
         
           
            // Opens the drop-down at x 0 and y equal to the button's height, 108 in the designer,
            // so it appears just below the menu button.
            btnMenu.Click += (s, e) =>
            {
                var btn = s as ButtonX;
                menu.Show(btnMenu, 0, btn.Height);
                btnMenu.Focus();
            };
            menu.Invalidate();
        }

        /// <summary>
        /// Wraps a flat ButtonX in a ToolStripControlHost so the drop-down shows styled buttons
        /// instead of plain menu items. The left margin of 50 indents the text, and the click runs
        /// the action only when it is not null.
        /// </summary>
        private ToolStripControlHost GetMenuItem(string text, Action action)
        {
            var button = new ButtonX
            {
                FlatStyle = FlatStyle.Flat,
                Text = text,
                AutoSize = true,
                Font = new Font(Font.FontFamily, 12f, FontStyle.Bold),
                ForeColor = Color.White,
                BackColor = pnlTop.BackColor,
                TextAlign = ContentAlignment.MiddleRight,
                OriginalBackColor = pnlTop.BackColor,
                
                Margin = new Padding(50, 0, 0, 0),
                FlatAppearance = { BorderSize = 0 }
            };

            button.Click += (s, e) =>
            {
                if (action != null)
                    action();
            };

            return new ToolStripControlHost(button)
            {
                 Margin = new Padding(0, 0, 0, 0),
                 Padding = new Padding(3, 5, 3, 5),
                Dock = DockStyle.Fill,
                AutoSize = true,
                Height = 75
            };
        }

        private ToolStripControlHost GetMenuHeader(string text, Action action)
        {
            var button = new EllipseButtonX
            {
                EllipseColor = Color.FromArgb(26, 186, 255),
                Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0))),
                ForeColor = Color.White,
                HoverBorderColor = Color.White,
                NormalBorderColor = Color.White,
                UseVisualStyleBackColor = false,

                FlatStyle = FlatStyle.Flat,
                Text = text,
                AutoSize = true,
                BackColor = pnlTop.BackColor,
                TextAlign = ContentAlignment.MiddleCenter,
                
                FlatAppearance = { BorderSize = 0 }
            };

            button.Click += (s, e) =>
            {
                if (action != null)
                    action();
            };

            return new ToolStripControlHost(button)
            {
                Margin = new Padding(25, 25, 25, 50),
                Padding = new Padding(3, 3, 3, 3),
                AutoSize = false,
                Width = 200,
                Height = 200,
            };
        }

        private void OnShowOptions()
        {
            if (menu != null)
                menu.Hide();
            if (OnOptionsAction != null)
                OnOptionsAction(OptionsViewModel.OptionEnum.Options, null);
        }

        /// <summary>
        /// Fades the main form to 0.2 opacity while the login runs. The finally block restores it
        /// to 1 even if ValidateUser throws. The method stops quietly when no user is returned or
        /// there is no live receipt. A modal dialog is not disposed when it closes, so the view is
        /// disposed here after ShowDialog returns.
        /// </summary>
        private void OnShowSaleModule()
        {
            if (menu != null)
                menu.Hide();
            User user = null;
            try
            {
                Program.MainPage.InvokeSafe(f => f.Opacity = 0.2);
                user = UserLoginView.ValidateUser(null);
            }
            finally
            {
                Program.MainPage.InvokeSafe(f => f.Opacity = 1);
            }
            if (user == null) return;

            var receipt = PLUSaleViewModel.LiveReceiptInfo();
            if (receipt == null) return;

            var view = new PLUSaleView(user, receipt);
            view.ShowDialog(Program.MainPage);
            view.Dispose();
        }

        private void OnShowReports()
        {
            if (menu != null)
                menu.Hide();
            if(OnReportsAction != null)
                OnReportsAction();
        }


        /// <summary>
        /// Dispatches on property-name strings, so these must match exactly what the view model
        /// raises. Any other name is ignored.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ClockValues":
                    BindClockValues();
                    break;

                case "ServiceQueueEnabled":
                    OnServiceQueueStatusChanged();
                    break;

                case "FiscalizationInfo":
                    // A null FiscalizationInfo leaves the previous text in place.
                    if(ViewModel.FiscalizationInfo!= null)
                        lblFiscalInfo.InvokeSafe(lbl=> lbl.Text= ViewModel.FiscalizationInfo.Formatted());
                    break;

                case "Profile":
                    BindProfile();
                    break;
            }
        }

        /// <summary>
        /// Binds to the ClockValues object that is current at the time of the call. This is why it
        /// runs again whenever the view model reports ClockValues changed. It also sets the title,
        /// with Static.ECRModel appended.
        /// </summary>
        private void BindClockValues()
        {
            BindingHelper.Bind(lblSystemClock, "Text", ViewModel.ClockValues, "SystemClockString");
            BindingHelper.Bind(lblSystemClock, "ForeColor", ViewModel.ClockValues, "SystemClockColor");
            BindingHelper.Bind(lblPrinterClock, "Text", ViewModel.ClockValues, "PrinterClockString");

            lblTitle.InvokeSafe(t => t.Text = "Brimelio Fiscal POS " + Static.ECRModel);
        }

        /// <summary>
        /// The activation label changes only when StartDate has a value. Otherwise it keeps its
        /// designer text "Activat la: -.-.-". The expiry label is hidden and is not updated here.
        /// </summary>
        private void BindProfile()
        {
            if (ViewModel == null || ViewModel.Profile == null) return;
             lblDeviceProfileType.InvokeSafe(lbl => lbl.Text = "Tip: " + ViewModel.Profile.ProfileType);

            if (ViewModel.Profile.StartDate.HasValue)
                lblDeviceProfileActivatedOn.InvokeSafe(
                    lbl => lbl.Text = "Activat la: " + ViewModel.Profile.StartDate.Value.ToString("dd.MM.yyyy"));
        }

        /// <summary>
        /// Shows the queue flag, which is separate from whether the Windows service runs.
        /// ServiceState handles that case and uses a slightly different "Serviciu activ." text.
        /// </summary>
        private void OnServiceQueueStatusChanged()
        {
            if (ViewModel.ServiceQueueEnabled)
            {
                swServiceQueueStatus.InvokeSafe(c => c.Checked =true);
                lblServiceQueueStatus.InvokeSafe(lbl => lbl.Text = "Serviciu activ");
            }
            else
            {
                swServiceQueueStatus.InvokeSafe(c => c.Checked = false);
              lblServiceQueueStatus.InvokeSafe(lbl => lbl.Text = "Serviciul este inactiv. Imprimanta necesita actiune din partea utilizatorului!");
            }
        }

        private void BtnCloseDay_Click(object sender, EventArgs e)
        {
            // A Z report is the closing-the-day report. The X report below uses the same
            // command.
            ViewModel.DailyReportCommand.Execute(CurrentBusinessDayReportType.Z);
        }

        private void BtnXReport_Click(object sender, EventArgs e)
        {
            ViewModel.DailyReportCommand.Execute(CurrentBusinessDayReportType.X);
        }

        private void btnUpdatePrinterClock_Click(object sender, EventArgs e)
        {
            ViewModel.SetClockValuesCommand.Execute();
        }

        /// <summary>
        /// Passes the host's completion callback straight to the view model and finishes when the
        /// view model's load finishes.
        /// </summary>
        public async Task LoadData(Action<bool> onLoadComplete)
        {
            await ViewModel.LoadData(onLoadComplete);
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            if (OnCloseAction != null)
                OnCloseAction();
        }

        /// <summary>
        /// The title panel and the title label both start a window drag through
        /// Static.TitleBarMouseDown.
        /// </summary>
        private void PnlTop_MouseDown(object sender, MouseEventArgs e)
        {
            Static.TitleBarMouseDown();
        }

        private void btnReports_Click(object sender, EventArgs e)
        {
            OnShowReports();
        }

        private void lblTitle_MouseDown(object sender, MouseEventArgs e)
        {
            Static.TitleBarMouseDown();
        }

        /// <summary>
        /// Acts only when the switch is off. If the service is running, it enables the queue. If
        /// not, it starts the service, waits 500 ms on the calling thread and then rereads the
        /// state with ServiceState. MouseUp then sets the switch again from IsServiceRunning.
        /// </summary>
        private void swServiceQueueStatus_MouseDown(object sender, MouseEventArgs e)
        {
            var sw = sender as SwitchX;
            if (sw == null) return;

            if(!sw.Checked)
            {
                if (ViewModel.IsServiceRunning)
                    ViewModel.EnableQueueCommand.Execute();
                else
                {
                    ViewModel.StartService();
                    Thread.Sleep(500);
                    ServiceState();
                }
            }
        }

        /// <summary>
        /// Puts the switch back on after a click while the service runs, so the user cannot turn it
        /// off here; after a start that failed it stays off, as ServiceState set it. Otherwise it
        /// shows off only when the view model sets it.
        /// </summary>
        private void swServiceQueueStatus_MouseUp(object sender, MouseEventArgs e)
        {
            var sw = sender as SwitchX;
            if (sw == null) return;

            sw.Checked = ViewModel.IsServiceRunning;
        }

        private void btnNotificationLog_Click(object sender, EventArgs e)
        {
            if(OnNotificationLogAction != null)
                OnNotificationLogAction();
        }

        private void OnShowAbout()
        {
            if (menu != null)
                menu.Hide();
            if (OnShowAboutAction != null)
                OnShowAboutAction();
        }
        
        private void ChangeWindowStateEvent(object sender, EventArgs e)
        {
            ChangeWindowState();
        }

        /// <summary>
        /// Switches between Normal and Maximized and swaps the button icon to match. A Minimized
        /// window is left unchanged. btnMaximize is hidden by the designer, so in practice a
        /// double-click on the title panel or label triggers this.
        /// </summary>
        private void ChangeWindowState()
        {
            switch (Program.MainPage.WindowState)
            {
                case FormWindowState.Normal:
                    Program.MainPage.WindowState = FormWindowState.Maximized;
                    btnMaximize.Image = Resources.ic_aspect_ratio_in;
                    break;
                case FormWindowState.Maximized:
                    Program.MainPage.WindowState = FormWindowState.Normal;
                    btnMaximize.Image = Resources.ic_aspect_ratio32;
                    break;
            }
        }

        private void btnGetClocks_Click(object sender, EventArgs e)
        {
            ViewModel.GetSystemInfoCommand.Execute();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. Each SuspendLayout has a matching ResumeLayout, and BeginInit has a
        /// matching EndInit. Label texts such as the clock strings and "Tip: 0" are placeholders
        /// that the bindings and view-model updates replace.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(DashboardView));
            this.pnlClock = new Panel();
            this.btnGetClocks = new ButtonX();
            this.pnlClockLabel = new Panel();
            this.label9 = new Label();
            this.btnUpdatePrinterClock = new ButtonX();
            this.lblPrinterClock = new Label();
            this.lblSystemClock = new Label();
            this.label2 = new Label();
            this.label1 = new Label();
            this.pnlTop = new Panel();
            this.btnMaximize = new ButtonX();
            this.lblTitle = new Label();
            this.btnClose = new ButtonX();
            this.btnMenu = new ButtonX();
            this.pnlFooter = new Panel();
            this.btnNotificationLog = new ButtonX();
            this.lblCopyright = new Label();
            this.swServiceQueueStatus = new SwitchX();
            this.lblServiceQueueStatus = new Label();
            this.pictureBox1 = new PictureBox();
            this.panel1 = new Panel();
            this.label3 = new Label();
            this.lblFiscalInfo = new Label();
            this.btnReports = new EllipseButtonX();
            this.btnXReport = new EllipseButtonX();
            this.btnCloseDay = new EllipseButtonX();
            this.panel2 = new Panel();
            this.lblDeviceProfileExpiresOn = new Label();
            this.lblDeviceProfileActivatedOn = new Label();
            this.lblDeviceProfileType = new Label();
            this.label4 = new Label();
            this.pnlClock.SuspendLayout();
            this.pnlClockLabel.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.pnlFooter.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlClock
            // 
            this.pnlClock.BackColor = Color.White;
            this.pnlClock.BorderStyle = BorderStyle.FixedSingle;
            this.pnlClock.Controls.Add(this.btnGetClocks);
            this.pnlClock.Controls.Add(this.pnlClockLabel);
            this.pnlClock.Controls.Add(this.btnUpdatePrinterClock);
            this.pnlClock.Controls.Add(this.lblPrinterClock);
            this.pnlClock.Controls.Add(this.lblSystemClock);
            this.pnlClock.Controls.Add(this.label2);
            this.pnlClock.Controls.Add(this.label1);
            this.pnlClock.Location = new Point(48, 406);
            this.pnlClock.Margin = new Padding(5, 5, 5, 5);
            this.pnlClock.Name = "pnlClock";
            this.pnlClock.Size = new Size(1241, 335);
            this.pnlClock.TabIndex = 8;
            // 
            // btnGetClocks
            // 
            this.btnGetClocks.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.btnGetClocks.BackColor = Color.FromArgb(0, 107, 153);
            this.btnGetClocks.FlatAppearance.BorderSize = 0;
            this.btnGetClocks.FlatStyle = FlatStyle.Flat;
            this.btnGetClocks.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnGetClocks.ForeColor = Color.White;
            this.btnGetClocks.IsToggled = false;
            this.btnGetClocks.Location = new Point(25, 206);
            this.btnGetClocks.Margin = new Padding(5, 5, 5, 5);
            this.btnGetClocks.Name = "btnGetClocks";
            this.btnGetClocks.OriginalBackColor = Color.FromArgb(0, 107, 153);
            this.btnGetClocks.Size = new Size(532, 112);
            this.btnGetClocks.TabIndex = 6;
            this.btnGetClocks.TabStop = false;
            this.btnGetClocks.Text = "Citeste ceasurile";
            this.btnGetClocks.ToggleColor = Color.White;
            this.btnGetClocks.UseVisualStyleBackColor = false;
            this.btnGetClocks.Click += new EventHandler(this.btnGetClocks_Click);
            // 
            // pnlClockLabel
            // 
            this.pnlClockLabel.BackColor = Color.White;
            this.pnlClockLabel.Controls.Add(this.label9);
            this.pnlClockLabel.ForeColor = Color.FromArgb(0, 161, 230);
            this.pnlClockLabel.Location = new Point(5, 6);
            this.pnlClockLabel.Margin = new Padding(5, 5, 5, 5);
            this.pnlClockLabel.Name = "pnlClockLabel";
            this.pnlClockLabel.Size = new Size(802, 60);
            this.pnlClockLabel.TabIndex = 5;
            // 
            // label9
            // 
            this.label9.BackColor = Color.Transparent;
            this.label9.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label9.ForeColor = Color.Black;
            this.label9.Location = new Point(34, 0);
            this.label9.Margin = new Padding(5, 0, 5, 0);
            this.label9.Name = "label9";
            this.label9.Size = new Size(1204, 60);
            this.label9.TabIndex = 1;
            this.label9.Text = "CEAS";
            this.label9.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btnUpdatePrinterClock
            // 
            this.btnUpdatePrinterClock.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.btnUpdatePrinterClock.BackColor = Color.FromArgb(0, 107, 153);
            this.btnUpdatePrinterClock.FlatAppearance.BorderSize = 0;
            this.btnUpdatePrinterClock.FlatStyle = FlatStyle.Flat;
            this.btnUpdatePrinterClock.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnUpdatePrinterClock.ForeColor = Color.White;
            this.btnUpdatePrinterClock.IsToggled = false;
            this.btnUpdatePrinterClock.Location = new Point(581, 206);
            this.btnUpdatePrinterClock.Margin = new Padding(5, 5, 5, 5);
            this.btnUpdatePrinterClock.Name = "btnUpdatePrinterClock";
            this.btnUpdatePrinterClock.OriginalBackColor = Color.FromArgb(0, 107, 153);
            this.btnUpdatePrinterClock.Size = new Size(636, 112);
            this.btnUpdatePrinterClock.TabIndex = 4;
            this.btnUpdatePrinterClock.TabStop = false;
            this.btnUpdatePrinterClock.Text = "Actualizeaza ceasul imprimantei";
            this.btnUpdatePrinterClock.ToggleColor = Color.White;
            this.btnUpdatePrinterClock.UseVisualStyleBackColor = false;
            this.btnUpdatePrinterClock.Click += new EventHandler(this.btnUpdatePrinterClock_Click);
            // 
            // lblPrinterClock
            // 
            this.lblPrinterClock.AutoSize = true;
            this.lblPrinterClock.BackColor = Color.White;
            this.lblPrinterClock.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblPrinterClock.ForeColor = Color.Black;
            this.lblPrinterClock.Location = new Point(500, 136);
            this.lblPrinterClock.Margin = new Padding(5, 0, 5, 0);
            this.lblPrinterClock.Name = "lblPrinterClock";
            this.lblPrinterClock.Size = new Size(373, 54);
            this.lblPrinterClock.TabIndex = 3;
            this.lblPrinterClock.Text = "13:12:00 17.Jan";
            // 
            // lblSystemClock
            // 
            this.lblSystemClock.AutoSize = true;
            this.lblSystemClock.BackColor = Color.White;
            this.lblSystemClock.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblSystemClock.ForeColor = Color.Black;
            this.lblSystemClock.Location = new Point(500, 68);
            this.lblSystemClock.Margin = new Padding(5, 0, 5, 0);
            this.lblSystemClock.Name = "lblSystemClock";
            this.lblSystemClock.Size = new Size(373, 54);
            this.lblSystemClock.TabIndex = 2;
            this.lblSystemClock.Text = "13:12:00 17.Jan";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = Color.White;
            this.label2.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = Color.Black;
            this.label2.Location = new Point(34, 141);
            this.label2.Margin = new Padding(5, 0, 5, 0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(390, 46);
            this.label2.TabIndex = 1;
            this.label2.Text = "Ceasul imprimantei:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.White;
            this.label1.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = Color.Black;
            this.label1.Location = new Point(34, 73);
            this.label1.Margin = new Padding(5, 0, 5, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(361, 46);
            this.label1.TabIndex = 0;
            this.label1.Text = "Ceasul sistemului:";
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = Color.FromArgb(0, 107, 153);
            this.pnlTop.Controls.Add(this.btnMaximize);
            this.pnlTop.Controls.Add(this.lblTitle);
            this.pnlTop.Controls.Add(this.btnClose);
            this.pnlTop.Controls.Add(this.btnMenu);
            this.pnlTop.Dock = DockStyle.Top;
            this.pnlTop.Location = new Point(0, 0);
            this.pnlTop.Margin = new Padding(5, 5, 5, 5);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new Size(1820, 108);
            this.pnlTop.TabIndex = 10;
            this.pnlTop.DoubleClick += new EventHandler(this.ChangeWindowStateEvent);
            this.pnlTop.MouseDown += new MouseEventHandler(this.PnlTop_MouseDown);
            // 
            // btnMaximize
            // 
            this.btnMaximize.BackColor = Color.FromArgb(0, 107, 153);
            this.btnMaximize.Dock = DockStyle.Right;
            this.btnMaximize.FlatAppearance.BorderSize = 0;
            this.btnMaximize.FlatStyle = FlatStyle.Flat;
            this.btnMaximize.Font = new Font("Microsoft Sans Serif", 22F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnMaximize.ForeColor = Color.White;
            this.btnMaximize.Image = Resources.ic_aspect_ratio32;
            this.btnMaximize.IsToggled = false;
            this.btnMaximize.Location = new Point(1572, 0);
            this.btnMaximize.Margin = new Padding(5, 5, 5, 5);
            this.btnMaximize.Name = "btnMaximize";
            this.btnMaximize.OriginalBackColor = Color.FromArgb(0, 107, 153);
            this.btnMaximize.Size = new Size(124, 108);
            this.btnMaximize.TabIndex = 30;
            this.btnMaximize.TabStop = false;
            this.btnMaximize.ToggleColor = Color.White;
            this.btnMaximize.UseVisualStyleBackColor = false;
            this.btnMaximize.Visible = false;
            this.btnMaximize.Click += new EventHandler(this.ChangeWindowStateEvent);
            // 
            // lblTitle
            // 
            this.lblTitle.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblTitle.BackColor = Color.Transparent;
            this.lblTitle.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.ForeColor = Color.White;
            this.lblTitle.Location = new Point(135, 6);
            this.lblTitle.Margin = new Padding(5, 0, 5, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(1426, 96);
            this.lblTitle.TabIndex = 27;
            this.lblTitle.Text = "Brimelio Fiscal POS";
            this.lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            this.lblTitle.DoubleClick += new EventHandler(this.ChangeWindowStateEvent);
            this.lblTitle.MouseDown += new MouseEventHandler(this.lblTitle_MouseDown);
            // 
            // btnClose
            // 
            this.btnClose.BackColor = Color.FromArgb(0, 107, 153);
            this.btnClose.Dock = DockStyle.Right;
            this.btnClose.FlatAppearance.BorderSize = 0;
            this.btnClose.FlatStyle = FlatStyle.Flat;
            this.btnClose.Font = new Font("Microsoft Sans Serif", 22F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnClose.ForeColor = Color.White;
            this.btnClose.IsToggled = false;
            this.btnClose.Location = new Point(1696, 0);
            this.btnClose.Margin = new Padding(5, 5, 5, 5);
            this.btnClose.Name = "btnClose";
            this.btnClose.OriginalBackColor = Color.FromArgb(0, 107, 153);
            this.btnClose.Size = new Size(124, 108);
            this.btnClose.TabIndex = 1;
            this.btnClose.TabStop = false;
            this.btnClose.Text = "X";
            this.btnClose.ToggleColor = Color.White;
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += new EventHandler(this.BtnClose_Click);
            // 
            // btnMenu
            // 
            this.btnMenu.BackColor = Color.FromArgb(0, 107, 153);
            this.btnMenu.Dock = DockStyle.Left;
            this.btnMenu.FlatAppearance.BorderSize = 0;
            this.btnMenu.FlatStyle = FlatStyle.Flat;
            this.btnMenu.ForeColor = Color.White;
            this.btnMenu.Image = Resources.ic_menu;
            this.btnMenu.IsToggled = false;
            this.btnMenu.Location = new Point(0, 0);
            this.btnMenu.Margin = new Padding(5, 5, 5, 5);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.OriginalBackColor = Color.FromArgb(0, 107, 153);
            this.btnMenu.Size = new Size(124, 108);
            this.btnMenu.TabIndex = 0;
            this.btnMenu.TabStop = false;
            this.btnMenu.ToggleColor = Color.White;
            this.btnMenu.UseVisualStyleBackColor = false;
            // 
            // pnlFooter
            // 
            this.pnlFooter.BackColor = Color.FromArgb(0, 107, 153);
            this.pnlFooter.Controls.Add(this.btnNotificationLog);
            this.pnlFooter.Controls.Add(this.lblCopyright);
            this.pnlFooter.Controls.Add(this.swServiceQueueStatus);
            this.pnlFooter.Controls.Add(this.lblServiceQueueStatus);
            this.pnlFooter.Dock = DockStyle.Bottom;
            this.pnlFooter.ForeColor = Color.White;
            this.pnlFooter.Location = new Point(0, 1319);
            this.pnlFooter.Margin = new Padding(5, 5, 5, 5);
            this.pnlFooter.Name = "pnlFooter";
            this.pnlFooter.Size = new Size(1820, 132);
            this.pnlFooter.TabIndex = 11;
            // 
            // btnNotificationLog
            // 
            this.btnNotificationLog.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnNotificationLog.BackColor = Color.FromArgb(0, 107, 153);
            this.btnNotificationLog.FlatAppearance.BorderSize = 0;
            this.btnNotificationLog.FlatStyle = FlatStyle.Flat;
            this.btnNotificationLog.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnNotificationLog.ForeColor = Color.White;
            this.btnNotificationLog.Image = Resources.ic_announcement32;
            this.btnNotificationLog.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnNotificationLog.IsToggled = false;
            this.btnNotificationLog.Location = new Point(34, 0);
            this.btnNotificationLog.Margin = new Padding(5, 5, 5, 5);
            this.btnNotificationLog.Name = "btnNotificationLog";
            this.btnNotificationLog.OriginalBackColor = Color.FromArgb(0, 107, 153);
            this.btnNotificationLog.Size = new Size(274, 77);
            this.btnNotificationLog.TabIndex = 30;
            this.btnNotificationLog.TabStop = false;
            this.btnNotificationLog.Text = "Notificari";
            this.btnNotificationLog.TextAlign = ContentAlignment.MiddleRight;
            this.btnNotificationLog.ToggleColor = Color.White;
            this.btnNotificationLog.UseVisualStyleBackColor = false;
            this.btnNotificationLog.Click += new EventHandler(this.btnNotificationLog_Click);
            // 
            // lblCopyright
            // 
            this.lblCopyright.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.lblCopyright.BackColor = Color.Transparent;
            this.lblCopyright.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblCopyright.ForeColor = Color.White;
            this.lblCopyright.Location = new Point(39, 74);
            this.lblCopyright.Margin = new Padding(5, 0, 5, 0);
            this.lblCopyright.Name = "lblCopyright";
            this.lblCopyright.Size = new Size(731, 51);
            this.lblCopyright.TabIndex = 31;
            this.lblCopyright.Text = "Copyright © Brimelio Technology SRL";
            this.lblCopyright.TextAlign = ContentAlignment.BottomLeft;
            // 
            // swServiceQueueStatus
            // 
            this.swServiceQueueStatus.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.swServiceQueueStatus.AutoSize = true;
            this.swServiceQueueStatus.Location = new Point(1581, 25);
            this.swServiceQueueStatus.Margin = new Padding(5, 5, 5, 5);
            this.swServiceQueueStatus.Name = "swServiceQueueStatus";
            this.swServiceQueueStatus.Padding = new Padding(9, 8, 9, 8);
            this.swServiceQueueStatus.Size = new Size(185, 52);
            this.swServiceQueueStatus.TabIndex = 29;
            this.swServiceQueueStatus.Text = "switchX1";
            this.swServiceQueueStatus.UseVisualStyleBackColor = true;
            this.swServiceQueueStatus.MouseDown += new MouseEventHandler(this.swServiceQueueStatus_MouseDown);
            this.swServiceQueueStatus.MouseUp += new MouseEventHandler(this.swServiceQueueStatus_MouseUp);
            // 
            // lblServiceQueueStatus
            // 
            this.lblServiceQueueStatus.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.lblServiceQueueStatus.BackColor = Color.Transparent;
            this.lblServiceQueueStatus.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblServiceQueueStatus.ForeColor = Color.White;
            this.lblServiceQueueStatus.Location = new Point(348, 0);
            this.lblServiceQueueStatus.Margin = new Padding(5, 0, 5, 0);
            this.lblServiceQueueStatus.Name = "lblServiceQueueStatus";
            this.lblServiceQueueStatus.Size = new Size(1212, 85);
            this.lblServiceQueueStatus.TabIndex = 28;
            this.lblServiceQueueStatus.TextAlign = ContentAlignment.MiddleRight;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.InitialImage = ((Image)(resources.GetObject("pictureBox1.InitialImage")));
            this.pictureBox1.Location = new Point(48, 133);
            this.pictureBox1.Margin = new Padding(0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(1243, 259);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 12;
            this.pictureBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.BorderStyle = BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.lblFiscalInfo);
            this.panel1.Location = new Point(46, 752);
            this.panel1.Margin = new Padding(5, 5, 5, 5);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(1241, 388);
            this.panel1.TabIndex = 14;
            // 
            // label3
            // 
            this.label3.BackColor = Color.Transparent;
            this.label3.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = Color.Black;
            this.label3.Location = new Point(34, 6);
            this.label3.Margin = new Padding(5, 0, 5, 0);
            this.label3.Name = "label3";
            this.label3.Size = new Size(1191, 60);
            this.label3.TabIndex = 15;
            this.label3.Text = "INFORMATII FISCALE";
            this.label3.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblFiscalInfo
            // 
            this.lblFiscalInfo.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblFiscalInfo.Location = new Point(34, 82);
            this.lblFiscalInfo.Margin = new Padding(5, 0, 5, 0);
            this.lblFiscalInfo.Name = "lblFiscalInfo";
            this.lblFiscalInfo.Size = new Size(1184, 287);
            this.lblFiscalInfo.TabIndex = 14;
            this.lblFiscalInfo.Text = "Informatii fiscalizare";
            // 
            // btnReports
            // 
            this.btnReports.AllowFocus = true;
            this.btnReports.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.btnReports.BorderRadius = 30;
            this.btnReports.Cursor = Cursors.Hand;
            this.btnReports.EllipseColor = Color.FromArgb(0, 107, 153);
            this.btnReports.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnReports.ForeColor = Color.White;
            this.btnReports.HoverBorderColor = Color.White;
            this.btnReports.Location = new Point(1356, 930);
            this.btnReports.Margin = new Padding(5, 5, 5, 5);
            this.btnReports.Name = "btnReports";
            this.btnReports.NormalBorderColor = Color.White;
            this.btnReports.ShortcutKey = Keys.None;
            this.btnReports.Size = new Size(409, 356);
            this.btnReports.TabIndex = 7;
            this.btnReports.Text = "Rapoarte";
            this.btnReports.UseVisualStyleBackColor = false;
            this.btnReports.Click += new EventHandler(this.btnReports_Click);
            // 
            // btnXReport
            // 
            this.btnXReport.AllowFocus = true;
            this.btnXReport.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.btnXReport.BorderRadius = 30;
            this.btnXReport.Cursor = Cursors.Hand;
            this.btnXReport.EllipseColor = Color.FromArgb(0, 107, 153);
            this.btnXReport.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnXReport.ForeColor = Color.White;
            this.btnXReport.HoverBorderColor = Color.White;
            this.btnXReport.Location = new Point(1356, 532);
            this.btnXReport.Margin = new Padding(5, 5, 5, 5);
            this.btnXReport.Name = "btnXReport";
            this.btnXReport.NormalBorderColor = Color.White;
            this.btnXReport.ShortcutKey = Keys.None;
            this.btnXReport.Size = new Size(409, 356);
            this.btnXReport.TabIndex = 6;
            this.btnXReport.Text = "Raport X";
            this.btnXReport.UseVisualStyleBackColor = false;
            this.btnXReport.Click += new EventHandler(this.BtnXReport_Click);
            // 
            // btnCloseDay
            // 
            this.btnCloseDay.AllowFocus = true;
            this.btnCloseDay.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.btnCloseDay.BorderRadius = 30;
            this.btnCloseDay.Cursor = Cursors.Hand;
            this.btnCloseDay.EllipseColor = Color.FromArgb(240, 94, 53);
            this.btnCloseDay.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnCloseDay.ForeColor = Color.White;
            this.btnCloseDay.HoverBorderColor = Color.White;
            this.btnCloseDay.Location = new Point(1356, 133);
            this.btnCloseDay.Margin = new Padding(5, 5, 5, 5);
            this.btnCloseDay.Name = "btnCloseDay";
            this.btnCloseDay.NormalBorderColor = Color.White;
            this.btnCloseDay.ShortcutKey = Keys.None;
            this.btnCloseDay.Size = new Size(409, 356);
            this.btnCloseDay.TabIndex = 5;
            this.btnCloseDay.Text = "Inchidere Zi";
            this.btnCloseDay.UseVisualStyleBackColor = false;
            this.btnCloseDay.Click += new EventHandler(this.BtnCloseDay_Click);
            // 
            // panel2
            // 
            this.panel2.BorderStyle = BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.lblDeviceProfileExpiresOn);
            this.panel2.Controls.Add(this.lblDeviceProfileActivatedOn);
            this.panel2.Controls.Add(this.lblDeviceProfileType);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Location = new Point(46, 1150);
            this.panel2.Margin = new Padding(5, 5, 5, 5);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(1241, 159);
            this.panel2.TabIndex = 15;
            // 
            // lblDeviceProfileExpiresOn
            // 
            this.lblDeviceProfileExpiresOn.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblDeviceProfileExpiresOn.Location = new Point(962, 81);
            this.lblDeviceProfileExpiresOn.Margin = new Padding(5, 0, 5, 0);
            this.lblDeviceProfileExpiresOn.Name = "lblDeviceProfileExpiresOn";
            this.lblDeviceProfileExpiresOn.Size = new Size(257, 48);
            this.lblDeviceProfileExpiresOn.TabIndex = 18;
            this.lblDeviceProfileExpiresOn.Text = "Expira la: -.-.-";
            this.lblDeviceProfileExpiresOn.Visible = false;
            // 
            // lblDeviceProfileActivatedOn
            // 
            this.lblDeviceProfileActivatedOn.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblDeviceProfileActivatedOn.Location = new Point(277, 81);
            this.lblDeviceProfileActivatedOn.Margin = new Padding(5, 0, 5, 0);
            this.lblDeviceProfileActivatedOn.Name = "lblDeviceProfileActivatedOn";
            this.lblDeviceProfileActivatedOn.Size = new Size(682, 48);
            this.lblDeviceProfileActivatedOn.TabIndex = 17;
            this.lblDeviceProfileActivatedOn.Text = "Activat la: -.-.-";
            // 
            // lblDeviceProfileType
            // 
            this.lblDeviceProfileType.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblDeviceProfileType.Location = new Point(34, 81);
            this.lblDeviceProfileType.Margin = new Padding(5, 0, 5, 0);
            this.lblDeviceProfileType.Name = "lblDeviceProfileType";
            this.lblDeviceProfileType.Size = new Size(233, 48);
            this.lblDeviceProfileType.TabIndex = 16;
            this.lblDeviceProfileType.Text = "Tip: 0";
            // 
            // label4
            // 
            this.label4.BackColor = Color.Transparent;
            this.label4.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = Color.Black;
            this.label4.Location = new Point(34, 6);
            this.label4.Margin = new Padding(5, 0, 5, 0);
            this.label4.Name = "label4";
            this.label4.Size = new Size(1191, 60);
            this.label4.TabIndex = 15;
            this.label4.Text = "PROFIL IMPRIMANTA";
            this.label4.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // DashboardView
            // 
            this.AutoScaleDimensions = new SizeF(16F, 31F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.pnlFooter);
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.pnlClock);
            this.Controls.Add(this.btnReports);
            this.Controls.Add(this.btnXReport);
            this.Controls.Add(this.btnCloseDay);
            this.Margin = new Padding(5, 5, 5, 5);
            this.Name = "DashboardView";
            this.Size = new Size(1820, 1451);
            this.pnlClock.ResumeLayout(false);
            this.pnlClock.PerformLayout();
            this.pnlClockLabel.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.pnlFooter.ResumeLayout(false);
            this.pnlFooter.PerformLayout();
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
