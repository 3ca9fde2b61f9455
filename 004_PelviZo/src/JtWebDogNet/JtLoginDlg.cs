/*
 * Shows a login dialog for an account tied to a product code. It keeps the account, the encrypted
 * password and the checkbox choices in the JtNetDogSettingData singleton, and it talks to the
 * server through JtOperate. The constructor builds the controls and fills them from saved
 * settings. A caller then supplies the product code, the need-node flag and any saved token before
 * the form is shown, because the Load handler reads them to restore a logged-in view or to enable
 * login and possibly log in automatically. Login and logout update the token and the has-node
 * flag, toggle the controls, write the status box, resize the form and save settings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PelviZo;
using System.Diagnostics;
using PelviZo.Jt360;

namespace JtWebDogNet
{
    public class JtLoginDlg : Form
    {
        /// <summary>
        /// Product code passed with every JtOperate call; while it is null or empty, the Load
        /// handler, login and logout all do nothing.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string productCode;

        /// <summary>
        /// Session token returned by JtOperate.Login; an empty string means logged out.
        /// SaveSettings stores it as Jt360Token, so clearing it on logout is persisted too.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string token;

        /// <summary>
        /// Set by the caller; when true, login asks JtOperate.Alive and the status text takes the
        /// GetString(528) prefix instead of GetString(622).
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isNeedUseNode;

        /// <summary>
        /// Result exposed by GetHasUse360Node. It becomes true only after node info differs from
        /// the GetString(504) value and JtOperate.Expire returns non-empty text; at login this also
        /// needs a non-empty JtOperate.Alive reply. Logout, failed checks and LoadSettings set it
        /// false.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool hasUse360Node;

        private IContainer components;
        private Label labelAccount;
        private TextBox textAccount;
        private Label labelPassword;
        private TextBox textPassword;
        private Button buttonLogin;
        private CheckBox checkKeepPassword;
        private CheckBox checkAutoLogin;
        private LinkLabel linkRegister;
        private LinkLabel linkModifyPassword;
        private LinkLabel linkForgotPassword;
        private LinkLabel linkHelp;
        private Button buttonLogout;
        private TextBox textStatus;

        /// <summary>
        /// Private accessors wrap each backing field; the public setters and getters below go
        /// through them.
        /// </summary>
        private string GetProductCodeValue()
        {
            return productCode;
        }

        private void SetProductCodeValue(string value)
        {
            productCode = value;
        }

        private string GetTokenValue()
        {
            return token;
        }

        private void SetTokenValue(string value)
        {
            token = value;
        }

        private bool GetNeedUseNodeValue()
        {
            return isNeedUseNode;
        }

        private void SetNeedUseNodeValue(bool value)
        {
            isNeedUseNode = value;
        }

        private bool GetHasUseNodeValue()
        {
            return hasUse360Node;
        }

        private void SetHasUseNodeValue(bool value)
        {
            hasUse360Node = value;
        }

        /// <summary>
        /// The bootstrap call runs before any control is built. LoadSettings must come after
        /// InitializeComponent because it writes into the text boxes and checkboxes that method
        /// creates.
        /// </summary>
        public JtLoginDlg()
        {
            RuntimeBootstrap.AppBootstrap.Initialize();
            components = null;
            InitializeComponent();
            LoadSettings();
        }

        /// <summary>
        /// Must be called before the form is shown, since the Load handler reads the product code
        /// and an empty code leaves the dialog inert.
        /// </summary>
        public void SetProductCode(string strProductCode)
        {
            SetProductCodeValue(strProductCode);
        }

        public void SetIsNeedUseNode(bool bIsNeedUseNode)
        {
            SetNeedUseNodeValue(bIsNeedUseNode);
        }

        /// <summary>
        /// A token set here before showing lets the Load handler check it with
        /// JtOperate.GetNodeInfo and restore the logged-in view without a new login.
        /// </summary>
        public void SetToken(string strToken)
        {
            SetTokenValue(strToken);
        }

        public string GetToken()
        {
            return GetTokenValue();
        }

        public bool GetHasUse360Node()
        {
            return GetHasUseNodeValue();
        }

        /// <summary>
        /// Runs only when Decoder.Check(24) is false. The stored password is DES-decrypted and
        /// shown only if the keep-password setting equals GetString(0), the value SaveSettings
        /// writes for a checked box. An auto-login setting with that value also forces
        /// keep-password on and locks it, the same rule checkAutoLogin_Click applies.
        /// </summary>
        private void LoadSettings()
        {
            if (!StringResources.Decoder.Check(24))
            {
                string account = JtNetDogSettingData.GetInstance().Jt360Account;
                string keepPassword = JtNetDogSettingData.GetInstance().Jt360KeepPassword;
                string autoLogin = JtNetDogSettingData.GetInstance().Jt360AutoLogin;
                string password = JtNetDogSettingData.GetInstance().Jt360Password;
                password = DESEncrypt.Decrypt(password);
                textAccount.Text = account;
                if (keepPassword == StringResources.Decoder.GetString(0))
                {
                    textPassword.Text = password;
                    checkKeepPassword.Checked = true;
                }
                else
                {
                    textPassword.Text = "";
                    checkKeepPassword.Checked = false;
                }
                if (autoLogin == StringResources.Decoder.GetString(0))
                {
                    checkAutoLogin.Checked = true;
                    checkKeepPassword.Checked = true;
                    checkKeepPassword.Enabled = false;
                }
                else
                {
                    checkAutoLogin.Checked = false;
                    checkKeepPassword.Enabled = true;
                }
                SetHasUseNodeValue(false);
            }
        }

        private void JtLoginDlg_Load(object b, EventArgs o)
        {
            InitLoginState();
        }

        /// <summary>
        /// Runs from the Load event, only when Decoder.Check(28) is true and a product code is set.
        /// </summary>
        private void InitLoginState()
        {
            if (StringResources.Decoder.Check(28))
            {
                if (string.IsNullOrEmpty(GetProductCodeValue()))
                {
                    return;
                }
                // A GetNodeInfo reply equal to GetString(504) marks the session unusable. The
                // token is then cleared and control falls through to the logged-out setup below.
                if (GetTokenValue() != null && GetTokenValue().Length != 0)
                {
                    string nodeInfo = JtOperate.GetNodeInfo(GetTokenValue(), GetProductCodeValue());
                    string message = "";
                    if (nodeInfo == StringResources.Decoder.GetString(504))
                    {
                        SetHasUseNodeValue(false);
                        SetTokenValue("");
                    }
                    else
                    {
                        buttonLogin.Text = StringResources.Decoder.GetString(518);
                        buttonLogin.Enabled = false;
                        buttonLogout.Enabled = true;
                        textAccount.Enabled = false;
                        textPassword.Enabled = false;
                        // Without the need-node flag the has-node result is false whatever Expire
                        // would say, so Expire is not called.
                        if (GetNeedUseNodeValue())
                        {
                            message += StringResources.Decoder.GetString(528);
                            string text = JtOperate.Expire(GetTokenValue(), GetProductCodeValue());
                            if (text.Length != 0)
                            {
                                message += StringResources.Decoder.GetString(550);
                                message = message + StringResources.Decoder.GetString(578) + text;
                                textStatus.Text = message;
                                textStatus.ForeColor = Color.Red;
                                SetHasUseNodeValue(true);
                            }
                            else
                            {
                                message += StringResources.Decoder.GetString(594);
                                textStatus.Text = message;
                                textStatus.ForeColor = Color.Red;
                                SetHasUseNodeValue(false);
                            }
                        }
                        else
                        {
                            message += StringResources.Decoder.GetString(622);
                            message += StringResources.Decoder.GetString(594);
                            textStatus.Text = message;
                            textStatus.ForeColor = Color.Red;
                            SetHasUseNodeValue(false);
                        }
                        // Grows the form by the status box's client height plus 10 pixels. This
                        // reveals the box, which sits at y=208 below the 207-pixel client area.
                        // For example, with a status client height of 41 the form grows by 51
                        // pixels.
                        Rectangle clientRectangle = textStatus.ClientRectangle;
                        int width = base.Size.Width;
                        int num = base.Size.Height + 10 + clientRectangle.Height;
                        base.Size = new Size(width, num);
                        return;
                    }
                }
                // Logged-out setup, reached with no token or after an unusable one was cleared.
                buttonLogin.Enabled = true;
                buttonLogout.Enabled = false;
                textAccount.Enabled = true;
                textPassword.Enabled = true;
                // Reads a stored value with GetString(644) as the default, under keys
                // GetString(650) and GetString(674). These are also the form's Name and the
                // auto-login checkbox's Name in InitializeComponent. If the value equals
                // GetString(0), the checked value, login runs at once with null sender and args.
                string defData = StringResources.Decoder.GetString(644);
                JtUtils.GetData(StringResources.Decoder.GetString(650), StringResources.Decoder.GetString(674), ref defData);
                if (defData == StringResources.Decoder.GetString(0))
                {
                    buttonLogin_Click(null, null);
                }
            }
        }

        /// <summary>
        /// Runs only when Decoder.Check(32) is false. The password ends up stored DES-encrypted,
        /// and it is blanked when keep-password is off. Checkboxes are saved as GetString(0) when
        /// checked and GetString(644) when unchecked, matching LoadSettings. The token is stored
        /// too, then JtNetDogSettingData.Save persists everything.
        /// </summary>
        private void SaveSettings()
        {
            if (!StringResources.Decoder.Check(32))
            {
                JtNetDogSettingData.GetInstance().Jt360Account = textAccount.Text;
                JtNetDogSettingData.GetInstance().Jt360Password = textPassword.Text;
                JtNetDogSettingData.GetInstance().Jt360Password = DESEncrypt.Encrypt(textPassword.Text);
                if (checkKeepPassword.Checked)
                {
                    JtNetDogSettingData.GetInstance().Jt360KeepPassword = StringResources.Decoder.GetString(0);
                }
                else
                {
                    JtNetDogSettingData.GetInstance().Jt360KeepPassword = StringResources.Decoder.GetString(644);
                    JtNetDogSettingData.GetInstance().Jt360Password = "";
                }
                if (checkAutoLogin.Checked)
                {
                    JtNetDogSettingData.GetInstance().Jt360AutoLogin = StringResources.Decoder.GetString(0);
                }
                else
                {
                    JtNetDogSettingData.GetInstance().Jt360AutoLogin = StringResources.Decoder.GetString(644);
                }
                JtNetDogSettingData.GetInstance().Jt360Token = GetTokenValue();
                JtNetDogSettingData.Save();
            }
        }

        /// <summary>
        /// Runs only when Decoder.Check(36) is true and a product code is set, including the
        /// auto-login call from InitLoginState. An empty token from JtOperate.Login shows the
        /// GetString(714) message. Settings are saved on both outcomes, so a failed login still
        /// stores the typed account.
        /// </summary>
        private void buttonLogin_Click(object b, EventArgs o)
        {
            if (StringResources.Decoder.Check(36) && !string.IsNullOrEmpty(GetProductCodeValue()))
            {
                string text = textAccount.Text;
                string text2 = textPassword.Text;
                SetTokenValue(JtOperate.Login(text, text2, GetProductCodeValue()));
                if (GetTokenValue().Length != 0)
                {
                    buttonLogin.Text = StringResources.Decoder.GetString(518);
                    buttonLogin.Enabled = false;
                    buttonLogout.Enabled = true;
                    textAccount.Enabled = false;
                    textPassword.Enabled = false;
                    bool flag = false;
                    // When node use is required, a non-empty JtOperate.Alive reply marks the node
                    // alive; otherwise the has-node flag is cleared at once.
                    if (GetNeedUseNodeValue())
                    {
                        string text3 = JtOperate.Alive(GetTokenValue(), GetProductCodeValue());
                        if (text3.Length != 0)
                        {
                            flag = true;
                        }
                    }
                    else
                    {
                        SetHasUseNodeValue(false);
                    }
                    string nodeInfo = JtOperate.GetNodeInfo(GetTokenValue(), GetProductCodeValue());
                    // The status box is filled and the form enlarged only when node info is
                    // non-empty and differs from GetString(504). Otherwise the controls stay
                    // logged in with no status text.
                    if (nodeInfo != StringResources.Decoder.GetString(504) && nodeInfo.Length != 0)
                    {
                        // For an alive node, a non-empty Expire reply is appended after
                        // GetString(550) and GetString(578) and sets the has-node flag. An empty
                        // reply appends GetString(594) and clears the flag.
                        if (flag)
                        {
                            string text4 = StringResources.Decoder.GetString(528);
                            if (!GetNeedUseNodeValue())
                            {
                                text4 = StringResources.Decoder.GetString(622);
                            }
                            string text5 = JtOperate.Expire(GetTokenValue(), GetProductCodeValue());
                            if (text5.Length != 0)
                            {
                                text4 += StringResources.Decoder.GetString(550);
                                text4 = text4 + StringResources.Decoder.GetString(578) + text5;
                                textStatus.Text = text4;
                                textStatus.ForeColor = Color.Red;
                                SetHasUseNodeValue(true);
                            }
                            else
                            {
                                text4 += StringResources.Decoder.GetString(594);
                                textStatus.Text = text4;
                                textStatus.ForeColor = Color.Red;
                                SetHasUseNodeValue(false);
                            }
                        }
                        else
                        {
                            // Node not alive or not required: the prefix follows the need-node
                            // flag, then GetString(594) is appended, and the has-node flag is
                            // false.
                            string text6 = StringResources.Decoder.GetString(622);
                            if (GetNeedUseNodeValue())
                            {
                                text6 = StringResources.Decoder.GetString(528);
                            }
                            text6 += StringResources.Decoder.GetString(594);
                            textStatus.Text = text6;
                            textStatus.ForeColor = Color.Red;
                            SetHasUseNodeValue(false);
                        }
                        Rectangle clientRectangle = textStatus.ClientRectangle;
                        int width = base.Size.Width;
                        int num = base.Size.Height + 10 + clientRectangle.Height;
                        base.Size = new Size(width, num);
                    }
                }
                else
                {
                    MessageBox.Show(StringResources.Decoder.GetString(714));
                }
                SaveSettings();
            }
        }

        /// <summary>
        /// Runs only when Decoder.Check(40) is false and a product code is set. JtOperate.Exist
        /// must receive the token before the next line clears it, and SaveSettings then stores the
        /// empty token.
        /// </summary>
        private void buttonLogout_Click(object b, EventArgs o)
        {
            if (!StringResources.Decoder.Check(40) && !string.IsNullOrEmpty(GetProductCodeValue()))
            {
                JtOperate.Exist(GetTokenValue(), GetProductCodeValue());
                SetTokenValue("");
                SetHasUseNodeValue(false);
                buttonLogin.Text = StringResources.Decoder.GetString(726);
                buttonLogin.Enabled = true;
                buttonLogout.Enabled = false;
                textAccount.Enabled = true;
                textPassword.Enabled = true;
                SaveSettings();
                Rectangle clientRectangle = textStatus.ClientRectangle;
                int width = base.Size.Width;
                // Shrinks by the same status height plus 10 that login added. With the design
                // sizes, a form never enlarged has client height 207 against the status top of 208
                // and fails the test below. After growing by 51 to 258 it passes and shrinks back.
                int num = base.Size.Height - clientRectangle.Height - 10;
                if (ClientSize.Height > textStatus.Top)     // only a form enlarged for the status
                {
                    base.Size = new Size(width, num);
                }
            }
        }

        /// <summary>
        /// Register opens the dialog in show type 0; the modify-password and forgot-password links
        /// both use show type 1, prefilled with the typed account.
        /// </summary>
        private void linkRegister_LinkClicked(object b, LinkLabelLinkClickedEventArgs o)
        {
            JtRegisterDlg jtRegisterDlg = new JtRegisterDlg();
            jtRegisterDlg.SetShowType(0);
            jtRegisterDlg.ShowDialog();
        }

        private void linkModifyPassword_LinkClicked(object b, LinkLabelLinkClickedEventArgs o)
        {
            JtRegisterDlg jtRegisterDlg = new JtRegisterDlg();
            jtRegisterDlg.SetShowType(1);
            jtRegisterDlg.SetDefAccount(textAccount.Text);
            jtRegisterDlg.ShowDialog();
        }

        private void linkForgotPassword_LinkClicked(object b, LinkLabelLinkClickedEventArgs o)
        {
            JtRegisterDlg jtRegisterDlg = new JtRegisterDlg();
            jtRegisterDlg.SetShowType(1);
            jtRegisterDlg.SetDefAccount(textAccount.Text);
            jtRegisterDlg.ShowDialog();
        }

        private void linkHelp_LinkClicked(object b, LinkLabelLinkClickedEventArgs o)
        {
            // Hands the GetString(734) text to Process.Start as is.
            Process.Start(StringResources.Decoder.GetString(734));
        }

        /// <summary>
        /// Saving on close keeps checkbox and account changes made without logging in or out.
        /// </summary>
        private void JtLoginDlg_FormClosing(object b, FormClosingEventArgs o)
        {
            SaveSettings();
        }

        /// <summary>
        /// Keeps the rule that auto-login implies a remembered password. Checking it forces
        /// keep-password on and locks it; unchecking only unlocks keep-password and leaves its
        /// state as is.
        /// </summary>
        private void checkAutoLogin_Click(object b, EventArgs o)
        {
            bool isAutoLogin = checkAutoLogin.Checked;
            if (isAutoLogin)
            {
                checkKeepPassword.Checked = true;
                checkKeepPassword.Enabled = false;
            }
            else
            {
                checkKeepPassword.Enabled = true;
            }
        }

        /// <summary>
        /// Disposes the components container when one exists, then lets the Form base release its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls only when Decoder.Check(44) is true, taking names and
        /// captions from StringResources.Decoder, and wires the click, link, Load and FormClosing
        /// handlers. The status box sits at y=208 with height 45, just below the 207-pixel client
        /// area, so it stays hidden until login or load enlarges the form.
        /// </summary>
        private void InitializeComponent()
        {
            if (StringResources.Decoder.Check(44))
            {
                labelAccount = new Label();
                textAccount = new TextBox();
                labelPassword = new Label();
                textPassword = new TextBox();
                buttonLogin = new Button();
                checkKeepPassword = new CheckBox();
                checkAutoLogin = new CheckBox();
                linkRegister = new LinkLabel();
                linkModifyPassword = new LinkLabel();
                linkForgotPassword = new LinkLabel();
                linkHelp = new LinkLabel();
                buttonLogout = new Button();
                textStatus = new TextBox();
                SuspendLayout();
                labelAccount.AutoSize = true;
                labelAccount.Location = new Point(12, 23);
                labelAccount.Name = StringResources.Decoder.GetString(796);
                labelAccount.Size = new Size(41, 12);
                labelAccount.TabIndex = 4;
                labelAccount.Text = StringResources.Decoder.GetString(812);
                textAccount.Location = new Point(68, 18);
                textAccount.Name = StringResources.Decoder.GetString(822);
                textAccount.Size = new Size(150, 21);
                textAccount.TabIndex = 5;
                textAccount.Text = StringResources.Decoder.GetString(856);
                labelPassword.AutoSize = true;
                labelPassword.Location = new Point(12, 57);
                labelPassword.Name = StringResources.Decoder.GetString(874);
                labelPassword.Size = new Size(41, 12);
                labelPassword.TabIndex = 6;
                labelPassword.Text = StringResources.Decoder.GetString(890);
                textPassword.Location = new Point(68, 52);
                textPassword.Name = StringResources.Decoder.GetString(900);
                textPassword.Size = new Size(150, 21);
                textPassword.TabIndex = 7;
                textPassword.Text = StringResources.Decoder.GetString(936);
                buttonLogin.Location = new Point(14, 150);
                buttonLogin.Name = StringResources.Decoder.GetString(952);
                buttonLogin.Size = new Size(204, 23);
                buttonLogin.TabIndex = 8;
                buttonLogin.Text = StringResources.Decoder.GetString(726);
                buttonLogin.UseVisualStyleBackColor = true;
                buttonLogin.Click += buttonLogin_Click;
                checkKeepPassword.AutoSize = true;
                checkKeepPassword.Location = new Point(14, 88);
                checkKeepPassword.Name = StringResources.Decoder.GetString(980);
                checkKeepPassword.Size = new Size(72, 16);
                checkKeepPassword.TabIndex = 9;
                checkKeepPassword.Text = StringResources.Decoder.GetString(1026);
                checkKeepPassword.UseVisualStyleBackColor = true;
                checkAutoLogin.AutoSize = true;
                checkAutoLogin.Location = new Point(90, 88);
                checkAutoLogin.Name = StringResources.Decoder.GetString(674);
                checkAutoLogin.Size = new Size(72, 16);
                checkAutoLogin.TabIndex = 10;
                checkAutoLogin.Text = StringResources.Decoder.GetString(1038);
                checkAutoLogin.UseVisualStyleBackColor = true;
                checkAutoLogin.Click += checkAutoLogin_Click;
                linkRegister.AutoSize = true;
                linkRegister.Location = new Point(12, 122);
                linkRegister.Name = StringResources.Decoder.GetString(1050);
                linkRegister.Size = new Size(53, 12);
                linkRegister.TabIndex = 11;
                linkRegister.TabStop = true;
                linkRegister.Text = StringResources.Decoder.GetString(1104);
                linkRegister.LinkClicked += linkRegister_LinkClicked;
                linkModifyPassword.AutoSize = true;
                linkModifyPassword.Location = new Point(89, 122);
                linkModifyPassword.Name = StringResources.Decoder.GetString(1116);
                linkModifyPassword.Size = new Size(53, 12);
                linkModifyPassword.TabIndex = 12;
                linkModifyPassword.TabStop = true;
                linkModifyPassword.Text = StringResources.Decoder.GetString(1168);
                linkModifyPassword.LinkClicked += linkModifyPassword_LinkClicked;
                linkForgotPassword.AutoSize = true;
                linkForgotPassword.Location = new Point(166, 88);
                linkForgotPassword.Name = StringResources.Decoder.GetString(1180);
                linkForgotPassword.Size = new Size(53, 12);
                linkForgotPassword.TabIndex = 13;
                linkForgotPassword.TabStop = true;
                linkForgotPassword.Text = StringResources.Decoder.GetString(1232);
                linkForgotPassword.LinkClicked += linkForgotPassword_LinkClicked;
                linkHelp.AutoSize = true;
                linkHelp.Location = new Point(166, 122);
                linkHelp.Name = StringResources.Decoder.GetString(1244);
                linkHelp.Size = new Size(53, 12);
                linkHelp.TabIndex = 14;
                linkHelp.TabStop = true;
                linkHelp.Text = StringResources.Decoder.GetString(1286);
                linkHelp.LinkClicked += linkHelp_LinkClicked;
                buttonLogout.Location = new Point(14, 179);
                buttonLogout.Name = StringResources.Decoder.GetString(1298);
                buttonLogout.Size = new Size(204, 23);
                buttonLogout.TabIndex = 15;
                buttonLogout.Text = StringResources.Decoder.GetString(1324);
                buttonLogout.UseVisualStyleBackColor = true;
                buttonLogout.Click += buttonLogout_Click;
                textStatus.Location = new Point(15, 208);
                textStatus.Multiline = true;
                textStatus.Name = StringResources.Decoder.GetString(1336);
                textStatus.Size = new Size(204, 45);
                textStatus.TabIndex = 16;
                AutoScaleDimensions = new SizeF(6f, 12f);
                AutoScaleMode = AutoScaleMode.Font;
                ClientSize = new Size(230, 207);
                Controls.Add(textStatus);
                Controls.Add(buttonLogout);
                Controls.Add(linkHelp);
                Controls.Add(linkForgotPassword);
                Controls.Add(linkModifyPassword);
                Controls.Add(linkRegister);
                Controls.Add(checkAutoLogin);
                Controls.Add(checkKeepPassword);
                Controls.Add(buttonLogin);
                Controls.Add(labelAccount);
                Controls.Add(textAccount);
                Controls.Add(labelPassword);
                Controls.Add(textPassword);
                FormBorderStyle = FormBorderStyle.FixedDialog;
                MaximizeBox = false;
                MinimizeBox = false;
                Name = StringResources.Decoder.GetString(650);
                StartPosition = FormStartPosition.CenterScreen;
                Text = StringResources.Decoder.GetString(1372);
                FormClosing += JtLoginDlg_FormClosing;
                Load += JtLoginDlg_Load;
                ResumeLayout(false);
                PerformLayout();
            }
        }
    }
}
