using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using brimelio.FiscalPOS.UI.Helpers;

namespace brimelio.FiscalPOS.UI.Views
{
    public partial class NetworkView : UserControl
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        this.groupBox1 = new GroupBox();
        this.tableLayoutPanel1 = new TableLayoutPanel();
        this.label7 = new Label();
        this.txtLanDns2 = new MaskedTextBox();
        this.label6 = new Label();
        this.txtLanDns1 = new MaskedTextBox();
        this.label4 = new Label();
        this.label3 = new Label();
        this.label2 = new Label();
        this.label1 = new Label();
        this.label5 = new Label();
        this.txtLanIp = new MaskedTextBox();
        this.txtLanMask = new MaskedTextBox();
        this.txtLanGateway = new MaskedTextBox();
        this.nupLanPort = new NumericUpDown();
        this.txtLanMac = new TextBox();
        this.chkLanDhcp = new CheckBox();
        this.groupBox3 = new GroupBox();
        this.tableLayoutPanel3 = new TableLayoutPanel();
        this.label16 = new Label();
        this.label17 = new Label();
        this.label18 = new Label();
        this.label20 = new Label();
        this.label21 = new Label();
        this.label22 = new Label();
        this.txtModemApn1 = new TextBox();
        this.txtModemUser1 = new TextBox();
        this.txtModemPass1 = new TextBox();
        this.txtModemApn2 = new TextBox();
        this.txtModemUser2 = new TextBox();
        this.txtModemPass2 = new TextBox();
        this.btnSave = new Controls.ButtonX();
        this.label19 = new Label();
        this.groupBox1.SuspendLayout();
        this.tableLayoutPanel1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nupLanPort)).BeginInit();
        this.groupBox3.SuspendLayout();
        this.tableLayoutPanel3.SuspendLayout();
        this.SuspendLayout();
        // 
        // groupBox1
        // 
        this.groupBox1.Controls.Add(this.tableLayoutPanel1);
        this.groupBox1.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
        this.groupBox1.Location = new System.Drawing.Point(9, 28);
        this.groupBox1.Name = "groupBox1";
        this.groupBox1.Size = new System.Drawing.Size(738, 246);
        this.groupBox1.TabIndex = 0;
        this.groupBox1.TabStop = false;
        this.groupBox1.Text = "LAN";
        // 
        // tableLayoutPanel1
        // 
        this.tableLayoutPanel1.ColumnCount = 4;
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66667F));
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66667F));
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
        this.tableLayoutPanel1.Controls.Add(this.label7, 2, 2);
        this.tableLayoutPanel1.Controls.Add(this.txtLanDns2, 3, 1);
        this.tableLayoutPanel1.Controls.Add(this.label6, 2, 1);
        this.tableLayoutPanel1.Controls.Add(this.txtLanDns1, 3, 0);
        this.tableLayoutPanel1.Controls.Add(this.label4, 2, 0);
        this.tableLayoutPanel1.Controls.Add(this.label3, 0, 3);
        this.tableLayoutPanel1.Controls.Add(this.label2, 0, 2);
        this.tableLayoutPanel1.Controls.Add(this.label1, 0, 1);
        this.tableLayoutPanel1.Controls.Add(this.label5, 0, 0);
        this.tableLayoutPanel1.Controls.Add(this.txtLanIp, 1, 0);
        this.tableLayoutPanel1.Controls.Add(this.txtLanMask, 1, 1);
        this.tableLayoutPanel1.Controls.Add(this.txtLanGateway, 1, 2);
        this.tableLayoutPanel1.Controls.Add(this.nupLanPort, 1, 3);
        this.tableLayoutPanel1.Controls.Add(this.txtLanMac, 3, 2);
        this.tableLayoutPanel1.Controls.Add(this.chkLanDhcp, 3, 3);
        this.tableLayoutPanel1.Location = new System.Drawing.Point(6, 29);
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        this.tableLayoutPanel1.RowCount = 4;
        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 50F));
        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 50F));
        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 50F));
        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 50F));
        this.tableLayoutPanel1.Size = new System.Drawing.Size(726, 205);
        this.tableLayoutPanel1.TabIndex = 0;
        // 
        // label7
        // 
        this.label7.Dock = DockStyle.Fill;
        this.label7.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.label7.ForeColor = Color.Black;
        this.label7.Location = new System.Drawing.Point(365, 100);
        this.label7.Name = "label7";
        this.label7.Size = new System.Drawing.Size(115, 50);
        this.label7.TabIndex = 46;
        this.label7.Text = "MAC:";
        this.label7.TextAlign = ContentAlignment.MiddleRight;
        // 
        // txtLanDns2
        // 
        this.txtLanDns2.Anchor = ((AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right));
        this.txtLanDns2.BackColor = Color.White;
        this.txtLanDns2.BorderStyle = BorderStyle.FixedSingle;
        this.txtLanDns2.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.txtLanDns2.ForeColor = Color.Black;
        this.txtLanDns2.Location = new System.Drawing.Point(486, 60);
        this.txtLanDns2.Name = "txtLanDns2";
        this.txtLanDns2.PromptChar = ' ';
        this.txtLanDns2.Size = new System.Drawing.Size(237, 30);
        this.txtLanDns2.TabIndex = 45;
        // 
        // label6
        // 
        this.label6.Dock = DockStyle.Fill;
        this.label6.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.label6.ForeColor = Color.Black;
        this.label6.Location = new System.Drawing.Point(365, 50);
        this.label6.Name = "label6";
        this.label6.Size = new System.Drawing.Size(115, 50);
        this.label6.TabIndex = 44;
        this.label6.Text = "DNS 2:";
        this.label6.TextAlign = ContentAlignment.MiddleRight;
        // 
        // txtLanDns1
        // 
        this.txtLanDns1.Anchor = ((AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right));
        this.txtLanDns1.BackColor = Color.White;
        this.txtLanDns1.BorderStyle = BorderStyle.FixedSingle;
        this.txtLanDns1.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.txtLanDns1.ForeColor = Color.Black;
        this.txtLanDns1.Location = new System.Drawing.Point(486, 10);
        this.txtLanDns1.Name = "txtLanDns1";
        this.txtLanDns1.PromptChar = ' ';
        this.txtLanDns1.Size = new System.Drawing.Size(237, 30);
        this.txtLanDns1.TabIndex = 43;
        // 
        // label4
        // 
        this.label4.Dock = DockStyle.Fill;
        this.label4.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.label4.ForeColor = Color.Black;
        this.label4.Location = new System.Drawing.Point(365, 0);
        this.label4.Name = "label4";
        this.label4.Size = new System.Drawing.Size(115, 50);
        this.label4.TabIndex = 42;
        this.label4.Text = "DNS 1:";
        this.label4.TextAlign = ContentAlignment.MiddleRight;
        // 
        // label3
        // 
        this.label3.Dock = DockStyle.Fill;
        this.label3.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.label3.ForeColor = Color.Black;
        this.label3.Location = new System.Drawing.Point(3, 150);
        this.label3.Name = "label3";
        this.label3.Size = new System.Drawing.Size(115, 55);
        this.label3.TabIndex = 40;
        this.label3.Text = "Port:";
        this.label3.TextAlign = ContentAlignment.MiddleRight;
        // 
        // label2
        // 
        this.label2.Dock = DockStyle.Fill;
        this.label2.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.label2.ForeColor = Color.Black;
        this.label2.Location = new System.Drawing.Point(3, 100);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(115, 50);
        this.label2.TabIndex = 39;
        this.label2.Text = "Gateway:";
        this.label2.TextAlign = ContentAlignment.MiddleRight;
        // 
        // label1
        // 
        this.label1.Dock = DockStyle.Fill;
        this.label1.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.label1.ForeColor = Color.Black;
        this.label1.Location = new System.Drawing.Point(3, 50);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(115, 50);
        this.label1.TabIndex = 37;
        this.label1.Text = "Mask:";
        this.label1.TextAlign = ContentAlignment.MiddleRight;
        // 
        // label5
        // 
        this.label5.Dock = DockStyle.Fill;
        this.label5.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.label5.ForeColor = Color.Black;
        this.label5.Location = new System.Drawing.Point(3, 0);
        this.label5.Name = "label5";
        this.label5.Size = new System.Drawing.Size(115, 50);
        this.label5.TabIndex = 34;
        this.label5.Text = "IP:";
        this.label5.TextAlign = ContentAlignment.MiddleRight;
        // 
        // txtLanIp
        // 
        this.txtLanIp.Anchor = ((AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right));
        this.txtLanIp.BackColor = Color.White;
        this.txtLanIp.BorderStyle = BorderStyle.FixedSingle;
        this.txtLanIp.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.txtLanIp.ForeColor = Color.Black;
        this.txtLanIp.Location = new System.Drawing.Point(124, 10);
        this.txtLanIp.Name = "txtLanIp";
        this.txtLanIp.PromptChar = ' ';
        this.txtLanIp.Size = new System.Drawing.Size(235, 30);
        this.txtLanIp.TabIndex = 35;
        // 
        // txtLanMask
        // 
        this.txtLanMask.Anchor = ((AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right));
        this.txtLanMask.BackColor = Color.White;
        this.txtLanMask.BorderStyle = BorderStyle.FixedSingle;
        this.txtLanMask.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.txtLanMask.ForeColor = Color.Black;
        this.txtLanMask.Location = new System.Drawing.Point(124, 60);
        this.txtLanMask.Name = "txtLanMask";
        this.txtLanMask.PromptChar = ' ';
        this.txtLanMask.Size = new System.Drawing.Size(235, 30);
        this.txtLanMask.TabIndex = 36;
        // 
        // txtLanGateway
        // 
        this.txtLanGateway.Anchor = ((AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right));
        this.txtLanGateway.BackColor = Color.White;
        this.txtLanGateway.BorderStyle = BorderStyle.FixedSingle;
        this.txtLanGateway.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.txtLanGateway.ForeColor = Color.Black;
        this.txtLanGateway.Location = new System.Drawing.Point(124, 110);
        this.txtLanGateway.Name = "txtLanGateway";
        this.txtLanGateway.PromptChar = ' ';
        this.txtLanGateway.Size = new System.Drawing.Size(235, 30);
        this.txtLanGateway.TabIndex = 38;
        // 
        // nupLanPort
        // 
        this.nupLanPort.Anchor = ((AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right));
        this.nupLanPort.BackColor = Color.White;
        this.nupLanPort.BorderStyle = BorderStyle.FixedSingle;
        this.nupLanPort.Font = new Font("Microsoft Sans Serif", 10F);
        this.nupLanPort.ForeColor = Color.Black;
        this.nupLanPort.Location = new System.Drawing.Point(124, 162);
        this.nupLanPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
        this.nupLanPort.Name = "nupLanPort";
        this.nupLanPort.Size = new System.Drawing.Size(235, 30);
        this.nupLanPort.TabIndex = 41;
        // 
        // txtLanMac
        // 
        this.txtLanMac.Anchor = ((AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right));
        this.txtLanMac.BorderStyle = BorderStyle.FixedSingle;
        this.txtLanMac.Font = new Font("Microsoft Sans Serif", 10F);
        this.txtLanMac.Location = new System.Drawing.Point(486, 110);
        this.txtLanMac.Name = "txtLanMac";
        this.txtLanMac.Size = new System.Drawing.Size(237, 30);
        this.txtLanMac.TabIndex = 47;
        // 
        // chkLanDhcp
        // 
        this.chkLanDhcp.Anchor = ((AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right));
        this.chkLanDhcp.AutoSize = true;
        this.chkLanDhcp.ForeColor = Color.Black;
        this.chkLanDhcp.Location = new System.Drawing.Point(486, 163);
        this.chkLanDhcp.Name = "chkLanDhcp";
        this.chkLanDhcp.Size = new System.Drawing.Size(237, 29);
        this.chkLanDhcp.TabIndex = 48;
        this.chkLanDhcp.Text = "DHCP";
        this.chkLanDhcp.UseVisualStyleBackColor = true;
        // 
        // groupBox3
        // 
        this.groupBox3.Controls.Add(this.tableLayoutPanel3);
        this.groupBox3.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
        this.groupBox3.Location = new System.Drawing.Point(9, 302);
        this.groupBox3.Name = "groupBox3";
        this.groupBox3.Size = new System.Drawing.Size(738, 191);
        this.groupBox3.TabIndex = 2;
        this.groupBox3.TabStop = false;
        this.groupBox3.Text = "Modem";
        // 
        // tableLayoutPanel3
        // 
        this.tableLayoutPanel3.ColumnCount = 4;
        this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66667F));
        this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
        this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66667F));
        this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
        this.tableLayoutPanel3.Controls.Add(this.label16, 2, 2);
        this.tableLayoutPanel3.Controls.Add(this.label17, 2, 1);
        this.tableLayoutPanel3.Controls.Add(this.label18, 2, 0);
        this.tableLayoutPanel3.Controls.Add(this.label20, 0, 2);
        this.tableLayoutPanel3.Controls.Add(this.label21, 0, 1);
        this.tableLayoutPanel3.Controls.Add(this.label22, 0, 0);
        this.tableLayoutPanel3.Controls.Add(this.txtModemApn1, 1, 0);
        this.tableLayoutPanel3.Controls.Add(this.txtModemUser1, 1, 1);
        this.tableLayoutPanel3.Controls.Add(this.txtModemPass1, 1, 2);
        this.tableLayoutPanel3.Controls.Add(this.txtModemApn2, 3, 0);
        this.tableLayoutPanel3.Controls.Add(this.txtModemUser2, 3, 1);
        this.tableLayoutPanel3.Controls.Add(this.txtModemPass2, 3, 2);
        this.tableLayoutPanel3.Location = new System.Drawing.Point(6, 29);
        this.tableLayoutPanel3.Name = "tableLayoutPanel3";
        this.tableLayoutPanel3.RowCount = 3;
        this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 50F));
        this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 50F));
        this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 50F));
        this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        this.tableLayoutPanel3.Size = new System.Drawing.Size(723, 149);
        this.tableLayoutPanel3.TabIndex = 0;
        // 
        // label16
        // 
        this.label16.Dock = DockStyle.Fill;
        this.label16.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.label16.ForeColor = Color.Black;
        this.label16.Location = new System.Drawing.Point(363, 100);
        this.label16.Name = "label16";
        this.label16.Size = new System.Drawing.Size(114, 50);
        this.label16.TabIndex = 46;
        this.label16.Text = "Pass 2:";
        this.label16.TextAlign = ContentAlignment.MiddleRight;
        // 
        // label17
        // 
        this.label17.Dock = DockStyle.Fill;
        this.label17.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.label17.ForeColor = Color.Black;
        this.label17.Location = new System.Drawing.Point(363, 50);
        this.label17.Name = "label17";
        this.label17.Size = new System.Drawing.Size(114, 50);
        this.label17.TabIndex = 44;
        this.label17.Text = "User 2:";
        this.label17.TextAlign = ContentAlignment.MiddleRight;
        // 
        // label18
        // 
        this.label18.Dock = DockStyle.Fill;
        this.label18.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.label18.ForeColor = Color.Black;
        this.label18.Location = new System.Drawing.Point(363, 0);
        this.label18.Name = "label18";
        this.label18.Size = new System.Drawing.Size(114, 50);
        this.label18.TabIndex = 42;
        this.label18.Text = "APN 2:";
        this.label18.TextAlign = ContentAlignment.MiddleRight;
        // 
        // label20
        // 
        this.label20.Dock = DockStyle.Fill;
        this.label20.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.label20.ForeColor = Color.Black;
        this.label20.Location = new System.Drawing.Point(3, 100);
        this.label20.Name = "label20";
        this.label20.Size = new System.Drawing.Size(114, 50);
        this.label20.TabIndex = 39;
        this.label20.Text = "Pass 1:";
        this.label20.TextAlign = ContentAlignment.MiddleRight;
        // 
        // label21
        // 
        this.label21.Dock = DockStyle.Fill;
        this.label21.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.label21.ForeColor = Color.Black;
        this.label21.Location = new System.Drawing.Point(3, 50);
        this.label21.Name = "label21";
        this.label21.Size = new System.Drawing.Size(114, 50);
        this.label21.TabIndex = 37;
        this.label21.Text = "User 1:";
        this.label21.TextAlign = ContentAlignment.MiddleRight;
        // 
        // label22
        // 
        this.label22.Dock = DockStyle.Fill;
        this.label22.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.label22.ForeColor = Color.Black;
        this.label22.Location = new System.Drawing.Point(3, 0);
        this.label22.Name = "label22";
        this.label22.Size = new System.Drawing.Size(114, 50);
        this.label22.TabIndex = 34;
        this.label22.Text = "APN 1:";
        this.label22.TextAlign = ContentAlignment.MiddleRight;
        // 
        // txtModemApn1
        // 
        this.txtModemApn1.Anchor = ((AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right));
        this.txtModemApn1.BorderStyle = BorderStyle.FixedSingle;
        this.txtModemApn1.Font = new Font("Microsoft Sans Serif", 10F);
        this.txtModemApn1.Location = new System.Drawing.Point(123, 10);
        this.txtModemApn1.Name = "txtModemApn1";
        this.txtModemApn1.Size = new System.Drawing.Size(234, 30);
        this.txtModemApn1.TabIndex = 48;
        // 
        // txtModemUser1
        // 
        this.txtModemUser1.Anchor = ((AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right));
        this.txtModemUser1.BorderStyle = BorderStyle.FixedSingle;
        this.txtModemUser1.Font = new Font("Microsoft Sans Serif", 10F);
        this.txtModemUser1.Location = new System.Drawing.Point(123, 60);
        this.txtModemUser1.Name = "txtModemUser1";
        this.txtModemUser1.Size = new System.Drawing.Size(234, 30);
        this.txtModemUser1.TabIndex = 49;
        // 
        // txtModemPass1
        // 
        this.txtModemPass1.Anchor = ((AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right));
        this.txtModemPass1.BorderStyle = BorderStyle.FixedSingle;
        this.txtModemPass1.Font = new Font("Microsoft Sans Serif", 10F);
        this.txtModemPass1.Location = new System.Drawing.Point(123, 110);
        this.txtModemPass1.Name = "txtModemPass1";
        this.txtModemPass1.Size = new System.Drawing.Size(234, 30);
        this.txtModemPass1.TabIndex = 50;
        // 
        // txtModemApn2
        // 
        this.txtModemApn2.Anchor = ((AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right));
        this.txtModemApn2.BorderStyle = BorderStyle.FixedSingle;
        this.txtModemApn2.Font = new Font("Microsoft Sans Serif", 10F);
        this.txtModemApn2.Location = new System.Drawing.Point(483, 10);
        this.txtModemApn2.Name = "txtModemApn2";
        this.txtModemApn2.Size = new System.Drawing.Size(237, 30);
        this.txtModemApn2.TabIndex = 47;
        // 
        // txtModemUser2
        // 
        this.txtModemUser2.Anchor = ((AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right));
        this.txtModemUser2.BorderStyle = BorderStyle.FixedSingle;
        this.txtModemUser2.Font = new Font("Microsoft Sans Serif", 10F);
        this.txtModemUser2.Location = new System.Drawing.Point(483, 60);
        this.txtModemUser2.Name = "txtModemUser2";
        this.txtModemUser2.Size = new System.Drawing.Size(237, 30);
        this.txtModemUser2.TabIndex = 51;
        // 
        // txtModemPass2
        // 
        this.txtModemPass2.Anchor = ((AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right));
        this.txtModemPass2.BorderStyle = BorderStyle.FixedSingle;
        this.txtModemPass2.Font = new Font("Microsoft Sans Serif", 10F);
        this.txtModemPass2.Location = new System.Drawing.Point(483, 110);
        this.txtModemPass2.Name = "txtModemPass2";
        this.txtModemPass2.Size = new System.Drawing.Size(237, 30);
        this.txtModemPass2.TabIndex = 52;
        // 
        // btnSave
        // 
        this.btnSave.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
        this.btnSave.BackColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(107)))), ((int)(((byte)(153)))));
        this.btnSave.FlatAppearance.BorderSize = 0;
        this.btnSave.FlatStyle = FlatStyle.Flat;
        this.btnSave.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.btnSave.ForeColor = Color.White;
        this.btnSave.IsToggled = false;
        this.btnSave.Location = new System.Drawing.Point(517, 564);
        this.btnSave.Margin = new Padding(10);
        this.btnSave.Name = "btnSave";
        this.btnSave.OriginalBackColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(107)))), ((int)(((byte)(153)))));
        this.btnSave.Size = new System.Drawing.Size(230, 72);
        this.btnSave.TabIndex = 26;
        this.btnSave.TabStop = false;
        this.btnSave.Text = "Salveaza";
        this.btnSave.ToggleColor = Color.White;
        this.btnSave.UseVisualStyleBackColor = false;
        this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
        // 
        // label19
        // 
        this.label19.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.label19.ForeColor = Color.Red;
        this.label19.Location = new System.Drawing.Point(4, 487);
        this.label19.Name = "label19";
        this.label19.Size = new System.Drawing.Size(712, 50);
        this.label19.TabIndex = 40;
        this.label19.Text = "Este nevoie de parola de service sau jumper-ul de service";
        this.label19.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // NetworkView
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.BackColor = Color.White;
        this.Controls.Add(this.btnSave);
        this.Controls.Add(this.groupBox3);
        this.Controls.Add(this.groupBox1);
        this.Controls.Add(this.label19);
        this.ForeColor = Color.White;
        this.Name = "NetworkView";
        this.Size = new System.Drawing.Size(772, 662);
        this.groupBox1.ResumeLayout(false);
        this.tableLayoutPanel1.ResumeLayout(false);
        this.tableLayoutPanel1.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nupLanPort)).EndInit();
        this.groupBox3.ResumeLayout(false);
        this.tableLayoutPanel3.ResumeLayout(false);
        this.tableLayoutPanel3.PerformLayout();
        this.ResumeLayout(false);
            
        }
        #endregion

        private GroupBox groupBox1;
        private TableLayoutPanel tableLayoutPanel1;
        private Label label5;
        private MaskedTextBox txtLanIp;
        private Label label3;
        private Label label2;
        private Label label1;
        private MaskedTextBox txtLanMask;
        private MaskedTextBox txtLanGateway;
        private Label label7;
        private MaskedTextBox txtLanDns2;
        private Label label6;
        private MaskedTextBox txtLanDns1;
        private Label label4;
        private NumericUpDown nupLanPort;
        private TextBox txtLanMac;
        private CheckBox chkLanDhcp;
        private GroupBox groupBox3;
        private TableLayoutPanel tableLayoutPanel3;
        private Label label16;
        private Label label17;
        private Label label18;
        private Label label20;
        private Label label21;
        private Label label22;
        private TextBox txtModemApn2;
        private TextBox txtModemApn1;
        private TextBox txtModemUser1;
        private TextBox txtModemPass1;
        private TextBox txtModemUser2;
        private TextBox txtModemPass2;
        private Controls.ButtonX btnSave;
        private Label label19;
    }
}
