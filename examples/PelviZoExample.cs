using System;
using System.IO;
using System.Runtime.InteropServices;
using PelviZo;

namespace Examples
{
    /// <summary>
    /// The licence settings dialog, a dongle start, the report lines and the about views of PelviZo.
    /// The dialogs wait for the user.
    /// </summary>
    static class PelviZoExample
    {
        public static int Run(string[] args)
        {
            string appData = Path.GetFullPath(args.Length > 0 ? args[0] : "pelvizo-data");
            Directory.CreateDirectory(appData);
            // The product's INI beside the install folder: the data folder and the licence report.
            string ini = IniPath();
            File.WriteAllText(ini, "[JtWebSiteConfig]\nAppData=" + appData + "\n[LicenseInfo]\nModelName=诊断工具\nTimeLeft=305\nWebSite=https://www.example.com\nLanguage=中文\n");
            Console.WriteLine("INI: " + ini);

            bool keep = ZalvaNiaUser.ShowSetLicense(true);
            Console.WriteLine("ShowSetLicense: " + keep + ", mode " + JtNetDogSettingData.GetInstance().LoginMode);
            Console.WriteLine(File.ReadAllText(JtNetDogSettingData.GetXmlPath()));

            Console.WriteLine("StartDog with no factory: " + ZalvaNiaUser.StartDog(25, ELockType.eSenSe));
            JtDogNetCreateFactorybase.SetNetDogCreateFactoryPtr(new JTDongleCLRInterFace.CClrDogFactory());   // the SDK stand-in finds no dongle
            Console.WriteLine("status before " + ZalvaNiaUser.GetStatus() + ", lock " + ZalvaNiaUser.GetLockType());
            Console.WriteLine("StartDog: " + ZalvaNiaUser.StartDog(25, ELockType.eSenSe) + ", " + ZalvaNiaUser.GetExpirationDays());
            Console.WriteLine("status after " + ZalvaNiaUser.GetStatus() + ", lock " + ZalvaNiaUser.GetLockType());

            ZalvaNiaUser.PrintJtSoftData(line => Console.WriteLine("report: " + line));
            JtPrintHandler native = line => Console.WriteLine("report (pointer): " + line);
            ZalvaNiaUser.PrintJtSoftData(Marshal.GetFunctionPointerForDelegate(native));
            GC.KeepAlive(native);

            ActivelockLicense.strAuthorizationText = "试用授权";
            ZalvaNiaUser.JtSoftWareAbout();
            ZalvaNiaUser.ActiveAboutLicense();
            return 0;
        }

        /// <summary>
        /// The web (360) login against the licence-server stand-in on loopback, which refuses.
        /// </summary>
        public static int RunLogin(string[] args)
        {
            string appData = Path.GetFullPath(args.Length > 0 ? args[0] : "pelvizo-data");
            Directory.CreateDirectory(appData);
            File.WriteAllText(IniPath(), "[JtWebSiteConfig]\nAppData=" + appData + "\n");
            using (var server = new Stubs.LicenseServer())
            {
                JtNetDogSettingData.GetInstance().Jt360Server = server.Address;
                JtNetDogSettingData.Save();
                Console.WriteLine("licence server stand-in at " + server.Address);

                Console.WriteLine("ShowLogin360Dlg: " + Jt360DogNet.ShowLogin360Dlg(25));
                var dog = new Jt360DogNet();                // created by its caller; asks for a login
                dog.SetProductID(25);
                dog.SetReLogin(true);
                Console.WriteLine("Jt360DogNet.StartCheck: " + dog.StartCheck(0) + ", status " + dog.GetStatus());
                Console.WriteLine("Login: '" + JtWebDogNet.JtOperate.Login("13800000000", "pw", "25") + "', Expire: '"
                    + JtWebDogNet.JtOperate.Expire("token", "25") + "', node: " + JtWebDogNet.JtOperate.GetNodeInfo("token", "25"));
                foreach (string request in server.TakeRequests()) Console.WriteLine("server got: " + request);
                Console.WriteLine(File.ReadAllText(JtNetDogSettingData.GetXmlPath()));
            }
            return 0;
        }

        static string IniPath()
        {
            var dir = new DirectoryInfo(Path.GetDirectoryName(typeof(ZalvaNiaUser).Assembly.Location));
            return Path.Combine(dir.Parent.Parent.FullName, "JtConfig.ini");
        }
    }
}
