/*
 * Keeps the network licence settings as one shared instance persisted as XML: login mode, server
 * name and resolved IP, serial and date prompts, and the 360 account fields. GetInstance lazily
 * fills that instance from the settings file through Load, and falls back to a default object when
 * loading leaves nothing. Callers change properties and then call Save to write the whole object
 * back. GetXmlPath places the file under the application-data folder and seeds it from the system
 * data folder the first time. XmlSerializer writes and reads the public read/write properties; the
 * private fields only back them.
 */
using System;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace PelviZo
{
    /// <summary>
    /// The XML file comes from XmlSerializer, which relies on this public type, its implicit
    /// parameterless constructor and its public read/write properties.
    /// </summary>
    [Serializable]
    public class JtNetDogSettingData
    {
        #region 数据保存访问处理

        //数据访问句柄
        static JtNetDogSettingData pSetting = null;
        //静态语句锁
        static readonly Object objectlock = new Object();

        /// <summary>
        /// Load runs first and, when the file parses, assigns pSetting itself. Only when Load
        /// leaves it null (no file, unreadable XML) is a default instance created under the lock.
        /// The second null check inside the lock keeps that to one instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JtNetDogSettingData GetInstance()
        {
            if (pSetting == null)
            {
                Load();
                lock (objectlock)
                {
                    if (pSetting == null)
                    {
                        pSetting = new JtNetDogSettingData();
                    }
                }
            }
            return pSetting;
        }
        #endregion

        #region 变量

        //登录模式
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private ELoginMode eLoginMode = ELoginMode.eNull;
        //过期错误提示
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string strDayDataPrompt;
        //最近一次错误提示
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string strErrorMsg;
        //授权编码
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string strDogSN;
        //服务所
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string strServerName;
        //服务所IP
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string strServerIP;
        //主动IP
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool bAutoServerName;



        //360账户Token
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string sJt360Token = "";
        //360账户登录名
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string sJt360Account;
        //360 登录密码
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string sJt360Password;
        //360 记住密码
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string sJt360KeepPassword;
        //360 自动登录
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string sJt360AutoLogin;
        //360  服务器
        private string sJt360Server;

        //登录模式
        public ELoginMode LoginMode
        {
            // A fresh default instance has eNull here, and ZalvaNiaUser.ShowSetLicense opens its
            // dialog when it finds that value.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return eLoginMode; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { eLoginMode = value; }
        }

        //过期错误提示
        public string DayDataPrompt
        {
            // Holds either the authorisation date text or a StartCheck error, both set by
            // ZalvaNiaUser.LockSatrtMsg, and PrintReport prints it as one line.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return strDayDataPrompt; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { strDayDataPrompt = value; }
        }

        //最近一次错误提示
        public string ErrorMsg
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return strErrorMsg; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { strErrorMsg = value; }
        }

        //授权编码
        public string DogSN
        {
            // Holds the already formatted serial line (prefix plus serial), which PrintReport
            // prints unchanged for eSenSe locks.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return strDogSN; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { strDogSN = value; }
        }

        //服务所
        public string ServerName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return strServerName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { strServerName = value; }
        }

        //服务所IP
        public string ServerIP
        {
            // ShowSetLicense sets this to the first DNS address of ServerName, or to ServerName
            // itself when the lookup fails.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return strServerIP; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { strServerIP = value; }
        }

        //主动IP
        public bool AutoServer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return bAutoServerName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { bAutoServerName = value; }
        }

        //360账户Token
        public string Jt360Token
        {
            // Only the token starts as an empty string rather than null, so a fresh instance still
            // writes an element for it.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return sJt360Token; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { sJt360Token = value; }
        }

        //360账户登录名
        public string Jt360Account
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return sJt360Account; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { sJt360Account = value; }
        }

        //360 登录密码
        public string Jt360Password
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return sJt360Password; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { sJt360Password = value; }
        }

        //360 记住密码
        public string Jt360KeepPassword
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return sJt360KeepPassword; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { sJt360KeepPassword = value; }
        }

        //360 自动登录
        public string Jt360AutoLogin
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return sJt360AutoLogin; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { sJt360AutoLogin = value; }
        }

        //360  服务器
        public string Jt360Server
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return sJt360Server; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { sJt360Server = value; }
        }

        //360  服务器
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetJt360Server()
        {
            // Goes through GetInstance, so the first call may load the settings file.
            return GetInstance().sJt360Server;
        }
        #endregion
        #region 函数

        public static string AssemblyDirectory
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // CodeBase is a file URI. UriBuilder.Path gives its escaped path,
                // UnescapeDataString turns sequences such as %20 back into spaces, and
                // GetDirectoryName drops the file name to leave the folder of this assembly.
                string codeBase = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }
        //获取配置文件路径
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetXmlPath()
        {
            //xml名字
            string strXmlName = "network_setting_data.xml";
            //返回全拼
            string strXmlPath;
            string path1 = ActivelockLicense.GetAppDataDir();
            path1 = path1.TrimEnd('\\');
            // The file lives in the 程序设置 subfolder of the directory from GetAppDataDir, which is
            // created on any call where it is missing.
            path1 = Path.Combine(path1, "程序设置");
            strXmlPath = Path.Combine(path1, strXmlName);
            if (!Directory.Exists(path1))
            {
                Directory.CreateDirectory(path1);
            }
            // On first use, a file of the same name is copied from the system data directory. If
            // neither file exists, the path is still returned; Load then fails to open it and the
            // settings stay at their defaults.
            if (!File.Exists(strXmlPath))
            {
                string strXmlPathSys = Path.Combine(ActivelockLicense.GetSysDataDir(), strXmlName);
                if (File.Exists(strXmlPathSys)) File.Copy(strXmlPathSys,strXmlPath);
            }
            return strXmlPath;
        }

        //读取记录
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Load()
        {
            //获取路径
            string strXmlPath = GetXmlPath();

            try
            {
                // Deserializing replaces pSetting outright, so a direct call to Load discards
                // unsaved in-memory changes. Any failure is only written to the debug output and
                // leaves pSetting as it was.
                using (StreamReader sr = new StreamReader(strXmlPath, System.Text.Encoding.UTF8))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(JtNetDogSettingData));                   
                    pSetting = xs.Deserialize(sr) as JtNetDogSettingData;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(string.Format("打开xml文件异常:{0}", ex.Message));
            }
        }

        //保存至xml
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Save()
        {
            //判断是否为空
            if (pSetting == null)
            {
                // Saving before anything was loaded writes a default instance, which also becomes
                // the current one.
                pSetting = new JtNetDogSettingData();
                
            }
            //获取路径
            string strXmlPath = GetXmlPath();
            try
            {
                try
                {
                    string strDir = Path.GetDirectoryName(strXmlPath);
                    if (!Directory.Exists(strDir)) Directory.CreateDirectory(strDir);
                    // With append false, the whole file is rewritten in UTF-8. Errors only reach
                    // the debug output, so the caller is not told whether the write succeeded.
                    using (StreamWriter sw = new StreamWriter(strXmlPath, false, System.Text.Encoding.UTF8))
                    {
                        XmlSerializer xs = new XmlSerializer(typeof(JtNetDogSettingData));
                        xs.Serialize(sw, pSetting);
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine(string.Format("保过xml文件异常:{0}:{1}", strXmlPath, ex.Message));
                }
            }
            finally
            {
                // Runs whether or not the write succeeded: a full collection, then one of
                // generations 0 and 1.
                System.GC.Collect();
                System.GC.Collect(1);
            }
        }
        #endregion
    }
}
