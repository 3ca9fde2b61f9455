/*
 * Tests ZalvaNiaUser's licence-mode dialog and stored settings, starting the dog, its report lines
 * and about windows, and the ActivelockLicense registration form. The constructor runs StartFresh
 * before each test, so no settings file exists and static state is reset. Asserting after
 * PelviZoFixture.Restart shows what reached disk rather than what is held in memory. Tests needing
 * a dongle install CClrDogFactory, with which the start fails, and then check how that failure is
 * reported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PelviZo;
using Xunit;

namespace Tests
{
    [Collection("PelviZo")]
    public class PelviZoTests
    {
        readonly PelviZoFixture fixture;

        public PelviZoTests(PelviZoFixture fixture)
        {
            this.fixture = fixture;
            PelviZoFixture.StartFresh();
        }

        [Fact]
        public void SetLicenseDialogStoresTheChoiceAndItSurvivesARestart()
        {
            bool kept = false;
            // With no mode stored, ShowSetLicense(false) still opens the dialog; OK with a network
            // choice returns true.
            var shown = ModalCloser.Run(() => kept = ZalvaNiaUser.ShowSetLicense(false), f =>
            {
                ModalCloser.Find<RadioButton>(f, "radioButtonNetwork").Checked = true;
                ModalCloser.Find<ComboBox>(f, "comboBoxServer").SelectedIndex = 1;
                ModalCloser.Find<TextBox>(f, "textBoxServer").Text = "localhost";
                ModalCloser.Find<Button>(f, "buttonOK").PerformClick();
            });
            Assert.Single(shown);                          // no mode stored: the dialog opens
            Assert.True(kept);
            string file = JtNetDogSettingData.GetXmlPath();
            Assert.StartsWith(fixture.AppData.Path, file);

            PelviZoFixture.Restart();
            JtNetDogSettingData settings = JtNetDogSettingData.GetInstance();
            Assert.Equal(ELoginMode.eNet, settings.LoginMode);
            Assert.Equal("localhost", settings.ServerName);
            Assert.False(settings.AutoServer);
            // The typed name is stored as ServerName, and ServerIP holds a loopback address for
            // it; with combo index 1 and a typed name, AutoServer is off.
            Assert.True(IPAddress.IsLoopback(IPAddress.Parse(settings.ServerIP)));

            // a mode is stored now: without asking, no dialog
            Assert.Empty(ModalCloser.Run(() => Assert.True(ZalvaNiaUser.ShowSetLicense(false))));

            // the dialog opens with the stored choice; Skip keeps it, Exit says to quit
            ELoginMode opened = ELoginMode.eNull;
            string server = null;
            ModalCloser.Run(() => kept = ZalvaNiaUser.ShowSetLicense(true), f =>
            {
                opened = ((FormSetLicense)f).GetLoginMode();
                server = ModalCloser.Find<TextBox>(f, "textBoxServer").Text;
                ModalCloser.Find<Button>(f, "buttonCancel").PerformClick();
            });
            Assert.True(kept);
            Assert.Equal(ELoginMode.eNet, opened);
            Assert.Equal("localhost", server);
            ModalCloser.Run(() => kept = ZalvaNiaUser.ShowSetLicense(true), f =>
            {
                ModalCloser.Find<RadioButton>(f, "radioButtonLocal").Checked = true;
                ModalCloser.Find<Button>(f, "buttonExit").PerformClick();
            });
            Assert.False(kept);
            PelviZoFixture.Restart();
            Assert.Equal(ELoginMode.eNet, JtNetDogSettingData.GetInstance().LoginMode);
        }

        [Fact]
        public void SettingsFileIsCopiedFromTheSystemFolderWhenAbsent()
        {
            // StartFresh removed the user's settings file, so GetInstance falls back to
            // network_setting_data.xml in SysData. The finally block removes that folder so later
            // tests do not read it.
            Directory.CreateDirectory(fixture.SysDataDir);
            File.WriteAllText(Path.Combine(fixture.SysDataDir, "network_setting_data.xml"),
                "<?xml version=\"1.0\"?><JtNetDogSettingData><LoginMode>eCloud</LoginMode><ServerName>sys</ServerName></JtNetDogSettingData>");
            try
            {
                Assert.Equal(ELoginMode.eCloud, JtNetDogSettingData.GetInstance().LoginMode);
                Assert.Equal("sys", JtNetDogSettingData.GetInstance().ServerName);
            }
            finally { Directory.Delete(fixture.SysDataDir, true); }
        }

        [Fact]
        public void StartDogWithoutAFactoryOrWithAFailingDongle()
        {
            Assert.Equal(-1, ZalvaNiaUser.GetStatus());
            Assert.Equal(ELockType.eActiveLock, ZalvaNiaUser.GetLockType());
            bool started = true;
            JtNetDogSettingData.GetInstance().Jt360Token = "any";               // a stored token alone starts nothing
            Assert.Single(ModalCloser.Run(() => started = ZalvaNiaUser.StartDog(25, ELockType.eJt360)));
            Assert.False(started);

            // With this factory a SenSe start fails without showing a window: status is
            // STATUS_FAILED, lock type is eNoDog, and the expiration text carries the failure code
            // as a number.
            JtDogNetCreateFactorybase.SetNetDogCreateFactoryPtr(new JTDongleCLRInterFace.CClrDogFactory());
            Assert.Empty(ModalCloser.Run(() => started = ZalvaNiaUser.StartDog(25, ELockType.eSenSe)));
            Assert.False(started);
            Assert.Equal((int)EJTDog_Ret_Status.STATUS_FAILED, ZalvaNiaUser.GetStatus());
            Assert.Equal(ELockType.eNoDog, ZalvaNiaUser.GetLockType());
            Assert.Contains(((int)EJTDog_Ret_Status.STATUS_FAILED).ToString(), ZalvaNiaUser.GetExpirationDays());
        }

        [Fact]
        public void ReportLinesComeFromTheIniAndTheDayPrompt()
        {
            var lines = new List<string>();
            ZalvaNiaUser.PrintJtSoftData(line => lines.Add(line));
            Assert.Empty(lines);                           // no dog started yet

            JtDogNetCreateFactorybase.SetNetDogCreateFactoryPtr(new JTDongleCLRInterFace.CClrDogFactory());
            ZalvaNiaUser.StartDog(25, ELockType.eSenSe);
            ZalvaNiaUser.PrintJtSoftData(line => lines.Add(line));
            Assert.Equal(3, lines.Count);
            Assert.Contains("诊断工具", lines[0]);
            Assert.Contains("中文", lines[0]);
            Assert.Contains("30.5", lines[0]);
            Assert.Contains(JtDogNetCreateFactorybase.ToLockTypeStr(ELockType.eNoDog), lines[0]);
            Assert.Equal("官方网站：https://www.example.com", lines[1]);
            Assert.Equal(ZalvaNiaUser.GetExpirationDays(), lines[2]);

            var viaPointer = new List<string>();
            JtPrintHandler handler = line => viaPointer.Add(line);
            // The pointer overload calls back through native code. GC.KeepAlive keeps the delegate
            // reachable until the call has returned, since the function pointer alone does not
            // stop it being collected.
            ZalvaNiaUser.PrintJtSoftData(Marshal.GetFunctionPointerForDelegate(handler));
            GC.KeepAlive(handler);
            Assert.Equal(lines, viaPointer);
        }

        [Fact]
        public void AboutViewsAfterAStart()
        {
            JtDogNetCreateFactorybase.SetNetDogCreateFactoryPtr(new JTDongleCLRInterFace.CClrDogFactory());
            ZalvaNiaUser.StartDog(25, ELockType.eSenSe);
            // Each call shows one window, matched by the string ModalCloser.Run returns for it;
            // the second is answered with Cancel.
            Assert.Equal(new[] { "授权信息" }, ModalCloser.Run(ZalvaNiaUser.JtSoftWareAbout));
            Assert.Equal(new[] { "用户注册" }, ModalCloser.Run(ZalvaNiaUser.ActiveAboutLicense, DialogResult.Cancel));
        }

        [Fact]
        public void RegistrationDialogGivesAnInstallationCodeAndRefusesKeys()
        {
            string code = null, pasted = null, leftDays = null;
            bool open = false;
            var shown = ModalCloser.Run(() => ActivelockLicense.AboutLicense(25, 0), f =>
            {
                // With no expiry known the days box is empty; the copy and paste buttons below
                // carry the generated installation code into the key box.
                leftDays = ModalCloser.Find<TextBox>(f, "textBoxLeftDays").Text;
                ModalCloser.Find<Button>(f, "buttonGetInstallCode").PerformClick();
                code = ModalCloser.Find<TextBox>(f, "textBoxInstallCode").Text;
                ModalCloser.Find<Button>(f, "buttonCopyInstall").PerformClick();
                ModalCloser.Find<Button>(f, "buttonPaste").PerformClick();
                pasted = ModalCloser.Find<TextBox>(f, "textBoxKeyCode").Text;
                ModalCloser.Find<TextBox>(f, "textBoxKeyCode").Text = "";
                ModalCloser.Find<Button>(f, "buttonRegister").PerformClick();       // empty: a message
                ModalCloser.Find<TextBox>(f, "textBoxKeyCode").Text = "AAAA-BBBB-CCCC";
                ModalCloser.Find<Button>(f, "buttonRegister").PerformClick();       // refused: a message
                // Neither a blank nor a refused key closes the form or sets its DialogResult; each
                // only shows a message, hence three windows.
                open = f.Visible && f.DialogResult == DialogResult.None;
                ModalCloser.Find<Button>(f, "buttonCancel").PerformClick();
            }, DialogResult.OK);
            Assert.Equal(3, shown.Count);                  // the dialog and two messages
            Assert.True(open);
            Assert.Equal("", leftDays);                    // no expiry known
            Assert.False(string.IsNullOrEmpty(code));
            Assert.Equal(code, pasted);
        }
    }
}
