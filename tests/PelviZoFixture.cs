using System;
using System.IO;
using System.Reflection;
using PelviZo;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The product's JtConfig.ini beside the test assemblies' install folder, pointing the data
    /// folder at a fresh temporary one, with a licence report section.
    /// </summary>
    public sealed class PelviZoFixture : IDisposable
    {
        public readonly TempDir AppData = new TempDir();
        public readonly string IniPath;
        public readonly string SysDataDir;

        public PelviZoFixture()
        {
            var install = new DirectoryInfo(Path.GetDirectoryName(typeof(ZalvaNiaUser).Assembly.Location)).Parent.Parent;
            IniPath = Path.Combine(install.FullName, "JtConfig.ini");
            SysDataDir = Path.Combine(install.FullName, "SysData");
            File.WriteAllText(IniPath, "[JtWebSiteConfig]\nAppData=" + AppData.Path + "\n[LicenseInfo]\nModelName=诊断工具\nTimeLeft=305\nWebSite=https://www.example.com\nLanguage=中文\n");
            Restart();
        }

        /// <summary>As a new process: no settings read yet, no dog, no factory.</summary>
        public static void Restart()
        {
            typeof(JtNetDogSettingData).GetField("pSetting", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(ZalvaNiaUser).GetField("pNetDog", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            JtDogNetCreateFactorybase.SetNetDogCreateFactoryPtr(new JtDogNetCreateFactorybase());
        }

        /// <summary>As a new process on a machine with no stored settings.</summary>
        public static void StartFresh()
        {
            File.Delete(JtNetDogSettingData.GetXmlPath());
            Restart();
        }

        public void Dispose()
        {
            File.Delete(IniPath);
            if (Directory.Exists(SysDataDir)) Directory.Delete(SysDataDir, true);
            AppData.Dispose();
        }
    }

    [CollectionDefinition("PelviZo")]
    public class PelviZoCollection : ICollectionFixture<PelviZoFixture> { }
}
