using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows.Forms;
using FileOps;
using GardeNex;
using JtBackupAndRestore;

namespace Examples
{
    /// <summary>
    /// The restore selection dialog on a data folder made here, then the backup client against
    /// the backup-service stand-in (reached as the HTTP proxy, over TLS with its own certificate).
    /// </summary>
    static class BackupExample
    {
        public static int Run(string[] args)
        {
            string data = FileUtility.GetOrCreateDataDirectory();
            foreach (string file in new[] { "docs/a.txt", "docs/b.txt", "pics/p.txt" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(data, "Restore", file)));
                File.WriteAllText(Path.Combine(data, "Restore", file), "restored " + file);
            }
            var docs = new stuRestoreSettingData { strName = "Docs", nCheck = 1 };
            docs.listFileNames.Add(@"docs\a.txt");
            var sub = new stuRestoreSettingData { strName = "Sub", nCheck = 0 };
            sub.listFileNames.Add(@"docs\b.txt");
            docs.listChild.Add(sub);
            var pics = new stuRestoreSettingData { strName = "Pics", nCheck = 0 };
            pics.listFolderNames.Add("pics");
            RestoreSettingXml.GetInstance().SetAllData(new List<stuRestoreSettingData> { docs, pics });
            Console.WriteLine("data folder: " + data);

            using (var form = new SelectRestoreFilesForm())
                Console.WriteLine("dialog: " + form.ShowDialog());
            foreach (string file in Directory.GetFiles(data, "*", SearchOption.AllDirectories))
                Console.WriteLine("  " + file.Substring(data.Length));

            string store = Path.Combine(data, "..", "backup-store");
            using (var service = new Stubs.BackupService(store))
            {
                WebRequest.DefaultWebProxy = new WebProxy(service.Address, true);
                ServicePointManager.ServerCertificateValidationCallback = (s, cert, chain, errors) => cert.GetCertHashString() == service.Certificate.GetCertHashString();
                string settings = RestoreSettingXml.GetInstance().GetUserDataFilePath().Replace('\\', '/');
                HttpCilentManager.UpLoadFile(settings, "demo-token", "25");
                Console.WriteLine("service holds: " + HttpCilentManager.GetNodeInfo("demo-token", "25"));
                string back = data + @"\..\RestoreSetting.XML";
                HttpCilentManager.DownLoadFile(back, "demo-token", "25");
                Console.WriteLine("downloaded equal: " + (File.ReadAllText(back) == File.ReadAllText(settings)));
            }
            return 0;
        }
    }
}
