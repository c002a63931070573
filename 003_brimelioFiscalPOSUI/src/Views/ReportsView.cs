/*
 * The reports screen. InitializeComponent builds one tab per report group and keeps each input
 * control in a field. Each button handler gathers its tab's values into an argument and runs the
 * matching command of ReportsViewModel. Text output reaches the preview through the binding on
 * CurrentReportText, and the result of a Z validation arrives through ElectonicJurnalIsValidZ. The
 * view model is created with the view and disposed with it. The daily-report buttons pass their
 * position in the list as the report type.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using brimelio.FiscalPOS.Model.Request;
using brimelio.FiscalPOS.UI.Controls;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.ViewModels;

namespace brimelio.FiscalPOS.UI.Views
{
    /// <summary>
    /// The reports screen: one tab a report of ReportsViewModel, each building its argument from the
    /// tab's fields; the text outputs appear in the preview. The choices of each list are written in
    /// the order of their enum, so the selected index is the enum value.
    /// </summary>
    public class ReportsView : UserControl
    {
        private TitleBarX pnlTop;
        private TabControl tabReports;
        private TextBox txtPreview;
        private ComboBox cmbFMDetail, cmbFMPeriod, cmbFMOutput, cmbEJType, cmbEJPeriod, cmbEJOutput, cmbANAFPeriod, cmbPLUType;
        private NumericUpDown nudFMStartZ, nudFMEndZ, nudEJStartDocument, nudEJEndDocument, nudEJStartZ, nudEJEndZ, nudANAFStartZ, nudANAFEndZ;
        private NumericUpDown nudStartPLU, nudEndPLU, nudStartUser, nudEndUser;
        private DateTimePicker dtpFMStart, dtpFMEnd, dtpEJStart, dtpEJEnd, dtpANAFStart, dtpANAFEnd;
        private CheckBox chkWithClearRegisters;
        private Label lblEJValidZ;

        public Action OnCloseAction { get; set; }

        public ReportsViewModel ViewModel { get; private set; }

        public ReportsView()
        {
            ViewModel = new ReportsViewModel();
            InitializeComponent();

            // This first binding shows whatever text the view model holds at the start; later
            // texts rebind in the handler below.
            BindingHelper.Bind(txtPreview, "Text", ViewModel, "CurrentReportText");
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        protected override void Dispose(bool disposing)
        {
            // ViewModel is set to null, so a second Dispose neither unsubscribes nor disposes it
            // again.
            if (disposing && ViewModel != null)
            {
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
                ViewModel.Dispose();
                ViewModel = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The preview is bound again on each new text, as the dashboard binds its clocks (the binding
        /// reads the value when it is made).
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentReportText")
            {
                BindingHelper.Bind(txtPreview, "Text", ViewModel, "CurrentReportText");
            }
            if (e.PropertyName == "ElectonicJurnalIsValidZ")
            {
                // A null value clears the label; true and false name the outcome. InvokeSafe
                // brings the change to the label's thread.
                lblEJValidZ.InvokeSafe(lbl => lbl.Text = ViewModel.ElectonicJurnalIsValidZ == null ? "" :
                    ViewModel.ElectonicJurnalIsValidZ.Value ? "Raport Z valid" : "Raport Z invalid");
            }
        }

        private void BtnFiscalMemory_Click(object sender, EventArgs e)
        {
            // Every field of the tab is sent, whatever period is chosen. The start date drops its
            // time of day, and the end date goes through DateWithEndTime.
            ViewModel.FiscalMemoryReportPrintSaveCommand.Execute(new FiscalMemoryReportArgument
            {
                DetailType = (FiscalMemoryReportDetailType)cmbFMDetail.SelectedIndex,
                PeriodType = (FiscalMemoryReportPeriodType)cmbFMPeriod.SelectedIndex,
                OutputType = (FiscalMemoryReportOutputType)cmbFMOutput.SelectedIndex,
                StartZ = (int)nudFMStartZ.Value,
                EndZ = (int)nudFMEndZ.Value,
                StartDate = dtpFMStart.Value.Date,
                EndDate = Static.DateWithEndTime(dtpFMEnd.Value)
            });
        }

        /// <summary>
        /// Shared by the three journal buttons, which differ only in the report type and, for the
        /// file check, in the output and the source file.
        /// </summary>
        private ElectronicJournalReportArgument ElectronicJournalArgument(ElectronicJournalReportType reportType)
        {
            return new ElectronicJournalReportArgument
            {
                ReportType = reportType,
                PeriodType = (ElectronicJournalPeriodType)cmbEJPeriod.SelectedIndex,
                OutputType = (ElectronicJournalOutputType)cmbEJOutput.SelectedIndex,
                DocumentStartNumber = (int)nudEJStartDocument.Value,
                DocumentEndNumber = (int)nudEJEndDocument.Value,
                StartZ = (int)nudEJStartZ.Value,
                EndZ = (int)nudEJEndZ.Value,
                StartDate = dtpEJStart.Value.Date,
                EndDate = Static.DateWithEndTime(dtpEJEnd.Value)
            };
        }

        private void BtnElectronicJournal_Click(object sender, EventArgs e)
        {
            // SelectedDocumentType is set at construction and on each choice in cmbEJType, so
            // Value here is the type the list shows.
            ViewModel.ElectronicJournalSaveCommand.Execute(ElectronicJournalArgument(ViewModel.SelectedDocumentType.Value));
        }

        /// <summary>
        /// The Z report "De la Z" read from the printer's journal and checked against its signature.
        /// </summary>
        private void BtnValidateZ_Click(object sender, EventArgs e)
        {
            ViewModel.ElectronicJournalSaveCommand.Execute(ElectronicJournalArgument(ElectronicJournalReportType.ZReportECRValidation));
        }

        /// <summary>
        /// A Z report saved before (its .rtf file) checked against its signature.
        /// </summary>
        private void BtnValidateZFile_Click(object sender, EventArgs e)
        {
            var file = Static.BrowseForFile("rtf");
            if (string.IsNullOrEmpty(file))
                return;
            var argument = ElectronicJournalArgument(ElectronicJournalReportType.ZReportFileValidation);
            // A file check always uses text output, whatever Iesire shows, and names the chosen
            // file as its source.
            argument.OutputType = ElectronicJournalOutputType.Text;
            argument.SourceFile = file;
            ViewModel.ElectronicJournalSaveCommand.Execute(argument);
        }

        private void BtnANAF_Click(object sender, EventArgs e)
        {
            // ANAF data always goes to a file; only the period and its range come from the tab.
            ViewModel.ANAFReportSaveCommand.Execute(new ANAFDataArgument
            {
                OutputType = ANAFDataOutputType.File,
                PeriodType = (ANAFDataPeriodType)cmbANAFPeriod.SelectedIndex,
                StartZ = (int)nudANAFStartZ.Value,
                EndZ = (int)nudANAFEndZ.Value,
                StartDate = dtpANAFStart.Value.Date,
                EndDate = Static.DateWithEndTime(dtpANAFEnd.Value)
            });
        }

        private void BtnPLU_Click(object sender, EventArgs e)
        {
            // The report type comes from the view model's selection, which is kept in step with
            // cmbPLUType.
            ViewModel.PLUReportPrintCommand.Execute(new PLUReportArgument
            {
                ReportType = ViewModel.SelectedPLUDocumentType.Value,
                StartPLU = (int)nudStartPLU.Value,
                EndPLU = (int)nudEndPLU.Value
            });
        }

        private void BtnOperator_Click(object sender, EventArgs e)
        {
            // WithClearRegisters follows the Cu golire box.
            ViewModel.OperatorReportPrintCommand.Execute(new UserReportArgument
            {
                StartUser = (int)nudStartUser.Value,
                EndUser = (int)nudEndUser.Value,
                WithClearRegisters = chkWithClearRegisters.Checked
            });
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            if (OnCloseAction != null)
                OnCloseAction();
        }

        private void InitializeComponent()
        {
            pnlTop = new TitleBarX("Rapoarte", BtnClose_Click);
            tabReports = new TabControl();
            txtPreview = new TextBox();
            SuspendLayout();

            tabReports.Dock = DockStyle.Left;
            tabReports.Width = 580;
            tabReports.Font = new Font("Microsoft Sans Serif", 10F);

            var page = NewPage("Memorie fiscala");
            cmbFMDetail = AddRow(page, "Detaliere:", NewComboBox("Sumar", "Detaliat"));
            cmbFMPeriod = AddRow(page, "Perioada:", NewComboBox("Pe rapoarte Z", "Pe date calendaristice"));
            nudFMStartZ = AddRow(page, "De la Z:", NewNumber(9999));
            nudFMEndZ = AddRow(page, "Pana la Z:", NewNumber(9999));
            dtpFMStart = AddRow(page, "De la data:", new DateTimePicker { Format = DateTimePickerFormat.Short });
            dtpFMEnd = AddRow(page, "Pana la data:", new DateTimePicker { Format = DateTimePickerFormat.Short });
            cmbFMOutput = AddRow(page, "Iesire:", NewComboBox("Hartie", "Fisier", "Text"));
            AddRow(page, "", NewButton("Executa", BtnFiscalMemory_Click));

            page = NewPage("Jurnal electronic");
            cmbEJType = AddRow(page, "Tip document:", NewComboBox(ViewModel.DocumentTypeList));
            cmbEJType.SelectedIndexChanged += (s, e) => ViewModel.SelectedDocumentType = ViewModel.DocumentTypeList[cmbEJType.SelectedIndex];
            ViewModel.SelectedDocumentType = ViewModel.DocumentTypeList[0];
            cmbEJPeriod = AddRow(page, "Perioada:", NewComboBox("Pe numar document", "Pe date calendaristice"));
            nudEJStartDocument = AddRow(page, "De la document:", NewNumber(9999));
            nudEJEndDocument = AddRow(page, "Pana la document:", NewNumber(9999));
            nudEJStartZ = AddRow(page, "De la Z:", NewNumber(9999));
            nudEJEndZ = AddRow(page, "Pana la Z:", NewNumber(9999));
            dtpEJStart = AddRow(page, "De la data:", new DateTimePicker { Format = DateTimePickerFormat.Short });
            dtpEJEnd = AddRow(page, "Pana la data:", new DateTimePicker { Format = DateTimePickerFormat.Short });
            cmbEJOutput = AddRow(page, "Iesire:", NewComboBox("Fisier", "Text", "Hartie"));
            AddRow(page, "", NewButton("Executa", BtnElectronicJournal_Click));
            AddRow(page, "", NewButton("Valideaza Z", BtnValidateZ_Click));
            AddRow(page, "", NewButton("Valideaza fisier Z", BtnValidateZFile_Click));
            lblEJValidZ = AddRow(page, "Validare Z:", new Label { TextAlign = ContentAlignment.MiddleLeft });

            page = NewPage("Date ANAF");
            cmbANAFPeriod = AddRow(page, "Perioada:", NewComboBox("Pe rapoarte Z", "Pe date calendaristice"));
            nudANAFStartZ = AddRow(page, "De la Z:", NewNumber(9999));
            nudANAFEndZ = AddRow(page, "Pana la Z:", NewNumber(9999));
            dtpANAFStart = AddRow(page, "De la data:", new DateTimePicker { Format = DateTimePickerFormat.Short });
            dtpANAFEnd = AddRow(page, "Pana la data:", new DateTimePicker { Format = DateTimePickerFormat.Short });
            AddRow(page, "", NewButton("Salveaza", BtnANAF_Click));

            page = NewPage("PLU");
            cmbPLUType = AddRow(page, "Tip raport:", NewComboBox(ViewModel.PLUDocumentTypeList));
            cmbPLUType.SelectedIndexChanged += (s, e) => ViewModel.SelectedPLUDocumentType = ViewModel.PLUDocumentTypeList[cmbPLUType.SelectedIndex];
            ViewModel.SelectedPLUDocumentType = ViewModel.PLUDocumentTypeList[0];
            nudStartPLU = AddRow(page, "De la PLU:", NewNumber(100000));
            nudEndPLU = AddRow(page, "Pana la PLU:", NewNumber(100000));
            AddRow(page, "", NewButton("Tipareste", BtnPLU_Click));

            page = NewPage("Operatori");
            nudStartUser = AddRow(page, "De la operator:", NewNumber(30));
            nudEndUser = AddRow(page, "Pana la operator:", NewNumber(30));
            chkWithClearRegisters = AddRow(page, "", new CheckBox { Text = "Cu golire" });
            AddRow(page, "", NewButton("Tipareste", BtnOperator_Click));

            page = NewPage("Rapoarte zilnice");
            var dailyReports = new[] { "Raport Z", "Raport X", "Raport X sumar", "Raport pe departamente", "Raport pe categorii PLU",
                "Modificari antet", "Istoric jurnal electronic", "Profil activ", "Modificari TVA" };
            for (int i = 0; i < dailyReports.Length; i++)
            {
                var reportType = (CurrentBusinessDayReportType)i;
                AddRow(page, "", NewButton(dailyReports[i], (s, e) => ViewModel.DailyReportCommandExecute.Execute(reportType)));
            }

            txtPreview.Dock = DockStyle.Fill;
            txtPreview.Font = new Font(FontFamily.GenericMonospace, 10F);
            txtPreview.Multiline = true;
            txtPreview.ReadOnly = true;
            txtPreview.BackColor = Color.White;
            txtPreview.ScrollBars = ScrollBars.Both;
            txtPreview.WordWrap = false;

            BackColor = Color.White;
            Controls.Add(txtPreview);
            Controls.Add(tabReports);
            Controls.Add(pnlTop);
            Name = "ReportsView";
            Size = new Size(1000, 720);
            ResumeLayout(false);
        }

        private TableLayoutPanel NewPage(string title)
        {
            // Labels sit in a column fixed at 170 wide, and the controls take the rest of the
            // width.
            var table = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2, Padding = new Padding(10) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 170F));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            // AutoScroll lets tabs longer than the window, such as the electronic journal, scroll
            // inside their page.
            var page = new TabPage(title) { BackColor = Color.White, AutoScroll = true };
            page.Controls.Add(table);
            tabReports.TabPages.Add(page);
            return table;
        }

        private static T AddRow<T>(TableLayoutPanel table, string label, T control) where T : Control
        {
            // Each row is 42 high. The new row's index is RowCount before the increment, so the
            // first call places its label at (0,0) and its control at (1,0), and RowCount becomes
            // 1.
            table.RowStyles.Add(new RowStyle(SizeType.Absolute, 42F));
            table.Controls.Add(new Label { Text = label, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleRight }, 0, table.RowCount);
            control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            table.Controls.Add(control, 1, table.RowCount);
            table.RowCount++;
            return control;
        }

        private static ComboBox NewComboBox(params object[] items)
        {
            var comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            comboBox.Items.AddRange(items);
            // Index 0 is selected at once and a drop-down list cannot be cleared by typing, so a
            // handler never reads -1 from a list that has items.
            comboBox.SelectedIndex = 0;
            return comboBox;
        }

        private static NumericUpDown NewNumber(int maximum)
        {
            // Each number starts at 1, which is the minimum, and goes up to the given maximum:
            // 9999 for Z reports and documents, 100000 for PLUs, 30 for operators.
            return new NumericUpDown { Minimum = 1, Maximum = maximum };
        }

        private static ButtonX NewButton(string text, EventHandler click)
        {
            var button = new ButtonX
            {
                Text = text,
                Height = 36,
                Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold),
                ForeColor = Color.White,
                BackColor = ProjectColors.MainColor,
                OriginalBackColor = ProjectColors.MainColor
            };
            button.Click += click;
            return button;
        }
    }
}
