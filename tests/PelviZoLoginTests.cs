/*
 * Drives the cloud-login dialog, Jt360DogNet and the JtOperate web calls against a LicenseServer
 * that refuses every request. It then checks the requests the server received and what the
 * settings hold after a Restart. xUnit builds a new instance per test, so each test gets its own
 * server, set as Jt360Server on freshly wiped settings and stopped in Dispose. Dialog tests run
 * the modal call inside ModalCloser.Run; its callback drives the open form through controls found
 * by name, and the count of windows shown is asserted.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using JtWebDogNet;
using Microsoft.Win32;
using PelviZo;
using Stubs;
using Xunit;

namespace Tests
{
    [Collection("PelviZo")]
    public class PelviZoLoginTests : IDisposable
    {
        readonly LicenseServer server = new LicenseServer();
        /// <summary>
        /// The stored value the settings treat as ticked. Written to Jt360KeepPassword, it makes
        /// the dialog open with #980 checked, and it is what Jt360AutoLogin holds once #674 has
        /// been ticked.
        /// </summary>
        static readonly string Marker0 = StringResources.Decoder.GetString(0);

        public PelviZoLoginTests()
        {
            Registry.CurrentUser.CreateSubKey("Software").Close();     // as on Windows
            PelviZoFixture.StartFresh();
            JtNetDogSettingData.GetInstance().Jt360Server = server.Address;
            // Saved to disk so that a Restart inside a test rereads the server address along with
            // everything else.
            JtNetDogSettingData.Save();
        }

        public void Dispose() { server.Dispose(); }

        // What a mouse click raises: LinkClicked on a link, Click (which also toggles a check box)
        // on anything else.
        static void Click(Control control)
        {
            // Both handlers are protected, so they are reached by reflection; a link event is
            // raised for the label's first link.
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            if (control is LinkLabel link)
                typeof(LinkLabel).GetMethod("OnLinkClicked", flags).Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
            else
                typeof(Control).GetMethod("OnClick", flags).Invoke(control, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void LoginDialogIsRefusedAndSavesTheAccountOnClose()
        {
            JtNetDogSettingData settings = JtNetDogSettingData.GetInstance();
            settings.Jt360Account = "stored";
            // Stored DES-encrypted; the dialog shows it decrypted, which the "secret" check
            // proves.
            settings.Jt360Password = DESEncrypt.Encrypt("secret");
            settings.Jt360KeepPassword = Marker0;
            JtNetDogSettingData.Save();

            string account = null, password = null, status = null;
            bool keep = false, stays = false;
            int result = -1;
            var shown = ModalCloser.Run(() => result = Jt360DogNet.ShowLogin360Dlg(25), f =>
            {
                account = ModalCloser.Find<TextBox>(f, "#822").Text;
                password = ModalCloser.Find<TextBox>(f, "#900").Text;
                keep = ModalCloser.Find<CheckBox>(f, "#980").Checked;
                ModalCloser.Find<TextBox>(f, "#822").Text = "";
                ModalCloser.Find<Button>(f, "#952").PerformClick();            // empty account
                ModalCloser.Find<TextBox>(f, "#822").Text = "13800000000";
                ModalCloser.Find<TextBox>(f, "#900").Text = "pass";
                ModalCloser.Find<Button>(f, "#952").PerformClick();            // refused
                stays = f.Visible;
                status = ModalCloser.Find<Button>(f, "#952").Text;
                ModalCloser.Find<CheckBox>(f, "#980").Checked = false;
                f.Close();
            }, DialogResult.OK);
            Assert.Equal("stored", account);
            Assert.Equal("secret", password);
            Assert.True(keep);
            Assert.True(stays);
            Assert.Equal(StringResources.Decoder.GetString(726), status);     // unchanged
            Assert.Equal(3, shown.Count);                                       // the dialog and two failures
            Assert.Equal(0, result);
            Assert.Equal(-1, ZalvaNiaUser.GetStatus());                        // no dog started
            // Single finds one Login request, so the empty-account click was rejected locally and
            // sent nothing. The password goes out hashed by Md5Helper.Encrypt, not as typed.
            string login = server.TakeRequests().Single(r => r.Contains("/PprdDog/Login"));
            Assert.Contains("userName=13800000000", login);
            Assert.Contains("userPassword=" + Md5Helper.Encrypt("pass", 32), login);

            // Restart drops the in-memory settings, so these reads come from the file written when
            // the dialog closed. The typed account is kept, but with keep-password unticked
            // neither the password nor the keep flag is kept, and no token was stored.
            PelviZoFixture.Restart();
            settings = JtNetDogSettingData.GetInstance();
            Assert.Equal("13800000000", settings.Jt360Account);
            Assert.Equal("", settings.Jt360Password);                        // not kept
            Assert.NotEqual(Marker0, settings.Jt360KeepPassword);
            Assert.Equal("", settings.Jt360Token);
        }

        [Fact]
        public void LoginDialogLinksLogoutAndAutoLogin()
        {
            JtNetDogSettingData.GetInstance().Jt360Token = "stored-token";      // shown as logged in
            string registerAccount = null, modifyAccount = null;
            bool logoutEnabledBefore = false, loginEnabledAfter = false, keepLocked = false;
            // The callback runs for every form shown. The register dialog appears twice: first
            // from #1050 with an empty account, then from #1116 with the typed one.
            // registerAccount is null only before the first, because TextBox.Text yields an empty
            // string rather than null, and that is how the two branches tell the dialogs apart.
            var shown = ModalCloser.Run(() => JtOperate.LoginByShowDlg("25", "stored-token", true, out string token), f =>
            {
                if (f is PelviZo.Jt360.JtRegisterDlg dlg)
                {
                    if (registerAccount == null)
                    {
                        registerAccount = ModalCloser.Find<TextBox>(dlg, "textAccount").Text;
                        ModalCloser.Find<TextBox>(dlg, "textAccount").Text = "13800000000";
                        // The code request and the OK below are both refused, giving the
                        // registration its two refusal windows; the modify branch sends no code
                        // and adds one. Trace: login 1, register 1 plus 2, modify 1 plus 1, total
                        // 6.
                        ModalCloser.Find<Button>(dlg, "buttonSendCode").PerformClick();
                        ModalCloser.Find<TextBox>(dlg, "textPassword").Text = "pw";
                        ModalCloser.Find<TextBox>(dlg, "textCode").Text = "1234";
                        ModalCloser.Find<Button>(dlg, "buttonOK").PerformClick();
                    }
                    else
                    {
                        modifyAccount = ModalCloser.Find<TextBox>(dlg, "textAccount").Text;
                        ModalCloser.Find<TextBox>(dlg, "textPassword").Text = "pw2";
                        ModalCloser.Find<TextBox>(dlg, "textCode").Text = "1234";
                        ModalCloser.Find<Button>(dlg, "buttonOK").PerformClick();
                    }
                    ModalCloser.Find<Button>(dlg, "buttonCancel").PerformClick();
                    return;
                }
                logoutEnabledBefore = ModalCloser.Find<Button>(f, "#1298").Enabled;
                Click(ModalCloser.Find<Button>(f, "#1298"));
                loginEnabledAfter = ModalCloser.Find<Button>(f, "#952").Enabled;
                ModalCloser.Find<TextBox>(f, "#822").Text = "13800000000";
                Click(ModalCloser.Find<LinkLabel>(f, "#1050"));
                Click(ModalCloser.Find<LinkLabel>(f, "#1116"));
                Click(ModalCloser.Find<CheckBox>(f, "#674"));
                // While auto-login is ticked, keep-password must be both checked and disabled.
                keepLocked = ModalCloser.Find<CheckBox>(f, "#980").Checked && !ModalCloser.Find<CheckBox>(f, "#980").Enabled;
                f.Close();
            }, DialogResult.OK);
            Assert.True(logoutEnabledBefore);
            Assert.True(loginEnabledAfter);
            Assert.Equal("", registerAccount);
            Assert.Equal("13800000000", modifyAccount);
            Assert.True(keepLocked);
            Assert.Equal(6, shown.Count);      // login, register + 2 refusals, modify + 1 refusal
            string[] requests = server.TakeRequests();
            Assert.Contains(requests, r => r.StartsWith("POST /PprdDog/Exist?token=stored-token"));
            Assert.Contains(requests, r => r.StartsWith("GET /PprdDog/VerificationCode?targetNum=13800000000&type=0"));
            Assert.Contains(requests, r => r.StartsWith("GET /PprdDog/Register?userName=13800000000") && r.Contains("yzCode=1234"));
            Assert.Contains(requests, r => r.StartsWith("GET /PprdDog/ModifyPassword?userName=13800000000") && r.Contains("yzCode=1234"));
            PelviZoFixture.Restart();
            Assert.Equal("", JtNetDogSettingData.GetInstance().Jt360Token);
            Assert.Equal(Marker0, JtNetDogSettingData.GetInstance().Jt360AutoLogin);

            // Given a token, a directly built dialog starts logged in; its size is captured before
            // the logout click and must match after it.
            using (var dlg = new JtLoginDlg())                                  // logged in, no status shown
            {
                dlg.SetProductCode("25");
                dlg.SetToken("token");
                Size size = dlg.Size;
                Click(ModalCloser.Find<Button>(dlg, "#1298"));
                Assert.Equal(size, dlg.Size);
            }
        }

        [Fact]
        public void Jt360DogAsksForALoginAndFailsWhenRefused()
        {
            bool started = true;
            // With ReLogin on and no token stored, StartCheck opens the login dialog; the product
            // ID set here is the productCode that ends the login query.
            var dog = new Jt360DogNet();
            dog.SetProductID(25);
            dog.SetReLogin(true);
            var shown = ModalCloser.Run(() => started = dog.StartCheck(0), f =>
            {
                ModalCloser.Find<TextBox>(f, "#822").Text = "13800000000";
                ModalCloser.Find<TextBox>(f, "#900").Text = "pw";
                ModalCloser.Find<Button>(f, "#952").PerformClick();            // refused
                f.Close();
            }, DialogResult.OK);
            Assert.Equal(2, shown.Count);                                       // the login and its refusal
            Assert.False(started);
            Assert.Equal(-1, dog.GetStatus());
            Assert.Contains(server.TakeRequests(), r => r.Contains("/PprdDog/Login?") && r.EndsWith("productCode=25"));

            dog.SetReLogin(false);
            Assert.Empty(ModalCloser.Run(() => started = dog.StartCheck(0)));
            Assert.False(started);                                              // no token, no login asked
        }

        [Fact]
        public void EveryCallIsRefusedByTheServer()
        {
            // Ten calls follow but only nine requests arrive, since Login with an empty account
            // returns "" before sending. Refusals surface as "" for most calls, "refused" for the
            // account calls and "err_param" from GetNodeInfo.
            Assert.Equal("", JtOperate.Login("13800000000", "pw", "25"));
            Assert.Equal("", JtOperate.Login("", "pw", "25"));                 // not sent
            Assert.Equal("refused", JtOperate.Register("13800000000", "pw", "1234"));
            Assert.Equal("refused", JtOperate.VerificationCode("13800000000", "0"));
            Assert.Equal("refused", JtOperate.ModifyPassword("13800000000", "pw", "1234"));
            Assert.Equal("", JtOperate.Modular("token", "25"));
            Assert.Equal("", JtOperate.Expire("token", "25"));
            JtOperate.Exist("token", "25");
            Assert.Equal("", JtOperate.Alive("token", "25"));
            Assert.Equal("err_param", JtOperate.GetNodeInfo("token", "25"));
            Assert.Equal(9, server.TakeRequests().Length);

            using (var dir = new TempDir())
            {
                File.WriteAllText(dir.File("up.txt"), "0123456789");
                Assert.Equal("", JtOperate.UpLoadFile(dir.File("up.txt"), "token", "25"));
                string upload = server.TakeRequests().Single();
                Assert.StartsWith("POST /PprdDog/UploadFile?token=token&productCode=25", upload);
                Assert.Contains("bytes=", upload);
                File.WriteAllText(dir.File("down.txt"), "kept");
                // The server answers 403 and the exception carries that response. The existing
                // file keeps its text, so a refused download writes nothing. Only the name
                // down.txt is sent, not the folder.
                var refused = Assert.Throws<WebException>(() => JtOperate.DownLoadFile(dir.Path + @"\down.txt", "token", "25"));
                Assert.Equal("kept", File.ReadAllText(dir.File("down.txt")));
                Assert.Equal(HttpStatusCode.Forbidden, ((HttpWebResponse)refused.Response).StatusCode);
                Assert.Contains("fileName=down.txt", server.TakeRequests().Single());
                Assert.ThrowsAny<Exception>(() => HttpCilentManager.DownLoadFile(BrokenReply.Serve(), dir.File("down.txt")));
                File.WriteAllText(dir.File("down.txt"), "again");                  // closed after the reply broke off
            }

            server.Dispose();                                                   // the server down
            // With nothing listening, Login and GetNodeInfo return the same values as on a
            // refusal, while UpLoadFile lets the WebException through. The library's own assembly
            // serves as an existing file to upload.
            Assert.Equal("", JtOperate.Login("13800000000", "pw", "25"));
            Assert.Equal("err_param", JtOperate.GetNodeInfo("token", "25"));
            Assert.Throws<WebException>(() => JtOperate.UpLoadFile(typeof(JtOperate).Assembly.Location, "token", "25"));
        }
    }
}
