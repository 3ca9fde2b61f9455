/*
 * Holds settings as a lazily created process-wide instance. The server address and software id
 * come from an ini file two folders above the running assembly, while the token lives in an XML
 * file under an application data folder. GetInstance first tries Load, which deserializes the XML
 * into the static instance, and constructs a new one if that leaves nothing. Each constructor call
 * reads both ini keys and writes them back, so a missing key is written out with its default. Save
 * serializes the current instance back to the same XML path.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Reflection;
using System.Runtime.InteropServices;

namespace PrileRio
{
    [Serializable]
    public class JtNetDogSettingData
    {
        /// <summary>
        /// Shared instance, set by Load, GetInstance or Save; being static, XmlSerializer does not
        /// write it.
        /// </summary>
        private static JtNetDogSettingData m_instance = null;
        private static Object m_lockObject = new Object();
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32")]
        private static extern long GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
        /// <summary>
        /// Double-checked locking: the outer test skips the lock once the field is set, and the
        /// inner tests stop two threads from both loading. If the XML is missing or unreadable,
        /// Load leaves the field null and a fresh instance is built.
        /// </summary>
        public static JtNetDogSettingData GetInstance()
        {
            if (m_instance == null)
            {
                lock (m_lockObject)
                {
                    if (m_instance == null) Load();
                    if (m_instance == null)
                    {
                        m_instance = new JtNetDogSettingData();
                    }
                }
            }
            return m_instance;
        }
        private string sToken;
        /// <summary>
        /// Private fields are not persisted by XmlSerializer, so server and software id are
        /// refilled from the ini file by the constructor.
        /// </summary>
        private string sServer;
        /// <summary>
        /// 设置软件的代号
        /// </summary>
        private string sSoftWare;
        /// <summary>
        /// The only public read-write member, and so the only value the XML file carries.
        /// </summary>
        public string Jt360Token
        {
            
            get { return sToken; }
            set { sToken = value; }
        }
        protected JtNetDogSettingData()
        {
            sServer = GetIniData();
            sSoftWare = GetSoftWareIniData();
            // Starts empty; a loaded XML file supplies the saved token.
            Jt360Token = "";
        }
        /// <summary>
        /// 获取网络服务器地址
        /// </summary>
        public static string GetJt360Server()
        {
            return GetInstance().sServer;
        }
        /// <summary>
        /// 获取软件代号
        /// </summary>
        public static string GetSoftWareId()
        {
            return GetInstance().sSoftWare;
        }
        private static string GetIniData()
        {
            // Used when the ini file or key is missing; writing the result back records it in the
            // file.
            string sDecaltValue = "http://backupserver.example";
            string sResult = sDecaltValue;
            string IniPath = GetIniPath();
            sResult = ReadIniData("JtWebSiteConfig", "JtBackUpAndRestor", sDecaltValue, IniPath);
            WriteIniData("JtWebSiteConfig", "JtBackUpAndRestor", sResult, IniPath);
            return sResult;
        }
        /// <summary>
        /// 获取软件的代号
        /// </summary>
        private static string GetSoftWareIniData()
        {
            string sSoftWare = "";
            string IniPath = GetIniPath();
            // Defaults to empty, and writing it back makes the key appear in the ini file.
            sSoftWare = ReadIniData("JtWebSiteConfig", "JtSoftWare", "", IniPath);
            WriteIniData("JtWebSiteConfig", "JtSoftWare", sSoftWare, IniPath);
            return sSoftWare;
        }


        public static bool WriteIniData(string Section,string Key,string value, string iniFilePath)
        {
            // A nonzero result from the Win32 call means success.
            return WritePrivateProfileString(Section, Key, value, iniFilePath) != 0;
        }

        /// <summary>
        /// Returns NoText when the file is missing. Otherwise the value is read into a
        /// 1024-character buffer, so longer values are cut. A zero count, such as an empty value in
        /// the file, yields NoText.
        /// </summary>
        public static String ReadIniData(string Section, string Key,string NoText, string iniFilePath)
        {
            if (File.Exists(iniFilePath))
            {
                StringBuilder temp = new StringBuilder(1024);
                long i = GetPrivateProfileString(Section, Key, NoText, temp, 1024, iniFilePath);
                if (i == 0)
                {
                    temp.Append(NoText);
                }
                return temp.ToString();
            }
            return NoText;
        }
        public static string GetIniPath()
        {
            return GetInstallPath() + @"\JtConfig.ini";
        }
        private static string GetInstallPath()
        {
            // Two levels above the assembly folder, so an assembly in X\bin\Debug gives X\ with a
            // trailing backslash.
            var r = new DirectoryInfo(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            return r.Parent.Parent.FullName + @"\";
        }
        public static string GetSysDataDir()
        {
            return Path.Combine(GetInstallPath(), "SysData");
        }
        public static string GetAppDataDir()
        {
            var iniPath = GetIniPath();
            var dir = File.Exists(iniPath) ? ReadIniData("JtWebSiteConfig", "AppData", "", iniPath) : "";
            // An AppData key with text overrides the user's roaming application data folder.
            return dir.Length > 0 ? dir : Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        }
        /// <summary>
        /// 获取当前路径
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI, so the path is unescaped, turning %20 back into spaces.
                var codeBase = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                return Path.GetDirectoryName(Uri.UnescapeDataString(codeBase.Path));
            }
        }

        public static string GetXmlPath()
        {

            var file = "JtDogSetting.xml";
            var folder = GetAppDataDir();
            // Trailing backslashes are trimmed before the subfolder is appended.
            folder = folder.TrimEnd('\\');
            folder = Path.Combine(folder, "JtStoreTemp");
            var tofile = Path.Combine(folder, file);
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            // A missing settings file is seeded from a copy in SysData when one exists. Otherwise
            // the returned path does not exist yet, and Load fails quietly on it.
            if (!File.Exists(tofile))
            {
                var fileFrom = Path.Combine(GetSysDataDir(), file);
                if (File.Exists(fileFrom))
                {
                    File.Copy(fileFrom, tofile);
                }
            }
            return tofile;
        }

        /// <summary>
        /// Replaces the static instance with the deserialized file contents. Any error, including a
        /// missing file, is swallowed and leaves the instance as it was.
        /// </summary>
        public static void Load()
        {
            string path = GetXmlPath();
            var exist = File.Exists(path);
            try
            {
                using (StreamReader sr = new StreamReader(path, Encoding.UTF8))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(JtNetDogSettingData));
                    m_instance = xs.Deserialize(sr) as JtNetDogSettingData;
                }
            }
            catch (System.Exception)
            {
            }
        }
        public static void Save()
        {
            // Saving before any load writes a freshly constructed instance.
            if (m_instance == null)
            {
                m_instance = new JtNetDogSettingData();
            }
            string path = GetXmlPath();
            try
            {
                var folder = Path.GetDirectoryName(path);
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                // Passing false overwrites the file instead of appending. Write errors are
                // swallowed, so the caller gets no sign of failure.
                using (StreamWriter sw = new StreamWriter(path, false, Encoding.UTF8))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(JtNetDogSettingData));
                    xs.Serialize(sw, m_instance);
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // Forces a full collection followed by a collection of generations 0 and 1 after
                // each save, whether it succeeded or not.
                GC.Collect();
                GC.Collect(1);
            }
        }
    }
}
