/*
 * Modal dialog that picks how a license is obtained (auto, local, network, cloud or U盾) and, for
 * network mode, whether the encryption server is found automatically or typed in. Callers set its
 * state with SetLoginMode, SetIsAutoServerName and SetServerName, show it, then read the getters,
 * the DialogResult and ExitForm. The radio and combo handlers keep the fields in step with the
 * controls and call CheckServerNameEnable to re-derive which server controls are usable. ExitForm
 * starts true and only the three buttons change it, so it tells Exit apart from Cancel, which
 * share a DialogResult.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PelviZo
{
	/// <summary>
	/// 弹出输入授权号对话框
	/// </summary>
	public class FormSetLicense : Form
	{
		private ELoginMode m_loginmode;
		private string m_servername;
		/// <summary>
		/// True matches combo index 0 (automatic search), false matches index 1 (manual name).
		/// </summary>
		private bool m_isAutoGetServerName;

		/// <exclude/>
		public bool ExitForm { get; set; }

		/// <summary>
		/// 显示登录界面
		/// </summary>
		public FormSetLicense()
		{
			m_loginmode = ELoginMode.eAuto;
			m_servername = "";
			m_isAutoGetServerName = true;

			ExitForm = true;
			InitializeComponent();
		}

		/// <summary>
		/// 设置启用自动搜索服务器
		/// </summary>
		public void SetIsAutoServerName(bool b)
		{
			m_isAutoGetServerName = b;
			// When the index changes, SelectedIndexChanged fires, which rewrites
			// m_isAutoGetServerName from the index and refreshes the enabled state.
			this.comboBoxServer.SelectedIndex = m_isAutoGetServerName ? 0 : 1;
		}

		/// <summary>
		/// 是否启用自动搜索服务器
		/// </summary>
		public bool IsAutoServerName()
		{
			return m_isAutoGetServerName;
		}

		/// <exclude/>
		private void CheckServerNameEnable()
		{
			// The combo is enabled only in network mode, and the text box only when it is enabled
			// with manual entry chosen; e.g. eLocal with index 1 disables both, and eNet with
			// index 1 enables both.
			comboBoxServer.Enabled = (m_loginmode == ELoginMode.eNet);
			textBoxServer.Enabled = (this.comboBoxServer.SelectedIndex == 1 && this.comboBoxServer.Enabled);
		}


		/// <summary>
		/// 设置服务器名称
		/// </summary>
		public void SetServerName(string strServerName)
		{
			m_servername = strServerName;
			textBoxServer.Text = m_servername;
			CheckServerNameEnable();
		}

		/// <summary>
		/// 获取服务器名称
		/// </summary>
		public string GetServerName()
		{
			return m_servername;
		}

		/// <summary>
		/// 获取当前登录模式
		/// </summary>
		public ELoginMode GetLoginMode()
		{
			return m_loginmode;
		}

		/// <summary>
		/// 设置当前
		/// </summary>
		public void SetLoginMode(ELoginMode mode)
		{
			m_loginmode = mode;
			// Checking a radio button raises its CheckedChanged handler, which also refreshes the
			// server controls.
			if (m_loginmode == ELoginMode.eAuto)
				radioButtonAuto.Checked = true;
			else if (m_loginmode == ELoginMode.eCloud)
				radioButtonCloud.Checked = true;
			else if (m_loginmode == ELoginMode.eLocal)
				radioButtonLocal.Checked = true;
			else if (m_loginmode == ELoginMode.eNet)
				radioButtonNetwork.Checked = true;
			else if (m_loginmode == ELoginMode.eSlock)
				radioButtonSlock.Checked = true;
			else
			{
				// Any value other than the five listed falls back to automatic mode.
				m_loginmode = ELoginMode.eAuto;
				radioButtonAuto.Checked = true;
			}
		}

		/// <exclude/>
		void buttonOK_Click(object b, EventArgs o)
		{
			ExitForm = false;

			// The typed name is stored only on OK; Cancel and Exit keep the earlier m_servername.
			m_servername = textBoxServer.Text;

			// Setting DialogResult closes a form shown modally.
			DialogResult = DialogResult.OK;
		}

		/// <exclude/>
		void buttonCancel_Click(object b, EventArgs o)
		{
			ExitForm = false;

			DialogResult = DialogResult.Cancel;
		}

		/// <exclude/>
		void buttonExit_Click(object b, EventArgs o)
		{
			// Same result as Cancel; only ExitForm marks the user's choice to quit.
			ExitForm = true;

			DialogResult = DialogResult.Cancel;
		}


		/// <exclude/>
		void radioButtonAuto_CheckedChanged(object b, EventArgs o)
		{
			m_loginmode = ELoginMode.eAuto;
			CheckServerNameEnable();
		}

		/// <exclude/>
		void radioButtonLocal_CheckedChanged(object b, EventArgs o)
		{
			m_loginmode = ELoginMode.eLocal;
			CheckServerNameEnable();
		}

		/// <exclude/>
		void radioButtonNetwork_CheckedChanged(object b, EventArgs o)
		{
			m_loginmode = ELoginMode.eNet;
			CheckServerNameEnable();
		}

		/// <exclude/>
		void comboBoxServer_SelectedIndexChanged(object b, EventArgs o)
		{
			// Index 0 is automatic search; every other index counts as manual.
			m_isAutoGetServerName = (this.comboBoxServer.SelectedIndex == 0);
			CheckServerNameEnable();
		}
		/// <exclude/>
		void radioButtonCloud_CheckedChanged(object b, EventArgs o)
		{
			m_loginmode = ELoginMode.eCloud;
			CheckServerNameEnable();
		}

		void radioButtonSlock_CheckedChanged(object b, EventArgs o)
		{
			m_loginmode = ELoginMode.eSlock;
			CheckServerNameEnable();
		}

		/// <exclude/>
		protected override void Dispose(bool disposing)
		{
			// components stays null unless the designer code creates it, so the check skips
			// disposal then.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Windows Form Designer generated code

		/// <exclude/>
		void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FormSetLicense));
			this.pictureBox1 = new PictureBox();
			this.radioButtonAuto = new RadioButton();
			this.labelAuto = new Label();
			this.labelAutoComment = new Label();
			this.radioButtonLocal = new RadioButton();
			this.labelSStation = new Label();
			this.labelLocalComment = new Label();
			this.radioButtonNetwork = new RadioButton();
			this.labelNetworkCommentLine1 = new Label();
			this.labelNetworkCommentLine2 = new Label();
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.buttonExit = new Button();
			this.labelServer = new Label();
			this.comboBoxServer = new ComboBox();
			this.labelServerName = new Label();
			this.textBoxServer = new TextBox();
			this.radioButtonCloud = new RadioButton();
			this.radioButtonSlock = new RadioButton();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			SuspendLayout();
			//
			// pictureBox1
			//
			this.pictureBox1.ErrorImage = null;
			this.pictureBox1.Image = global::Resources.LocalizedResources.GetBitmap();
			this.pictureBox1.Location = new Point(1, 0);
			this.pictureBox1.Name = "logImage";
			this.pictureBox1.Size = new Size(159, 310);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			//
			// radioButtonAuto
			//
			this.radioButtonAuto.AutoSize = true;
			this.radioButtonAuto.Location = new Point(179, 30);
			this.radioButtonAuto.Name = "radioButtonAuto";
			this.radioButtonAuto.Size = new Size(71, 16);
			this.radioButtonAuto.TabIndex = 1;
			this.radioButtonAuto.TabStop = true;
			this.radioButtonAuto.Text = "自动模式";
			this.radioButtonAuto.UseVisualStyleBackColor = true;
			this.radioButtonAuto.CheckedChanged += new EventHandler(radioButtonAuto_CheckedChanged);
			//
			// labelAuto
			//
			this.labelAuto.AutoSize = true;
			this.labelAuto.Location = new Point(168, 0);
			this.labelAuto.Name = "labelAuto";
			this.labelAuto.Size = new Size(131, 12);
			this.labelAuto.TabIndex = 2;
			this.labelAuto.Text = "注册信息可能已经保存并且";
			//
			// labelAutoComment
			//
			this.labelAutoComment.AutoSize = true;
			this.labelAutoComment.ForeColor = SystemColors.ActiveCaptionText;
			this.labelAutoComment.Location = new Point(258, 33);
			this.labelAutoComment.Name = "labelAutoComment";
			this.labelAutoComment.Size = new Size(101, 12);
			this.labelAutoComment.TabIndex = 3;
			this.labelAutoComment.Text = "能自动获取注册信息";
			//
			// radioButtonLocal
			//
			this.radioButtonLocal.AutoSize = true;
			this.radioButtonLocal.Location = new Point(179, 52);
			this.radioButtonLocal.Name = "radioButtonLocal";
			this.radioButtonLocal.Size = new Size(71, 16);
			this.radioButtonLocal.TabIndex = 4;
			this.radioButtonLocal.TabStop = true;
			this.radioButtonLocal.Text = "本地模式";
			this.radioButtonLocal.UseVisualStyleBackColor = true;
			this.radioButtonLocal.CheckedChanged += new EventHandler(radioButtonLocal_CheckedChanged);
			//
			// labelSStation
			//
			this.labelSStation.AutoSize = true;
			this.labelSStation.Location = new Point(198, 72);
			this.labelSStation.Name = "labelSStation";
			this.labelSStation.Size = new Size(209, 12);
			this.labelSStation.TabIndex = 5;
			this.labelSStation.Text = "须在此计算机上安装加密服务器;";
			//
			// labelLocalComment
			//
			this.labelLocalComment.AutoSize = true;
			this.labelLocalComment.Location = new Point(198, 88);
			this.labelLocalComment.Name = "labelLocalComment";
			this.labelLocalComment.Size = new Size(173, 12);
			this.labelLocalComment.TabIndex = 6;
			this.labelLocalComment.Text = "在加密保护窗口点击注册;";
			//
			// radioButtonNetwork
			//
			this.radioButtonNetwork.AutoSize = true;
			this.radioButtonNetwork.Location = new Point(179, 109);
			this.radioButtonNetwork.Name = "radioButtonNetwork";
			this.radioButtonNetwork.Size = new Size(71, 16);
			this.radioButtonNetwork.TabIndex = 7;
			this.radioButtonNetwork.TabStop = true;
			this.radioButtonNetwork.Text = "网络模式";
			this.radioButtonNetwork.UseVisualStyleBackColor = true;
			this.radioButtonNetwork.CheckedChanged += new EventHandler(radioButtonNetwork_CheckedChanged);
			//
			// labelNetworkCommentLine1
			//
			this.labelNetworkCommentLine1.AutoSize = true;
			this.labelNetworkCommentLine1.Location = new Point(198, 144);
			this.labelNetworkCommentLine1.Name = "labelNetworkCommentLine1";
			this.labelNetworkCommentLine1.Size = new Size(173, 12);
			this.labelNetworkCommentLine1.TabIndex = 9;
			this.labelNetworkCommentLine1.Text = "在加密保护窗口点击注册;";
			//
			// labelNetworkCommentLine2
			//
			this.labelNetworkCommentLine2.AutoSize = true;
			this.labelNetworkCommentLine2.Location = new Point(198, 128);
			this.labelNetworkCommentLine2.Name = "labelNetworkCommentLine2";
			this.labelNetworkCommentLine2.Size = new Size(209, 12);
			this.labelNetworkCommentLine2.TabIndex = 8;
			this.labelNetworkCommentLine2.Text = "网络上已经安装加密服务器;";
			//
			// buttonOK
			//
			this.buttonOK.Location = new Point(193, 276);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new Size(75, 23);
			this.buttonOK.TabIndex = 14;
			this.buttonOK.Text = "刷新";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new EventHandler(buttonOK_Click);
			//
			// buttonCancel
			//
			this.buttonCancel.Location = new Point(275, 276);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new Size(75, 23);
			this.buttonCancel.TabIndex = 15;
			this.buttonCancel.Text = "跳过";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new EventHandler(buttonCancel_Click);
			//
			// buttonExit
			//
			this.buttonExit.Location = new Point(357, 276);
			this.buttonExit.Name = "buttonExit";
			this.buttonExit.Size = new Size(75, 23);
			this.buttonExit.TabIndex = 16;
			this.buttonExit.Text = "退出(&X)";
			this.buttonExit.UseVisualStyleBackColor = true;
			this.buttonExit.Click += new EventHandler(buttonExit_Click);
			//
			// labelServer
			//
			this.labelServer.AutoSize = true;
			this.labelServer.Location = new Point(198, 163);
			this.labelServer.Name = "labelServer";
			this.labelServer.Size = new Size(95, 12);
			this.labelServer.TabIndex = 17;
			this.labelServer.Text = "网络加密服务器;";
			//
			// comboBoxServer
			//
			this.comboBoxServer.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxServer.FormattingEnabled = true;
			this.comboBoxServer.Items.AddRange(new object[] {
            "自动搜索加密服务器",
            "手动输入加密服务器名"});
			this.comboBoxServer.Location = new Point(300, 160);
			this.comboBoxServer.Name = "comboBoxServer";
			this.comboBoxServer.Size = new Size(121, 20);
			this.comboBoxServer.TabIndex = 18;
			this.comboBoxServer.SelectedIndexChanged += new EventHandler(comboBoxServer_SelectedIndexChanged);
			//
			// labelServerName
			//
			this.labelServerName.AutoSize = true;
			this.labelServerName.Location = new Point(198, 184);
			this.labelServerName.Name = "labelServerName";
			this.labelServerName.Size = new Size(167, 12);
			this.labelServerName.TabIndex = 19;
			this.labelServerName.Text = "手动输入加密服务器名称;";
			//
			// textBoxServer
			//
			this.textBoxServer.Location = new Point(200, 200);
			this.textBoxServer.Name = "textBoxServer";
			this.textBoxServer.Size = new Size(221, 21);
			this.textBoxServer.TabIndex = 20;
			//
			// radioButtonCloud
			//
			this.radioButtonCloud.AutoSize = true;
			this.radioButtonCloud.Location = new Point(179, 227);
			this.radioButtonCloud.Name = "radiobuttoncloud";
			this.radioButtonCloud.Size = new Size(71, 16);
			this.radioButtonCloud.TabIndex = 21;
			this.radioButtonCloud.TabStop = true;
			this.radioButtonCloud.Text = "云授权!";
			this.radioButtonCloud.UseVisualStyleBackColor = true;
			this.radioButtonCloud.CheckedChanged += new EventHandler(radioButtonCloud_CheckedChanged);
			//
			// radioButtonSlock
			//
			this.radioButtonSlock.AutoSize = true;
			this.radioButtonSlock.Location = new Point(179, 249);
			this.radioButtonSlock.Name = "radiobuttonslock";
			this.radioButtonSlock.Size = new Size(47, 16);
			this.radioButtonSlock.TabIndex = 22;
			this.radioButtonSlock.TabStop = true;
			this.radioButtonSlock.Text = "U盾";
			this.radioButtonSlock.UseVisualStyleBackColor = true;
			this.radioButtonSlock.CheckedChanged += new EventHandler(radioButtonSlock_CheckedChanged);
			//
			// ChooseLoginForm
			//
			this.AutoScaleDimensions = new SizeF(6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(442, 311);
			this.Controls.Add(this.radioButtonSlock);
			this.Controls.Add(this.radioButtonCloud);
			this.Controls.Add(this.textBoxServer);
			this.Controls.Add(this.labelServerName);
			this.Controls.Add(this.comboBoxServer);
			this.Controls.Add(this.labelServer);
			this.Controls.Add(this.buttonExit);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.labelNetworkCommentLine1);
			this.Controls.Add(this.labelNetworkCommentLine2);
			this.Controls.Add(this.radioButtonNetwork);
			this.Controls.Add(this.labelLocalComment);
			this.Controls.Add(this.labelSStation);
			this.Controls.Add(this.radioButtonLocal);
			this.Controls.Add(this.labelAutoComment);
			this.Controls.Add(this.labelAuto);
			this.Controls.Add(this.radioButtonAuto);
			this.Controls.Add(this.pictureBox1);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ChooseLoginForm";
			this.Text = "KEY加密保护";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		private IContainer components = null;
		private PictureBox pictureBox1;
		private RadioButton radioButtonAuto;
		private Label labelAuto;
		private Label labelAutoComment;
		private RadioButton radioButtonLocal;
		private Label labelSStation;
		private Label labelLocalComment;
		private RadioButton radioButtonNetwork;
		private Label labelNetworkCommentLine1;
		private Label labelNetworkCommentLine2;
		private Button buttonOK;
		private Button buttonCancel;
		private Button buttonExit;
		private Label labelServer;
		private ComboBox comboBoxServer;
		private Label labelServerName;
		private TextBox textBoxServer;
		private RadioButton radioButtonCloud;
		private RadioButton radioButtonSlock;
	}
}
