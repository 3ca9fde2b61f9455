using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using FileOps;
using GardeNex;
using JtBackupAndRestore;
using Xunit;

namespace Tests
{
    [Collection("PelviZo")]
    public class BackupAndRestoreTests : IDisposable
    {
        readonly string data = FileUtility.GetOrCreateDataDirectory();
        readonly string sysFile = Path.Combine(FileUtility.GetParentRootPath(), "RestoreSetting.XML");

        public void Dispose()
        {
            Directory.Delete(data, true);
            File.Delete(sysFile);
        }

        static stuRestoreSettingData Item(string name, int check, string[] files, string[] folders, params stuRestoreSettingData[] children)
        {
            var item = new stuRestoreSettingData { strName = name, nCheck = check };
            item.listFileNames.AddRange(files);
            item.listFolderNames.AddRange(folders);
            item.listChild.AddRange(children);
            return item;
        }

        // Docs (checked) with Sub (unchecked) under it, and Pics (unchecked); the restore copy
        // holds docs/a.txt, docs/b.txt and pics/p.png.
        List<stuRestoreSettingData> MakeItems(bool rootChecked)
        {
            var items = new List<stuRestoreSettingData>
            {
                Item("Docs", 1, new[] { @"docs\a.txt" }, new string[0], Item("Sub", 0, new[] { @"docs\b.txt" }, new string[0])),
                Item("Pics", 0, new string[0], new[] { "pics" })
            };
            RestoreSettingXml.GetInstance().SetAllData(items);
            RestoreSettingXml.GetInstance().UpdateCheckState(new Dictionary<string, int> { { "Root", rootChecked ? 1 : 0 } });
            foreach (string file in new[] { "docs/a.txt", "docs/b.txt", "pics/p.png" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(data, "Restore", file)));
                File.WriteAllText(Path.Combine(data, "Restore", file), file);
            }
            return items;
        }

        [Fact]
        public void SettingsFileRoundTripsTheTreeAndIsCopiedFromTheSystemFile()
        {
            RestoreSettingXml settings = RestoreSettingXml.GetInstance();
            MakeItems(true);
            Assert.True(settings.GetRootCheck());
            File.Delete(Path.Combine(data, "RestoreSetting.XML"));
            settings.SaveFile(sysFile);
            Assert.Equal(sysFile, settings.GetSysDataFilePath().Replace('\\', '/'));

            string user = settings.GetUserDataFilePath();                      // first use: copied
            Assert.Equal(File.ReadAllText(sysFile), File.ReadAllText(user.Replace('\\', '/')));

            settings.SetAllData(new List<stuRestoreSettingData>());
            settings.UpdateCheckState(new Dictionary<string, int> { { "Root", 0 } });
            settings.LoadFile(user);
            Assert.True(settings.GetRootCheck());
            List<stuRestoreSettingData> items = settings.GetAllData();
            Assert.Equal(new[] { "Docs", "Pics" }, items.Select(i => i.strName));
            Assert.Equal(1, items[0].nCheck);
            Assert.Equal(new[] { @"docs\a.txt" }, items[0].listFileNames);
            Assert.Equal("Sub", items[0].listChild.Single().strName);
            Assert.Equal(new[] { @"docs\b.txt" }, items[0].listChild[0].listFileNames);
            Assert.Equal(new[] { "pics" }, items[1].listFolderNames);

            // a new structure keeps the states of the names it shares with the old one
            var fresh = new List<stuRestoreSettingData> { Item("Docs", 0, new string[0], new string[0]), Item("New", 1, new string[0], new string[0]) };
            settings.UpdateCheckState(fresh);
            Assert.Equal(1, fresh[0].nCheck);
            Assert.Equal(1, fresh[1].nCheck);
            settings.UpdateCheckState(new Dictionary<string, int> { { "Docs", 0 }, { "Root", 0 } });
            Assert.Equal(0, settings.GetAllData()[0].nCheck);
            Assert.False(settings.GetRootCheck());
        }

        [Fact]
        public void RestoreWithRootCheckedDropsUncheckedItemsThenCopiesEverything()
        {
            MakeItems(true);
            RestoreSettingXml.GetInstance().RestoreFile(@"Data\Restore", data);
            Assert.True(File.Exists(Path.Combine(data, "docs/a.txt")));
            Assert.False(File.Exists(Path.Combine(data, "docs/b.txt")));
            Assert.False(Directory.Exists(Path.Combine(data, "pics")));
            Assert.False(File.Exists(Path.Combine(data, "Restore/docs/b.txt")));  // deleted from the copy
        }

