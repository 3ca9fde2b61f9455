using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace IniFileAccess
{
    /// <summary>
    /// 读取产品的配置文件JtConfig.ini（安装目录下）
    /// </summary>
    internal static class IniFile
    {
        [DllImport("kernel32")]
        private static extern long GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        //安装目录：程序集目录的上两级
        public static string GetInstallPath()
        {
            var r = new DirectoryInfo(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            return r.Parent.Parent.FullName + @"\";
        }

        public static string GetIniPath()
        {
            return GetInstallPath() + @"\JtConfig.ini";
        }

        //读取配置，文件不存在时返回默认值
        public static string ReadValue(string section, string key, string def)
        {
            string iniPath = GetIniPath();
            if (!File.Exists(iniPath)) return def;
            StringBuilder temp = new StringBuilder(1024);
            GetPrivateProfileString(section, key, def, temp, 1024, iniPath);
            return temp.ToString();
        }

        //读取语言版本
        public static string ReadLanguage()
        {
            return ReadValue("LicenseInfo", "Language", "");
        }
    }
}
