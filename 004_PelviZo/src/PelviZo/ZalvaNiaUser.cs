/*
 * Drives the licence dongle through static state. ShowSetLicense can fill the shared
 * JtNetDogSettingData through a dialog. StartDog then builds a JtDogNetBase from those settings
 * through the factory and runs LockSatrtMsg, which checks the dongle, records its serial and
 * authorisation date, and starts a 60-second Windows Forms timer. Each tick reads the dongle
 * status and, when it is non-zero, tries one re-login before warning the user. The about, print,
 * lock-type and status methods read pNetDog, so before StartDog creates it they do nothing or
 * return a default.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using ActivelockPrinting;

namespace PelviZo
{  
    public class ZalvaNiaUser
    {
        //主程序
        public const int nUwaterDrainage40 = 1900;
        /// <summary>
        /// Product codes to pass as nPudlicID to StartDog.
        /// </summary>
        public const int nUwaterDrainage50 = 1901;
        public const int nUwaterPlanning40 = 1950;
        public const int nUwaterPlanning50 = 1951;
        //计时器
        static Timer timer1 = null;
        //需打开许可类型
        static JtDogNetBase pNetDog = null;
        //尝试次数
        static int nReConnectCount = 1;
        /// <summary>
        /// 设置服务所
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ShowSetLicense(bool bShowDlg=true)
        {
            //创建设置界面
            if (JtNetDogSettingData.GetInstance().LoginMode == ELoginMode.eNull|bShowDlg)
            {
                //新建窗口
                FormSetLicense frmSetLicense = new FormSetLicense();
                // The dialog opens when no login mode is stored yet or when bShowDlg is true (the
                // default), so a caller passes false to skip it once a mode exists. The form
                // starts from the stored mode, auto-server flag and server name.
                frmSetLicense.SetLoginMode(JtNetDogSettingData.GetInstance().LoginMode);
                frmSetLicense.SetIsAutoServerName(JtNetDogSettingData.GetInstance().AutoServer);
                frmSetLicense.SetServerName(JtNetDogSettingData.GetInstance().ServerName);
                //显示窗口
                System.Windows.Forms.DialogResult dlg = frmSetLicense.ShowDialog();
                //如果点击了确定
                if (dlg == System.Windows.Forms.DialogResult.OK)
                {
                    JtNetDogSettingData.GetInstance().LoginMode = frmSetLicense.GetLoginMode();
                    JtNetDogSettingData.GetInstance().ServerName = frmSetLicense.GetServerName();
                    JtNetDogSettingData.GetInstance().AutoServer = frmSetLicense.IsAutoServerName();
                    #region find ServerIP
                    //获取IP地址
                    try
                    {
                        // The first address DNS returns becomes ServerIP. If resolution throws, or
                        // returns no addresses so that ips[0] throws, the server name itself is
                        // stored instead.
                        System.Net.IPAddress[] ips = System.Net.Dns.GetHostAddresses(JtNetDogSettingData.GetInstance().ServerName);
                        JtNetDogSettingData.GetInstance().ServerIP = ips[0].ToString();
                    }
                    catch (System.Exception error)
                    {
                        JtNetDogSettingData.GetInstance().ServerIP = JtNetDogSettingData.GetInstance().ServerName;
                        System.Diagnostics.Debug.WriteLine(error.Message);
                    }
                    #endregion
                }
                // Save runs whether the dialog was confirmed or cancelled. Afterwards, a form not
                // closed for exit writes its login mode back into memory only, so that value
                // reaches disk at the next Save. The method returns false only when the form asks
                // to exit, and true otherwise, including when no dialog opened.
                JtNetDogSettingData.Save();
                //判断是否需要退出
                if (!frmSetLicense.ExitForm)
                {
                    JtNetDogSettingData.GetInstance().LoginMode = frmSetLicense.GetLoginMode();
                }
                else
                    return false;
            }
            return true;
        }


        /// <summary>
        /// 启动加密程序
        /// 方式1：ELockType.eSenSe 深思
        /// 方式2：ELockType.eActiveLock （绿色）
        /// </summary>
        /// <param name="nPudlicID">
        /// 加密软件PublicCode,ZalvaNiaUser.nUwaterDrainage40
        /// </param>
        /// <param name="lockType">加密软件锁类型：深思绿色加密锁和绿色加密锁</param>
        /// <param name="nFormType"> 0：home版本 1：professional版本</param>
        /// <param name="bReJtLogin">是否不注销登录就进行新的登录</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool StartDog(int nPudlicID, ELockType lockType = ELockType.eSenSe, int nFormType = 0,bool bReJtLogin=false)
        {
            ELockType lockTypeTemp = lockType;
            // The factory receives the stored login mode, server name and IP, an empty string and
            // the form type. A null result means no dog object exists for this lock type.
            pNetDog = JtDogNetCreateFactorybase.GetNetDogCreateFactoryPtr().CreateDogNet(lockTypeTemp, nPudlicID, "", JtNetDogSettingData.GetInstance().LoginMode,
                JtNetDogSettingData.GetInstance().ServerName, JtNetDogSettingData.GetInstance().ServerIP, nFormType);
            if (pNetDog == null)
            {
                System.Windows.Forms.MessageBox.Show("未创建dongle加密锁类型");
                return false;
            }
            pNetDog.SetReLogin(bReJtLogin);
            // pNetDog keeps the new object even when the check fails, so the about, print and
            // status methods still report on it.
            if (!LockSatrtMsg(true)) return false;
            return true;
        }

        /// <summary>
        /// 显示本软件加密锁的协议和情况
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void JtSoftWareAbout()
        {
            if (pNetDog != null)
            {
                //显示所有授权协议书
                ActivelockLicense.AboutLicense_All(pNetDog.GetProductID(),pNetDog.GetFromType());
            }
        }

        /// <summary>
        /// 显示本AcitveLock加密锁的协议
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ActiveAboutLicense()
        {
            if (pNetDog != null)
            {
                //显示所有授权协议书
                ActivelockLicense.AboutLicense(pNetDog.GetProductID(),pNetDog.GetFromType());
            }
        }

        /// <summary>
        /// 打印软件日期状况
        /// 参数1：字符串打印函数
        /// </summary>
        /// <param name="handle"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PrintJtSoftData(JtPrintHandler handle)
        {
            if (pNetDog == null) return;
            // Passing bWaitShow false and bShowSN true gives the warning banner and, for eSenSe
            // locks, the serial line, without the licence-text sections.
            PrintReportWriter.PrintReport(handle, (ELockType)pNetDog.GetLockType(), false, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ELockType GetLockType() {
            if (pNetDog != null)
                return (ELockType)pNetDog.GetLockType();
            return ELockType.eActiveLock;
        }

        /// <summary>
        /// 打印软件日期状况
        /// 参数2：字符串打印函数指针兼容
        /// </summary>
        /// <param name="fun"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PrintJtSoftData(IntPtr fun)
        {
            // Lets native callers pass a function pointer. Marshal wraps it in a JtPrintHandler
            // delegate, whose signature the native function must match, and the delegate overload
            // then does the printing.
            JtPrintHandler handle = (JtPrintHandler)Marshal.GetDelegateForFunctionPointer(fun, typeof(JtPrintHandler));
            PrintJtSoftData(handle);
        }

        /// <summary>
        /// 获取加密提示状态
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetExpirationDays(){
            // Returns whatever DayDataPrompt holds: the date text after a successful check, the
            // StartCheck error after a failed one, or the value loaded from the settings file
            // before either.
            return JtNetDogSettingData.GetInstance().DayDataPrompt;
        }

        /// <summary>
        /// 获取加密状态
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetStatus(){
            // -1 signals that StartDog has not created a dog; the timer treats a dog status of 0
            // as healthy.
            if (pNetDog == null) return -1;
            return pNetDog.GetStatus();
        }


        /// <summary>
        /// 加密状态明细
        /// </summary>
        /// <param name="bShowError"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool LockSatrtMsg(bool bShowError = true)
        {
            int nYear = 0, nMonth = 0;
            // Requires pNetDog to be set, as StartDog ensures before calling. On failure only the
            // error prompt is set: nothing is saved and no timer starts.
            if (!pNetDog.StartCheck(60))
            {
                JtNetDogSettingData.GetInstance().DayDataPrompt = string.Format("StartCheck错误，当前状态{0}", pNetDog.GetStatus());
                return false;
            }
            //启动重新加载
            timer1 = new Timer();
            timer1.Tick += new EventHandler(timer1_Tick);
            // The interval is in milliseconds, so the status check runs once a minute on the UI
            // thread.
            timer1.Interval = 60000;
            timer1.Start();
            JtNetDogSettingData.GetInstance().DogSN = string.Format("授权号：{0}", pNetDog.GetSn());
            nYear = 0;
            nMonth = 0;
            //获取授权时间
            int nDay = 0, nHour = 0;
            // GetTimeData fills the four parts by reference. They are not zero-padded, so month 3
            // and day 7 print as 3 and 7, and the hour is followed by 时. The combined text is
            // saved and also passed to ActivelockLicense in two parts.
            pNetDog.GetTimeData(ref nYear, ref nMonth, ref nDay, ref nHour);
            string strDate = string.Format("授权时间： {0}-{1}-{2}", nYear,nMonth,nDay);
            string strHour = string.Format("{0}时", nHour);
            JtNetDogSettingData.GetInstance().DayDataPrompt = strDate+" " + strHour;
            JtNetDogSettingData.Save();
            ActivelockLicense.SetDayDataPrompt(strDate, strHour);
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void timer1_Tick(object sender, EventArgs e)
        {
            #region 1.需要判断有效性
            if (pNetDog == null)
            {
                // Disabling the timer while the modal box is open stops the box's message loop
                // from delivering more ticks that would stack further boxes; the same pause
                // surrounds the error box below.
                timer1.Enabled = false;
                System.Windows.Forms.MessageBox.Show("未创建许可，请联系技术支持Activelocklicense");
                timer1.Enabled = true;
                return;
            }
            #endregion
            int nStatus = pNetDog.GetStatus();
            if (nStatus != 0)
            {
                string strError = "";
                System.Diagnostics.Debug.WriteLine(string.Format("重新登录密钥，状态：{0}", nStatus));
                bool bShowErrorMsg = true;
                // nReConnectCount allows one re-login attempt. Starting at 1, a failing tick drops
                // it to 0 and calls Login. If Login succeeds with status 0, the count returns to 1
                // and nothing is shown. If it fails, the count stays 0 and every later failing
                // tick skips Login and shows the box again. Only a successful Login here restores
                // the count; a later status of 0 alone leaves it at 0.
                if (nReConnectCount>0)
                {
                    nReConnectCount--;
                    if (pNetDog.Login() && pNetDog.GetStatus() == 0)
                    {
                        nReConnectCount = 1;
                        System.Diagnostics.Debug.WriteLine("重新登录密钥成功");
                        System.Diagnostics.Debug.WriteLine(string.Format("当前打开的连接数为{0}", nReConnectCount));
                        bShowErrorMsg = false;
                    }
                    else
                    {
                        System.Diagnostics.Debug.WriteLine(string.Format("未建立连接,已建立连接数{0}", nReConnectCount));
                    }
                }
                timer1.Enabled = false;
                if (bShowErrorMsg)
                {
                    strError = string.Format("重新登录密钥，状态：{0}", pNetDog.GetStatus());
                    if (!(nReConnectCount>0))
                    {
                        strError +="\n请您保存并备份数据，联系技术支持Activelocklicense，或者重新启动访问。";
                        System.Windows.Forms.MessageBox.Show(strError);
                    }
                    System.Diagnostics.Debug.WriteLine(string.Format("重新登录密钥登录断开，返回状态{0}", pNetDog.GetStatus()));
                }
                timer1.Enabled = true;
            }
            else
            {
                System.Diagnostics.Debug.WriteLine("计时器每60秒检查");
            }
        }
    }
}