        [Fact]
        public void RestoreWithRootUncheckedCopiesOnlyCheckedItems()
        {
            List<stuRestoreSettingData> items = MakeItems(false);
            items[1].nCheck = 1;                                                // Pics: its folder, to its own path
            Directory.CreateDirectory(Path.Combine(data, "Restore/pics/sub"));
            File.WriteAllText(Path.Combine(data, "Restore/pics/sub/q.png"), "q");
            RestoreSettingXml.GetInstance().RestoreFile(Path.Combine(data, "Restore"), data);
            Assert.Equal("docs/a.txt", File.ReadAllText(Path.Combine(data, "docs/a.txt")));
            Assert.False(File.Exists(Path.Combine(data, "docs/b.txt")));
            Assert.Equal("pics/p.png", File.ReadAllText(Path.Combine(data, "pics/p.png")));
            Assert.Equal("q", File.ReadAllText(Path.Combine(data, "pics/sub/q.png")));
            Assert.False(File.Exists(Path.Combine(data, "p.png")));
            Assert.True(File.Exists(Path.Combine(data, "Restore/docs/b.txt")));   // the copy is kept
        }

        static void CheckByMouse(TreeView tree, TreeNode node, bool check)
        {
            node.Checked = check;
            typeof(TreeView).GetMethod("OnAfterCheck", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(tree, new object[] { new TreeViewEventArgs(node, TreeViewAction.ByMouse) });
        }

        [Fact]
        public void SelectionDialogChecksTheTreeAndRestoresOnConfirm()
        {
            MakeItems(false);
            var texts = new List<string>();
            bool rootAfterChild = false, docsAfterLastChild = true, childrenAfterRoot = false;
            DialogResult result = DialogResult.None;
            ModalCloser.Run(() =>
            {
                using (var form = new SelectRestoreFilesForm()) result = form.ShowDialog();
            }, f =>
            {
                TreeView tree = ModalCloser.Find<TreeView>(f, "treeView1");
                TreeNode root = tree.Nodes[0], docs = root.Nodes[0], sub = docs.Nodes[0], pics = root.Nodes[1];
                texts.AddRange(new[] { root, docs, sub, pics }.Select(n => n.Text + "=" + n.Checked));
                CheckByMouse(tree, sub, true);
                rootAfterChild = root.Checked && docs.Checked;
                CheckByMouse(tree, sub, false);
                docsAfterLastChild = docs.Checked;
                CheckByMouse(tree, root, true);
                childrenAfterRoot = docs.Checked && sub.Checked && pics.Checked;
                CheckByMouse(tree, pics, false);
                ModalCloser.Find<Button>(f, "button1").PerformClick();
            });
            Assert.Equal(new[] { "Root=False", "Docs=True", "Sub=False", "Pics=False" }, texts);
            Assert.True(rootAfterChild);
            Assert.False(docsAfterLastChild);
            Assert.True(childrenAfterRoot);
            Assert.Equal(DialogResult.Yes, result);
            Assert.True(File.Exists(Path.Combine(data, "docs/b.txt")));           // Sub checked
            Assert.False(Directory.Exists(Path.Combine(data, "pics")));
            string saved = File.ReadAllText(Path.Combine(data, "RestoreSetting.XML"));
            Assert.Contains("Name=\"Pics\" Check=\"0\"", saved);
            Assert.Contains("Name=\"Sub\" Check=\"1\"", saved);

            ModalCloser.Run(() =>
            {
                using (var form = new SelectRestoreFilesForm()) result = form.ShowDialog();
            }, f =>
            {
                CheckByMouse(ModalCloser.Find<TreeView>(f, "treeView1"), ModalCloser.Find<TreeView>(f, "treeView1").Nodes[0], false);
                ModalCloser.Find<Button>(f, "button2").PerformClick();
            });
            Assert.Equal(DialogResult.Cancel, result);
            Assert.True(RestoreSettingXml.GetInstance().GetRootCheck());
            Assert.Equal(saved, File.ReadAllText(Path.Combine(data, "RestoreSetting.XML")));
        }

        [Fact]
        public void BackupClientStoresListsAndReturnsFiles()
        {
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            using (var dir = new TempDir())
            {
                Assert.ThrowsAny<Exception>(() => HttpCilentManager.DownLoadFile(BrokenReply.Serve(), dir.File("cut.bak")));
                File.WriteAllText(dir.File("cut.bak"), "again");                   // closed after the reply broke off
                var service = new Stubs.BackupService(dir.File("store"));
                WebRequest.DefaultWebProxy = new WebProxy(service.Address, true);
                try
                {
                    File.WriteAllBytes(dir.File("db.bak"), Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray());
                    Assert.Throws<WebException>(() => HttpCilentManager.UpLoadFile(dir.File("db.bak"), "token1", "25"));  // over TLS, not trusted
                    ServicePointManager.ServerCertificateValidationCallback = (s, cert, chain, errors) => cert.GetCertHashString() == service.Certificate.GetCertHashString();
                    Assert.Equal("", HttpCilentManager.UpLoadFile(dir.File("db.bak"), "token1", "25"));
                    Assert.Equal("files=1 bytes=5000 names=db.bak", HttpCilentManager.GetNodeInfo("token1", "25"));
                    Assert.Equal("files=0 bytes=0 names=", HttpCilentManager.GetNodeInfo("token2", "25"));

                    Directory.CreateDirectory(dir.File("back"));
                    HttpCilentManager.DownLoadFile(dir.Path + @"\back\db.bak", "token1", "25");
                    Assert.Equal(File.ReadAllBytes(dir.File("db.bak")), File.ReadAllBytes(dir.File("back/db.bak")));

                    Assert.Equal("", HttpCilentManager.GetNodeInfo("", "25"));      // no token: not asked
                    Assert.Throws<WebException>(() => HttpCilentManager.DownLoadFile(dir.Path + @"\back\x.bak", "", "25"));

                    service.Dispose();                                             // the service down
                    Assert.Equal("操作失败！", HttpCilentManager.GetNodeInfo("token1", "25"));
                    Assert.Throws<WebException>(() => HttpCilentManager.DownLoadFile(dir.Path + @"\back\db.bak", "token1", "25"));
                    Assert.Equal(File.ReadAllBytes(dir.File("db.bak")), File.ReadAllBytes(dir.File("back/db.bak")));   // kept
                    Assert.Throws<WebException>(() => HttpCilentManager.UpLoadFile(dir.File("db.bak"), "token1", "25"));
                }
                finally
                {
                    WebRequest.DefaultWebProxy = proxy;
                    ServicePointManager.ServerCertificateValidationCallback = null;
                    service.Dispose();
                }
            }
        }

        [Fact]
        public void BackupSettingsComeFromTheIniAndKeepTheToken()
        {
            var fixtureIni = File.ReadAllText(PrileRio.JtNetDogSettingData.GetIniPath().Replace('\\', '/'));
            FieldInfo instance = typeof(PrileRio.JtNetDogSettingData).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static);
            instance.SetValue(null, null);
            try
            {
                Assert.Equal("http://backupserver.example", PrileRio.JtNetDogSettingData.GetJt360Server());
                Assert.Equal("", PrileRio.JtNetDogSettingData.GetSoftWareId());
                string ini = File.ReadAllText(PrileRio.JtNetDogSettingData.GetIniPath().Replace('\\', '/'));
                Assert.Contains("JtBackUpAndRestor=http://backupserver.example", ini);  // written back
                Assert.Contains("JtSoftWare=", ini);
                Assert.EndsWith("SysData", PrileRio.JtNetDogSettingData.GetSysDataDir());
                string appData = PrileRio.JtNetDogSettingData.GetAppDataDir();
                Assert.True(Directory.Exists(appData));

                PrileRio.JtNetDogSettingData.GetInstance().Jt360Token = "saved-token";
                PrileRio.JtNetDogSettingData.Save();
                Assert.StartsWith(appData, PrileRio.JtNetDogSettingData.GetXmlPath());
                instance.SetValue(null, null);
                Assert.Equal("saved-token", PrileRio.JtNetDogSettingData.GetInstance().Jt360Token);

                File.WriteAllText(PrileRio.JtNetDogSettingData.GetIniPath().Replace('\\', '/'), "[JtWebSiteConfig]\n");  // no AppData
                Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), PrileRio.JtNetDogSettingData.GetAppDataDir());
            }
            finally
            {
                instance.SetValue(null, null);
                File.WriteAllText(PrileRio.JtNetDogSettingData.GetIniPath().Replace('\\', '/'), fixtureIni);
            }
        }
    }
}
