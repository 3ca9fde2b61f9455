/*
 * A modal WinForms dialog lets the user pick a login mode for the dongle library. SetLoginMode
 * checks the radio button that matches the incoming mode, and each button's CheckedChanged handler
 * writes its mode back into eMode. GetLoginMode returns that field after ShowDialog ends. The
 * caller reads ExitForm, which the buttons set, to decide whether to keep the selection.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using JTDongleCLRInterFace;

namespace ZalvaNia
{
    public class FormSetLicense : Form
    {
        private IContainer components = null;
        private ELoginMode eMode = ELoginMode.eModeUnSet;
        private bool bExitForm = false;
        public FormSetLicense()
        {
            components = null;
            // Starts true, so closing the window without OK or Cancel (for example with the
            // title-bar close box) reports an exit, and the caller discards the selection.
            bExitForm = true;
            InitializeComponent();
        }

        public bool ExitForm
        {
            get { return bExitForm; }
            set { bExitForm = value; }
        }

        public ELoginMode GetLoginMode()
        {
            return eMode;
        }
        public void SetLoginMode(ELoginMode mode)
        {
            eMode = mode;

            // Setting Checked raises CheckedChanged, so the matching handler assigns the same mode
            // again. radioButton_BCID is disabled in the designer but can still be checked from
            // here.
            if (eMode == ELoginMode.eModeWorkPHPServer)
                radioButton_PHPServer.Checked = true;
            else if (eMode == ELoginMode.eModeWorkGoldenDogMode)
                radioButton_GoldenMode.Checked = true;
            else if (eMode == ELoginMode.eModeWorkLinux)
                radioButton_Linux.Checked = true;
            else if (eMode == ELoginMode.eModeUnSet)
                radioButton_UnSet.Checked = true;
            else if (eMode == ELoginMode.eModeComputerID)
                radioButton_BCID.Checked = true;
            else
            {
                // Any value that matches none of the five handled modes is replaced by eModeUnSet,
                // so the field and the checked button agree.
                eMode = ELoginMode.eModeUnSet;
                radioButton_UnSet.Checked = true;
            }
        }

        private void btnOK_Click(object o, EventArgs s)
        {
            bExitForm = false;
            DialogResult = DialogResult.OK;
        }

        private void btnCancle_Click(object o, EventArgs s)
        {
            // Cancel also clears the flag, so the caller still stores the selected mode. Only
            // button_Exit and closing the window discard it.
            bExitForm = false;
            DialogResult = DialogResult.Cancel;
        }

        private void btnDropForm_Click(object o, EventArgs s)
        {
            bExitForm = true;
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// These handlers run on CheckedChanged, which fires both when a button is checked and when
        /// it is unchecked. They set eMode without reading Checked.
        /// </summary>
        private void onUnSetChecked(object o, EventArgs s)
        {
            eMode = ELoginMode.eModeUnSet;
        }

        private void onPHPServerChecked(object o, EventArgs s)
        {
            eMode = ELoginMode.eModeWorkPHPServer;
        }

        private void onLinuxChecked(object o, EventArgs s)
        {
            eMode = ELoginMode.eModeWorkLinux;
        }

        private void onGoldenGodeChecked(object o, EventArgs s)
        {
            eMode = ELoginMode.eModeWorkGoldenDogMode;
        }

        private void onBCIDChecked(object o, EventArgs s)
        {
            eMode = ELoginMode.eModeComputerID;
        }
        #region 窗体设计器生成的结

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// BeginInit/EndInit and SuspendLayout/ResumeLayout bracket the property settings so layout
        /// runs once at the end. The event handlers are attached here, before SetLoginMode can be
        /// called.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(FormSetLicense)); //建立资源管理器 
            this.pictureBox1 = new PictureBox();
            this.radioButton_UnSet = new RadioButton();
            this.label1 = new Label();
            this.label4 = new Label();
            this.radioButton_PHPServer = new RadioButton();
            this.label5 = new Label();
            this.label6 = new Label();
            this.radioButton_GoldenMode = new RadioButton();
            this.label7 = new Label();
            this.label8 = new Label();
            this.radioButton_Linux = new RadioButton();
            this.label9 = new Label();
            this.label10 = new Label();
            this.radioButton_BCID = new RadioButton();
            this.button_OK = new Button();
            this.button_Cancle = new Button();
            this.button_Exit = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = NnvlUldn5cAYlQJQsl.sE1yZEeneNxvD3EGus.GetBitmap();
            this.pictureBox1.Location = new System.Drawing.Point(1, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(159, 310);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // radioButton_UnSet
            // 
            this.radioButton_UnSet.AutoSize = true;
            this.radioButton_UnSet.Location = new System.Drawing.Point(188, 21);
            this.radioButton_UnSet.Name = "radioButton_UnSet";
            this.radioButton_UnSet.Size = new System.Drawing.Size(71, 16);
            this.radioButton_UnSet.TabIndex = 1;
            this.radioButton_UnSet.TabStop = true;
            this.radioButton_UnSet.Text = "不使用模式";
            this.radioButton_UnSet.UseVisualStyleBackColor = true;
            this.radioButton_UnSet.CheckedChanged += new System.EventHandler(this.onUnSetChecked);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(177, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(131, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "（不再连接服务器运行）";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(207, 44);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(101, 12);
            this.label4.TabIndex = 3;
            this.label4.Text = "（PHP服务器）";
            // 
            // radioButton_PHPServer
            // 
            this.radioButton_PHPServer.AutoSize = true;
            this.radioButton_PHPServer.Location = new System.Drawing.Point(188, 67);
            this.radioButton_PHPServer.Name = "radioButton_PHPServer";
            this.radioButton_PHPServer.Size = new System.Drawing.Size(71, 16);
            this.radioButton_PHPServer.TabIndex = 4;
            this.radioButton_PHPServer.TabStop = true;
            this.radioButton_PHPServer.Text = "服务器模式";
            this.radioButton_PHPServer.UseVisualStyleBackColor = true;
            this.radioButton_PHPServer.CheckedChanged += new System.EventHandler(this.onPHPServerChecked);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(207, 87);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(209, 12);
            this.label5.TabIndex = 5;
            this.label5.Text = "（适合正常情况下win7,win10等使用）";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(207, 103);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(173, 12);
            this.label6.TabIndex = 6;
            this.label6.Text = "如果抛硬件异常请使用此模式";
            // 
            // radioButton_GoldenMode
            // 
            this.radioButton_GoldenMode.AutoSize = true;
            this.radioButton_GoldenMode.Location = new System.Drawing.Point(188, 123);
            this.radioButton_GoldenMode.Name = "radioButton_GoldenMode";
            this.radioButton_GoldenMode.Size = new System.Drawing.Size(71, 16);
            this.radioButton_GoldenMode.TabIndex = 7;
            this.radioButton_GoldenMode.TabStop = true;
            this.radioButton_GoldenMode.Text = "单机强解";
            this.radioButton_GoldenMode.UseVisualStyleBackColor = true;
            this.radioButton_GoldenMode.CheckedChanged += new System.EventHandler(this.onGoldenGodeChecked);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(207, 158);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(173, 12);
            this.label7.TabIndex = 9;
            this.label7.Text = "如果抛硬件异常请使用此模式";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(207, 142);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(209, 12);
            this.label8.TabIndex = 8;
            this.label8.Text = "（适合正常情况下win7,win10等使用）";
            // 
            // radioButton_Linux
            // 
            this.radioButton_Linux.AutoSize = true;
            this.radioButton_Linux.Location = new System.Drawing.Point(188, 179);
            this.radioButton_Linux.Name = "radioButton_Linux";
            this.radioButton_Linux.Size = new System.Drawing.Size(71, 16);
            this.radioButton_Linux.TabIndex = 10;
            this.radioButton_Linux.TabStop = true;
            this.radioButton_Linux.Text = "Linux模式";
            this.radioButton_Linux.UseVisualStyleBackColor = true;
            this.radioButton_Linux.CheckedChanged += new System.EventHandler(this.onLinuxChecked);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(207, 214);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(173, 12);
            this.label9.TabIndex = 12;
            this.label9.Text = "如果抛硬件异常请使用此模式";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(207, 198);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(161, 12);
            this.label10.TabIndex = 11;
            this.label10.Text = "（原生Linux：ubantu等使用）";
            // 
            // radioButton_BCID
            // 
            this.radioButton_BCID.AutoSize = true;
            this.radioButton_BCID.Enabled = false;
            this.radioButton_BCID.Location = new System.Drawing.Point(188, 235);
            this.radioButton_BCID.Name = "radioButton_BCID";
            this.radioButton_BCID.Size = new System.Drawing.Size(47, 16);
            this.radioButton_BCID.TabIndex = 13;
            this.radioButton_BCID.TabStop = true;
            this.radioButton_BCID.Text = "BCID";
            this.radioButton_BCID.UseVisualStyleBackColor = true;
            this.radioButton_BCID.CheckedChanged += new System.EventHandler(this.onBCIDChecked);
            // 
            // button_OK
            // 
            this.button_OK.Location = new System.Drawing.Point(202, 276);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(75, 23);
            this.button_OK.TabIndex = 14;
            this.button_OK.Text = "保存并登录";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // button_Cancle
            // 
            this.button_Cancle.Location = new System.Drawing.Point(284, 276);
            this.button_Cancle.Name = "button_Cancle";
            this.button_Cancle.Size = new System.Drawing.Size(75, 23);
            this.button_Cancle.TabIndex = 15;
            this.button_Cancle.Text = "取消并退出";
            this.button_Cancle.UseVisualStyleBackColor = true;
            this.button_Cancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // button_Exit
            // 
            this.button_Exit.Location = new System.Drawing.Point(366, 276);
            this.button_Exit.Name = "button_Exit";
            this.button_Exit.Size = new System.Drawing.Size(75, 23);
            this.button_Exit.TabIndex = 16;
            this.button_Exit.Text = "抛弃更改并退出";
            this.button_Exit.UseVisualStyleBackColor = true;
            this.button_Exit.Click += new System.EventHandler(this.btnDropForm_Click);
            // 
            // FormSetLicense
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(442, 311);
            this.Controls.Add((Control)this.button_Exit);
            this.Controls.Add((Control)this.button_Cancle);
            this.Controls.Add((Control)this.button_OK);
            this.Controls.Add((Control)this.radioButton_BCID);
            this.Controls.Add((Control)this.label9);
            this.Controls.Add((Control)this.label10);
            this.Controls.Add((Control)this.radioButton_Linux);
            this.Controls.Add((Control)this.label7);
            this.Controls.Add((Control)this.label8);
            this.Controls.Add((Control)this.radioButton_GoldenMode);
            this.Controls.Add((Control)this.label6);
            this.Controls.Add((Control)this.label5);
            this.Controls.Add((Control)this.radioButton_PHPServer);
            this.Controls.Add((Control)this.label4);
            this.Controls.Add((Control)this.label1);
            this.Controls.Add((Control)this.radioButton_UnSet);
            this.Controls.Add((Control)this.pictureBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSetLicense";
            this.Text = "设置KeyDog/SenSe实现的登录模式";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private PictureBox pictureBox1;
        private RadioButton radioButton_UnSet;
        private Label label1;
        private Label label4;
        private RadioButton radioButton_PHPServer;
        private Label label5;
        private Label label6;
        private RadioButton radioButton_GoldenMode;
        private Label label7;
        private Label label8;
        private RadioButton radioButton_Linux;
        private Label label9;
        private Label label10;
        private RadioButton radioButton_BCID;
        private Button button_OK;
        private Button button_Cancle;
        private Button button_Exit;
    }
}
