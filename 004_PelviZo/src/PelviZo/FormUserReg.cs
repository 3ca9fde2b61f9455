/*
 * Runs a registration dialog. SetExpireDate fills the read-only expiry and days-left boxes. The
 * first button builds an installation code from a fixed license description and shows it. Copy and
 * Paste move text through ClipboardNative, and Register passes the pasted key to m_AL.Register.
 * Success sets DialogResult to OK and m_bNewRegisterSucess to true; an empty key or a thrown
 * exception leaves the flag false and the form open.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using ActiveLock3_6NET;
using ClipboardInterop;

namespace PelviZo
{
    public class FormUserReg : RegisterFormBase
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelLeftDays;
        private System.Windows.Forms.TextBox textBoxLeftDays;
        private System.Windows.Forms.Button buttonGetInstallCode;
        private System.Windows.Forms.Button buttonCopyInstall;
        private System.Windows.Forms.TextBox textBoxInstallCode;
        private System.Windows.Forms.Button buttonPaste;
        private System.Windows.Forms.TextBox textBoxKeyCode;
        private System.Windows.Forms.Button buttonRegister;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label labelExpire;
        private System.Windows.Forms.TextBox textBoxExpire;

        // Constructor
        public FormUserReg()
        {
            InitializeComponent();
        }

        // Clean up any resourses being used;
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
 
        // Section for methods
        public override void SetExpireDate(string date)
        {
        	// DateTime.Parse reads the text in the current culture and throws FormatException on
        	// text it cannot read, before either box is changed.
        	DateTime dtExpire = DateTime.Parse(date);
            // The "d" format gives the current culture's short date, without the time.
            textBoxExpire.Text = dtExpire.ToString("d");
        	
        	
          
            DateTime dtNow = System.DateTime.Now;
            // TimeSpan.Days truncates toward zero and one is added. Expiry 10 days 5 hours ahead
            // shows 11, and expiry 2 hours ago gives Days 0 and shows 1.
            int nDays = dtExpire.Subtract(dtNow).Days+1;
       		
            textBoxLeftDays.Text =nDays.ToString() ;
             
        }
        
        private void OnBnGetInstallCodeClick(object sender, EventArgs e)
        {
        	string  buildno		= "20140509";
	        string  version		= "1.0.0";
	 
	        string CompName		= "JTMSPC";
	        
	        ActiveLock3_6NET.ProductLicense.LicFlags lictype	= ActiveLock3_6NET.ProductLicense.LicFlags.alfSingle;
	        ActiveLock3_6NET.ProductLicense.ALLicType licmode	= ActiveLock3_6NET.ProductLicense.ALLicType.allicPeriodic;
	        
	        string productname		= buildno;
	        string productversion	= "";
	        DateTime hstartdate	= System.DateTime.Now.AddDays (30);
	        string producev1		= "";
	        DateTime firstrundate	= System.DateTime.Now;
	        string producev2		= "";
	        short inicount		= 1;
	        string producev3		=  "";
	
	        // Builds a single, periodic license whose start date is 30 days from now and whose
	        // first-run date is now, with count 1. The build string is the product name and the
	        // empty strings fill the remaining slots.
	        ProductLicense Lic = m_Global.CreateProductLicense(version,CompName,CompName,lictype,
                    licmode,productname,productversion,
                    hstartdate,producev1,firstrundate,producev2,inicount,producev3);
	        
	        // Gives "20140509 : JTMSC". OnBnRegisterClick formats the same text from its own copy
	        // of buildno, so a change here needs the same change there.
	        string extrastring = string.Format("{0} : {1}",buildno,"JTMSC");
	      	textBoxInstallCode.Text = m_AL.get_InstallationCode (extrastring, Lic);
        }
        
        private void OnBnCopyInstallClick(object sender, EventArgs e)
        {
        	ClipboardNative.SetClipboardText(textBoxInstallCode.Text);
        	
        }
        
        private void OnBnPasterClick(object sender, EventArgs e)
        {
        	textBoxKeyCode.Text = ClipboardNative.GetClipboardText(13);
        	
        }
        
        private void OnBnRegisterClick(object sender, EventArgs e)
        {
        	// An empty key stops here with a message and never reaches Register.
        	if(textBoxKeyCode.Text.Length<1)
        	{
        		MessageBox.Show("许可证序列号为空");
        		m_bNewRegisterSucess = false;
        		return;
        	}
        	
        	string buildno		= "20140509";
	
	        string extrastring = string.Format("{0} : {1}",buildno,"JTMSC");
	        
	        try
	        {
	        	m_AL.Register(textBoxKeyCode.Text,ref extrastring);
	        	MessageBox.Show("许可证激活成功,部分重要功能需要重启软件才能生效");
	        	// Setting DialogResult on a modal form closes it and becomes the ShowDialog
	        	// result. The success flag is still set after Close returns.
	        	DialogResult=DialogResult.OK;
	        	Close();
	        }
	        catch(Exception ex)
	        {
	        	// Any exception from Register is shown with its stack trace, and the form stays
	        	// open for another try.
	        	MessageBox.Show(ex.Message+"\n" +ex.StackTrace , this.Text,
	                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
	        	m_bNewRegisterSucess = false;
	        	return;
	        }

        	m_bNewRegisterSucess = true;
        	
        }

        private void InitializeComponent()
        {
            this.labelLeftDays = new System.Windows.Forms.Label();
            this.textBoxLeftDays = new System.Windows.Forms.TextBox();
            this.buttonGetInstallCode = new System.Windows.Forms.Button();
            this.buttonCopyInstall = new System.Windows.Forms.Button();
            this.textBoxInstallCode = new System.Windows.Forms.TextBox();
            this.buttonPaste = new System.Windows.Forms.Button();
            this.textBoxKeyCode = new System.Windows.Forms.TextBox();
            this.buttonRegister = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelExpire = new System.Windows.Forms.Label();
            this.textBoxExpire = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // labelLeftDays
            // 
            this.labelLeftDays.AutoSize = true;
            this.labelLeftDays.Location = new System.Drawing.Point(13, 13);
            this.labelLeftDays.Name = "labelLeftDays";
            this.labelLeftDays.Size = new System.Drawing.Size(83, 12);
            this.labelLeftDays.TabIndex = 0;
            this.labelLeftDays.Text = "剩余天数：";
            // 
            // textBoxLeftDays
            // 
            this.textBoxLeftDays.Location = new System.Drawing.Point(103, 7);
            this.textBoxLeftDays.Name = "textBoxLeftDays";
            this.textBoxLeftDays.ReadOnly = true;
            this.textBoxLeftDays.Size = new System.Drawing.Size(237, 21);
            this.textBoxLeftDays.TabIndex = 1;
            // 
            // buttonGetInstallCode
            // 
            this.buttonGetInstallCode.Location = new System.Drawing.Point(15, 57);
            this.buttonGetInstallCode.Name = "buttonGetInstallCode";
            this.buttonGetInstallCode.Size = new System.Drawing.Size(75, 23);
            this.buttonGetInstallCode.TabIndex = 2;
            this.buttonGetInstallCode.Text = "获取安装码";
            this.buttonGetInstallCode.UseVisualStyleBackColor = true;
            this.buttonGetInstallCode.Click += new System.EventHandler(this.OnBnGetInstallCodeClick);
            // 
            // buttonCopyInstall
            // 
            this.buttonCopyInstall.Location = new System.Drawing.Point(118, 57);
            this.buttonCopyInstall.Name = "buttonCopyInstall";
            this.buttonCopyInstall.Size = new System.Drawing.Size(75, 23);
            this.buttonCopyInstall.TabIndex = 3;
            this.buttonCopyInstall.Text = "复制";
            this.buttonCopyInstall.UseVisualStyleBackColor = true;
            this.buttonCopyInstall.Click += new System.EventHandler(this.OnBnCopyInstallClick);
            // 
            // textBoxInstallCode
            // 
            this.textBoxInstallCode.Location = new System.Drawing.Point(15, 87);
            this.textBoxInstallCode.Multiline = true;
            this.textBoxInstallCode.Name = "textBoxInstallCode";
            this.textBoxInstallCode.Size = new System.Drawing.Size(325, 114);
            this.textBoxInstallCode.TabIndex = 4;
            // 
            // buttonPaste
            // 
            this.buttonPaste.Location = new System.Drawing.Point(15, 207);
            this.buttonPaste.Name = "buttonPaste";
            this.buttonPaste.Size = new System.Drawing.Size(75, 23);
            this.buttonPaste.TabIndex = 5;
            this.buttonPaste.Text = "粘贴";
            this.buttonPaste.UseVisualStyleBackColor = true;
            this.buttonPaste.Click += new System.EventHandler(this.OnBnPasterClick);
            // 
            // textBoxKeyCode
            // 
            this.textBoxKeyCode.Location = new System.Drawing.Point(15, 237);
            this.textBoxKeyCode.Multiline = true;
            this.textBoxKeyCode.Name = "textBoxKeyCode";
            this.textBoxKeyCode.Size = new System.Drawing.Size(325, 139);
            this.textBoxKeyCode.TabIndex = 6;
            // 
            // buttonRegister
            // 
            this.buttonRegister.Location = new System.Drawing.Point(186, 383);
            this.buttonRegister.Name = "buttonRegister";
            this.buttonRegister.Size = new System.Drawing.Size(75, 23);
            this.buttonRegister.TabIndex = 7;
            this.buttonRegister.Text = "注册";
            this.buttonRegister.UseVisualStyleBackColor = true;
            this.buttonRegister.Click += new System.EventHandler(this.OnBnRegisterClick);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(267, 383);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 8;
            this.buttonCancel.Text = "取消";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // 
            // labelExpire
            // 
            this.labelExpire.AutoSize = true;
            this.labelExpire.Location = new System.Drawing.Point(13, 39);
            this.labelExpire.Name = "labelExpire";
            this.labelExpire.Size = new System.Drawing.Size(71, 12);
            this.labelExpire.TabIndex = 0;
            this.labelExpire.Text = "到期时间：";
            // 
            // textBoxExpire
            // 
            this.textBoxExpire.Location = new System.Drawing.Point(103, 33);
            this.textBoxExpire.Name = "textBoxExpire";
            this.textBoxExpire.ReadOnly = true;
            this.textBoxExpire.Size = new System.Drawing.Size(237, 21);
            this.textBoxExpire.TabIndex = 1;
            // 
            // FormUserReg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(352, 418);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonRegister);
            this.Controls.Add(this.textBoxKeyCode);
            this.Controls.Add(this.buttonPaste);
            this.Controls.Add(this.textBoxInstallCode);
            this.Controls.Add(this.buttonCopyInstall);
            this.Controls.Add(this.buttonGetInstallCode);
            this.Controls.Add(this.textBoxExpire);
            this.Controls.Add(this.textBoxLeftDays);
            this.Controls.Add(this.labelExpire);
            this.Controls.Add(this.labelLeftDays);
            this.MaximizeBox = false;
            this.Name = "FormUserReg";
            this.Text = "用户注册";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
