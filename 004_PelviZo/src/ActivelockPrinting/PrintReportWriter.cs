/*
 * Writes a licence status report through a caller-supplied JtPrintHandler. It combines values from
 * the LicenseInfo section of the INI file with the serial and date prompt held in the
 * JtNetDogSettingData instance and the licence texts from ActivelockLicense. PrintReport also
 * stores the handler in a static field so that WriteToPrintHandler can send later messages to the
 * same output. Until PrintReport has run once, that field is null and WriteToPrintHandler does
 * nothing.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using PelviZo;
using IniFileAccess;

namespace ActivelockPrinting
{
    internal static class PrintReportWriter
    {
        public static PelviZo.JtPrintHandler printHandler;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteToPrintHandler(string strMsg)
        {
            if (printHandler != null) printHandler(strMsg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PrintReport(PelviZo.JtPrintHandler handle, PelviZo.ELockType LockType, bool bWaitShow, bool bShowSN)
        {
            if (handle == null) return;
            printHandler = handle;
            string strModelName = "未知模块";
            string strLockDay = "0";
            string strLanguage = "未知";
            string strLockInfo, strHeadLine, strWebSite;
            try
            {
                strModelName = IniFile.ReadValue("LicenseInfo", "ModelName", "");
                string strTimeLeft = IniFile.ReadValue("LicenseInfo", "TimeLeft", "");
                // TimeLeft is stored in tenths of a day, so "125" becomes 12.5 and prints as
                // "12.5". Empty or non-numeric text makes Convert.ToInt32 throw. The catch then
                // runs with strLockDay still "0" and the language never read.
                strLockDay = (Convert.ToInt32(strTimeLeft) * 0.1).ToString("0.0");
                strLanguage = IniFile.ReadLanguage();
            }
            catch (Exception ex)
            {
                strModelName = ex.Message;
            }
            strLockInfo = string.Format("您当前使用：{0} 授权提供商，绿色及非绿色版本 {1}版本  {2}。剩余： {3} 天",
                strModelName, strLanguage, JtDogNetCreateFactorybase.ToLockTypeStr(LockType), strLockDay);
            strHeadLine = "";
            // Without the wait layout the first line carries a warning banner. With it, a blank
            // line follows the info and the licence-agreement and company sections are appended at
            // the end.
            if (!bWaitShow)
            {
                strHeadLine = ">>>>>>>>>>>>>  警    告:  <<<<<<<<<<<<<\n>  ";
            }
            handle(strHeadLine + strLockInfo);
            if (bWaitShow) handle("");
            if (bShowSN && LockType == PelviZo.ELockType.eSenSe)
            {
                handle(JtNetDogSettingData.GetInstance().DogSN);
            }
            //<--WebSite-->
            strWebSite = IniFile.ReadValue("LicenseInfo", "WebSite", "");
            // The web site is read outside the try, so a failure reading it reaches the caller.
            handle("官方网站：" + strWebSite);
            handle(JtNetDogSettingData.GetInstance().DayDataPrompt);
            if (bWaitShow)
            {
                handle("");
                handle("授权信息：");
                handle("");
                handle(ActivelockLicense.strAuthorizationText);
                handle("公司简介：");
                handle("");
                handle(ActivelockLicense.strRemarkText);
            }
        }

    }
}
