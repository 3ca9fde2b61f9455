using System;
using System.IO;
using System.Windows.Forms;
using IniFileAccess;

namespace PelviZo
{
    /// <summary>
    /// 授权信息：数据目录、授权时间提示，以及显示授权状态和注册窗口
    /// </summary>
    public static class ActivelockLicense
    {
        //授权信息
        public static string strAuthorizationText = "";
        //公司简介
        public static string strRemarkText = "";
        //授权时间提示
        private static string strDayDataPrompt = "";

        //用户数据目录：配置文件中的AppData，未配置时为当前用户的应用数据目录
        public static string GetAppDataDir()
        {
            string dir = IniFile.ReadValue("JtWebSiteConfig", "AppData", "");
            return dir.Length > 0 ? dir : Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        }

        //系统数据目录：安装目录下的SysData
        public static string GetSysDataDir()
        {
            return Path.Combine(IniFile.GetInstallPath(), "SysData");
        }

        public static void SetDayDataPrompt(string strDate, string strHour)
        {
            strDayDataPrompt = strDate + " " + strHour;
        }

        //显示授权状态
        public static void AboutLicense()
        {
            MessageBox.Show(strDayDataPrompt + "\n" + strAuthorizationText, "授权信息");
        }

        //显示产品的注册窗口
        public static void AboutLicense(int nProductID, int nFromType)
        {
            using (FormUserReg frm = new FormUserReg())
            {
                frm.SetSoftWare(nProductID);
                frm.ShowDialog();
            }
        }

        //显示产品的全部授权信息
        public static void AboutLicense_All(int nProductID, int nFromType)
        {
            CSoftWareInfo info = new CSoftWareInfo();
            info.Init(nProductID);
            MessageBox.Show(string.Format("{0} {1}\n{2}\n\n授权信息：\n{3}\n\n公司简介：\n{4}",
                info.SOFTWARENAME, info.SoftwareVersion, strDayDataPrompt, strAuthorizationText, strRemarkText), "授权信息");
        }
    }
}
