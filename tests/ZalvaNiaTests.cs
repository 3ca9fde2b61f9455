/*
 * Drives the license settings dialog and the dog start path through ModalCloser, which lets a
 * callback operate the shown form and collects the windows that appear. The settings singleton and
 * its XML file are cleared before and after each test, so every test starts with no stored mode.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JTDongleCLRInterFace;
using Xunit;
using Settings = ZalvaNia.JtNetDogSettingData;

namespace Tests
{
    /// <summary>
    /// xUnit runs tests in one collection one after another, keeping the shared static settings
    /// from being touched at once.
    /// </summary>
    [Collection("PelviZo")]
    public class ZalvaNiaTests : IDisposable
    {
        /// <summary>
        /// The private static singleton; setting it to null makes GetInstance build a fresh one.
        /// </summary>
        static readonly FieldInfo instance = typeof(Settings).GetField("obj", BindingFlags.NonPublic | BindingFlags.Static);

        public ZalvaNiaTests()
        {
            File.Delete(Settings.GetXmlPath());
            instance.SetValue(null, null);
        }

        public void Dispose()
        {
            File.Delete(Settings.GetXmlPath());
            instance.SetValue(null, null);
        }

        /// <summary>
        /// Runs ShowSetLicense, lets act operate the form, and returns its result.
        /// </summary>
        static bool Show(bool show, Action<Form> act)
        {
            bool kept = false;
            ModalCloser.Run(() => kept = ZalvaNia.ZalvaNiaUser.ShowSetLicense(show), act);
            return kept;
        }

        [Fact]
        public void SettingsDialogKeepsOrDropsTheChosenMode()
        {
            string[] modes = null;
            bool bcidEnabled = true, unsetChecked = false;
            Assert.True(Show(false, f =>                                       // no mode stored: it opens
            {
                var radios = f.Controls.OfType<RadioButton>().ToList();
                modes = radios.Select(r => r.Text).OrderBy(t => t).ToArray();
                bcidEnabled = ModalCloser.Find<RadioButton>(f, "radioButton_BCID").Enabled;
                unsetChecked = ModalCloser.Find<RadioButton>(f, "radioButton_UnSet").Checked;
                ModalCloser.Find<RadioButton>(f, "radioButton_PHPServer").Checked = true;
                ModalCloser.Find<Button>(f, "button_OK").PerformClick();
            }));
            // Five radio buttons sit directly on the form; BCID is disabled and UnSet starts
            // checked.
            Assert.Equal(5, modes.Length);
            Assert.False(bcidEnabled);
            Assert.True(unsetChecked);
            // OK stores the chosen mode and writes the XML file.
            Assert.Equal(ELoginMode.eModeWorkPHPServer, Settings.GetInstance().LoginMode);
            Assert.True(File.Exists(Settings.GetXmlPath()));

            // With a mode stored and show false, no dialog appears and true is returned.
            Assert.Empty(ModalCloser.Run(() => Assert.True(ZalvaNia.ZalvaNiaUser.ShowSetLicense(false))));

            bool phpChecked = false;
            Assert.True(Show(true, f =>
            {
                phpChecked = ModalCloser.Find<RadioButton>(f, "radioButton_PHPServer").Checked;
                ModalCloser.Find<RadioButton>(f, "radioButton_Linux").Checked = true;
                ModalCloser.Find<Button>(f, "button_Cancle").PerformClick();
            }));
            // Opening again preselects the stored mode; Cancle still stores the new Linux choice
            // and returns true.
            Assert.True(phpChecked);
            Assert.Equal(ELoginMode.eModeWorkLinux, Settings.GetInstance().LoginMode);

            // Exit and plain closing both return false and keep GoldenMode from being stored.
            Assert.False(Show(true, f =>
            {
                ModalCloser.Find<RadioButton>(f, "radioButton_GoldenMode").Checked = true;
                ModalCloser.Find<Button>(f, "button_Exit").PerformClick();
            }));
            Assert.False(Show(true, f => f.Close()));
            Assert.Equal(ELoginMode.eModeWorkLinux, Settings.GetInstance().LoginMode);

            instance.SetValue(null, null);                                      // the next start
            // The rebuilt instance still holds Linux, so the mode was read back from what was
            // saved.
            Assert.Equal(ELoginMode.eModeWorkLinux, Settings.GetInstance().LoginMode);
        }

        [Fact]
        public void StartDogIsRefusedForEachLockType()
        {
            // Every value of ELockType is tried.
            foreach (ZalvaNia.ZalvaNiaUser.ELockType type in Enum.GetValues(typeof(ZalvaNia.ZalvaNiaUser.ELockType)))
            {
                bool started = true;
                var shown = ModalCloser.Run(() => started = ZalvaNia.ZalvaNiaUser.StartDog(25, type, "server", "product"));
                Assert.False(started);
                Assert.Single(shown);                                           // the failure with its status
                Assert.NotNull(HandlerClass.s_path);                             // Entry.Run started the resolver
            }
            // After the refusals, the static timer1 field is still null.
            Assert.Null(typeof(ZalvaNia.ZalvaNiaUser).GetField("timer1", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
        }
    }
}
