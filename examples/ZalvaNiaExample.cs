using System;
using System.IO;
using ZalvaNia;

namespace Examples
{
    /// <summary>
    /// ZalvaNia's login-mode dialog, then a dongle start for each lock type (the dongle-SDK
    /// stand-in finds no dongle, and each start shows its failure). The dialogs wait for the user.
    /// </summary>
    static class ZalvaNiaExample
    {
        public static int Run(string[] args)
        {
            Console.WriteLine("ShowSetLicense: " + ZalvaNiaUser.ShowSetLicense(true) + ", mode " + JtNetDogSettingData.GetInstance().LoginMode);
            string file = JtNetDogSettingData.GetXmlPath();
            Console.WriteLine("settings file " + file + ":\n" + (File.Exists(file) ? File.ReadAllText(file) : "(none)"));
            foreach (ZalvaNiaUser.ELockType type in Enum.GetValues(typeof(ZalvaNiaUser.ELockType)))
                Console.WriteLine("StartDog " + type + ": " + ZalvaNiaUser.StartDog(25, type, "server", "product"));
            return 0;
        }
    }
}
