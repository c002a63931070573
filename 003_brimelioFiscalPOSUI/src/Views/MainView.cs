/*
 * Runs a borderless WinForms window that lives mainly in the system tray and shows one child view
 * at a time inside a content panel. The constructor builds the tray icon, hides the form and
 * starts the local and remote services. OnShown then loads the dashboard, and the first successful
 * load sends the window back to the tray. The options, reports, notification and about views
 * return to the dashboard through their OnCloseAction, while the dashboard's close hides the form.
 * Only while a non-dashboard view is shown can a painted triangular grip resize the window,
 * through WM_NCHITTEST.
 */
using brimelio.FiscalPOS.UI.Controls;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.Services;
using brimelio.FiscalPOS.UI.ViewModels;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace brimelio.FiscalPOS.UI.Views
{
	public class MainView : BaseView
	{
		#region Traying Icon
		private NotifyIcon trayIcon;
		private ContextMenu trayMenu;
		#endregion

		private DashboardView dashboardView;
		private OptionsView optionsView;
		private ReportsView reportsView;
		private NotificationView notificationView;
		private AboutView aboutView;

		/// <summary>
		/// Set in OnLoad and cleared by GoToTaskbar, so only the first successful dashboard load
		/// hides the window by itself.
		/// </summary>
		private bool isFirstRun;
		/// <summary>
		/// Kept beside Visible so OnShow can ignore repeated tray requests while the window is
		/// already shown.
		/// </summary>
		private bool isVisible;
		private bool isShowingDashboard;
		/// <summary>
		/// Width right after InitializeComponent; ShowDashboard restores it after ShowReports has
		/// resized the form.
		/// </summary>
		private int normalWidth;
		/// <summary>
		/// Lets OnSizeChanged skip grip and region work on size changes raised before the
		/// constructor has run InitializeComponent.
		/// </summary>
		private bool isInitialized;

		private System.ComponentModel.IContainer components;
		private Panel pnlContent;
		private LoadingControl loadingControl;

		/// <summary>
		/// While the form is hidden, a new value is only stored and the overlay is left as it is.
		/// </summary>
		public bool IsBusy
		{
			get
			{
				return isBusy;
			}
			set
			{
				if (isBusy == value)
					return;
				isBusy = value;
				if (!Visible)
					return;

				if (isBusy)
					ShowProgressBar();
				else
					HideProgressBar();
			}
		}

		private bool isBusy;


		#region Force re/size from any border
		private const int WM_NCHITTEST = 0x0084;
		private const int HTBOTTOMRIGHT = 17;
		/// <summary>
		/// Side length in pixels of the square bottom-right grip area.
		/// </summary>
		private int tolerance = 24;
		private Rectangle sizeGripRectangle;
		private GraphicsPath gripPath;
		#endregion

		#region initialize
		public MainView()
		{
			InitializeComponent();
			isInitialized = true;

			Static.Audit.ToLog("App start; batch {0}", "23.02.28.0");

			FormBorderStyle = FormBorderStyle.None;
			DoubleBuffered = true;
			SetStyle(ControlStyles.ResizeRedraw, true);
			normalWidth = Width;

			InitTrayIcon();
			Disposed += MainView_Disposed;
			Resize += MainView_Resize;

			Visible = false;
			isVisible = false;

			StartLocalService();
		}

		/// <summary>
		/// A null or empty message shows nothing and logs nothing; both kinds show a balloon for
		/// 1000 ms and are logged with the current time.
		/// </summary>
		public void ShowNotification(bool isError, string message)
		{
			if (string.IsNullOrEmpty(message)) return;
			if(isError)
				trayIcon.ShowBalloonTip(1000, "Eroare", message, ToolTipIcon.Error);
			else
				trayIcon.ShowBalloonTip(1000, "Atentie", message, ToolTipIcon.Warning);
			Static.NotificationLog.Add(new Models.NotificationModel(DateTime.Now, message));
		}

		private void InitTrayIcon()
		{
			trayMenu = new ContextMenu();
			trayMenu.MenuItems.Add("Show", OnShow);
			trayMenu.MenuItems.Add("Exit", (s, e) => OnExit());
			// The tray icon is built from the form's Icon, so InitializeComponent must have
			// assigned that icon first.
			trayIcon = new NotifyIcon
			{
				Text = "Brimelio ECR",
				Icon = new Icon(Icon, 32, 32),
				ContextMenu = trayMenu,
				Visible = true
			};
			trayIcon.MouseDoubleClick += TrayIcon_MouseDoubleClick;
			trayIcon.BalloonTipClicked += TrayIcon_BalloonTipClicked;
		}

		private void TrayIcon_BalloonTipClicked(object sender, EventArgs e)
		{
			OnShow(sender, null);
		}

		private void TrayIcon_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			OnShow(sender, null);
		}

		private void MainView_Resize(object sender, EventArgs e)
		{

		}

		protected override void OnLoad(EventArgs e)
		{
			isFirstRun = true;
			base.OnLoad(e);
			Screen.GetWorkingArea(this);
			// Bounds the maximized borderless form to the working area of its screen.
			MaximizedBounds = Screen.GetWorkingArea(this);

			MinimumSize = new System.Drawing.Size(200, 200);
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			ShowDashboard();
		}

		/// <summary>
		/// LoadData gets a null callback, so refreshing here never triggers GoToTaskbar; GetAwaiter
		/// does not wait for the load.
		/// </summary>
		public void OnShow(object sender, EventArgs e)
		{
			if (isVisible) return;
			Visible = true;
			isVisible = true;
			if (dashboardView != null)
				dashboardView.LoadData(null).GetAwaiter();
		}

		private void OnExit()
		{
			trayIcon.Visible = false;
			// Application.Exit runs once the Unregister task ends, whether it succeeded or
			// faulted, since ContinueWith is given no conditions.
			RemoteService.Instance.Unregister().ContinueWith(result => Application.Exit());
		}


		#endregion

		#region UX
		/// <summary>
		/// Reuses one dashboard instance; it is called from OnShown and from every other view's
		/// close action.
		/// </summary>
		private void ShowDashboard()
		{
			this.Width = normalWidth;
			if (dashboardView == null)
			{
				dashboardView = new DashboardView();
				dashboardView.OnCloseAction = OnClose;
				dashboardView.OnOptionsAction = ShowOption;
				dashboardView.OnReportsAction = ShowReports;
				dashboardView.OnNotificationLogAction = ShowNotificationLog;
				dashboardView.OnShowAboutAction = ShowAbout;
			}
			dashboardView.LoadData(isOk =>
			{
				if (isOk)
					GoToTaskbar();
			}).GetAwaiter();
			AddControl(dashboardView);
		}

		private void GoToTaskbar()
		{
			if (isFirstRun)
			{
				// Marshalled to the UI thread because the LoadData callback may come from another
				// thread.
				InvokeSafe(f =>
				{
					isVisible = false;
					f.Visible = false;
					isFirstRun = false;
				});
			}
		}

		private void InvokeSafe(Action<Form> action)
		{
			if (InvokeRequired)
				Invoke(action, this);
			else
				action(this);
		}

		/// <summary>
		/// Unlike the other views, options is rebuilt on each call; the old instance is unhooked
		/// and disposed first.
		/// </summary>
		public void ShowOption(OptionsViewModel.OptionEnum optionType = OptionsViewModel.OptionEnum.None, Model.Request.ResponseCodeType? noMessageForResponseCode = null)
		{
			if (optionsView != null)
			{
				optionsView.OnCloseAction -= ShowDashboard;
				optionsView.Dispose();
				optionsView = null;
			}
			optionsView = new OptionsView();
			optionsView.OnCloseAction = ShowDashboard;
			WindowState = FormWindowState.Maximized;

			if (optionType== OptionsViewModel.OptionEnum.VAT)
			{
				optionsView.SelectVatOnError(noMessageForResponseCode);
			}

			AddControl(optionsView);
		}

		private void ShowReports()
		{
			// If authentication fails, the current view stays shown.
			if (!Helpers.Static.AuthenticateUser()) return;
			if (reportsView == null)
			{
				reportsView = new ReportsView();
				reportsView.OnCloseAction = ShowDashboard;
			}

			// Undocked, the view takes back its own width, not the one it had docked last time.
			reportsView.Dock = DockStyle.None;
			this.Width = reportsView.Width;
			AddControl(reportsView);
		}

		private void ShowNotificationLog()
		{
			if (notificationView == null)
			{
				notificationView = new NotificationView();
				notificationView.OnCloseAction = ShowDashboard;
			}
			AddControl(notificationView);
		}

		private void ShowAbout()
		{
			if (aboutView == null)
			{
				aboutView = new AboutView();
				aboutView.OnCloseAction = ShowDashboard;
			}
			AddControl(aboutView);
		}

		/// <summary>
		/// Does nothing if the control is already shown. Clear detaches the previous view without
		/// disposing it, so cached views can be added again later. Hiding the panel and refreshing
		/// repaints the form without the old content before the new view appears.
		/// </summary>
		private void AddControl(UserControl control)
		{
			if (!pnlContent.Controls.Contains(control))
			{
				if (control is DashboardView)
				{
					isShowingDashboard = true;
					WindowState = FormWindowState.Normal;
					Width = control.Width;
					Height = control.Height;
				} else
				{
					isShowingDashboard = false;
					control.Dock = DockStyle.Fill;
				}
				pnlContent.Controls.Clear();

				pnlContent.Visible = false;
				this.Refresh();
				pnlContent.Visible = true;

				pnlContent.Controls.Add(control);
			}
		}

		private void MainView_Disposed(object sender, EventArgs e)
		{
			Resize -= MainView_Resize;
			if (trayIcon != null)
			{
				trayIcon.Visible = false;
				trayIcon.MouseDoubleClick -= TrayIcon_MouseDoubleClick;
				trayIcon.BalloonTipClicked -= TrayIcon_BalloonTipClicked;
				trayIcon.Dispose();
			}

			if (optionsView != null)
				optionsView.Dispose();
			if (reportsView != null)
				reportsView.Dispose();
			if (dashboardView != null)
				dashboardView.Dispose();
			if (notificationView != null)
				notificationView.Dispose();

		}

		private void OnClose()
		{
			Visible = false;
			isVisible = false;
		}

		private void ShowProgressBar()
		{
			// BeginInvoke lets IsBusy be set from any thread, and the overlay update runs later on
			// the UI thread.
			BeginInvoke(new Action(() =>
			{
				loadingControl.Visible = true;
				loadingControl.Text = "Procesez...";
				loadingControl.BringToFront();
			}));
		}

		private void HideProgressBar()
		{
			BeginInvoke(new Action(() =>
			{
				loadingControl.Visible = false;
				loadingControl.SendToBack();
			}));
		}
		#endregion

		#region Local Service
		private void StartLocalService()
		{
			LocalService.Instance.OnStart();
			// Registration is started but not awaited, so the constructor returns before it
			// finishes.
			RemoteService.Instance.Register().GetAwaiter();
		}
		#endregion

		#region Force re/size from any border
		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);

			if (m.Msg == WM_NCHITTEST)
			{
				// While the dashboard is shown, the grip is disabled and the window keeps the
				// dashboard's size.
				if (isShowingDashboard) return;
				// WM_NCHITTEST packs the cursor position in screen coordinates into LParam: low 16
				// bits are x, high 16 bits are y. Casting x to short keeps negative values on
				// monitors left of the primary one; the low 32 bits are taken whole, as a 64-bit
				// process may get them without the sign extended.
				var pos = this.PointToClient(new Point((short)((int)m.LParam.ToInt64() & 0xffff), (int)m.LParam.ToInt64() >> 16));
				// HTBOTTOMRIGHT makes Windows treat the point as the bottom-right sizing border,
				// which shows the resize cursor and allows dragging. For a 1024x768 client with
				// tolerance 24, the grip square is (1000,744,24,24).
				if (sizeGripRectangle.Contains(pos))
				{
					m.Result = new IntPtr(HTBOTTOMRIGHT);
					return;
				}
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			if (!isInitialized)
				return;

			#region Region

			// The panel's region excludes the grip triangle so the panel cannot paint over it. For
			// 1024x768 the corners are p1 (1000,768), p2 (1024,744) and p3 (1024,768).
			var regionRectangle = new Region(new Rectangle(0, 0, ClientRectangle.Width, ClientRectangle.Height));
			sizeGripRectangle = new Rectangle(ClientRectangle.Width - tolerance, ClientRectangle.Height - tolerance, tolerance, tolerance);

			var p1 = new Point(ClientRectangle.Right - sizeGripRectangle.Width, ClientRectangle.Bottom);
			var p2 = new Point(ClientRectangle.Right, ClientRectangle.Bottom - sizeGripRectangle.Height);
			var p3 = new Point(ClientRectangle.Right, ClientRectangle.Bottom);

			gripPath = new GraphicsPath();
			gripPath.StartFigure();
			gripPath.AddLine(p1, p2);
			gripPath.AddLine(p2, p3);
			gripPath.AddLine(p3, p1);
			gripPath.CloseFigure();

			regionRectangle.Exclude(gripPath);
			pnlContent.Region = regionRectangle;


			#endregion

			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// Fills the same triangle that was cut out of the panel's region, in the project
			// colour.
			using (var brush = new SolidBrush(ProjectColors.MainColor))
				e.Graphics.FillPath(brush, gripPath);
		}
		#endregion

		#region Designer
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// The loading control covers the same 1024x768 area as the panel and is added after it. It
		/// stays hidden until ShowProgressBar brings it to the front. Scaling is DPI-based, with
		/// 240 DPI as the design value.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(MainView));
			pnlContent = new Panel();
			loadingControl = new LoadingControl();
			SuspendLayout();

			pnlContent.BorderStyle = BorderStyle.FixedSingle;
			pnlContent.Dock = DockStyle.Fill;
			pnlContent.Location = new Point(0, 0);
			pnlContent.Margin = new Padding(3, 2, 3, 2);
			pnlContent.Name = "pnlContent";
			pnlContent.Size = new Size(1024, 768);
			pnlContent.TabIndex = 1;

			loadingControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			loadingControl.BackColor = Color.White;
			loadingControl.BorderStyle = BorderStyle.FixedSingle;
			loadingControl.Location = new Point(0, 0);
			loadingControl.Margin = new Padding(0);
			loadingControl.Name = "loadingControl";
			loadingControl.Size = new Size(1024, 768);
			loadingControl.TabIndex = 2;
			loadingControl.Visible = false;

			AutoScaleDimensions = new SizeF(240F, 240F);
			AutoScaleMode = AutoScaleMode.Dpi;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			BackColor = Color.White;
			ClientSize = new Size(1024, 768);
			ControlBox = false;
			Controls.Add(pnlContent);
			Controls.Add(loadingControl);
			FormBorderStyle = FormBorderStyle.None;
			Icon = (Icon)resources.GetObject("$this.Icon");
			Margin = new Padding(3, 2, 3, 2);
			Name = "MainView";
			StartPosition = FormStartPosition.CenterScreen;
			Text = "MainView";
			ResumeLayout(false);
		}
		#endregion
    }
}
