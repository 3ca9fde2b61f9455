/*
 * Implements the 360 lock type on top of a web login whose token lives in the shared
 * JtNetDogSettingData settings. The static ShowLogin360Dlg shows the login dialog and stores the
 * returned token. When no other dog is present and days remain, it starts the 360 dog through
 * ZalvaNiaUser. For an instance, SetProductID should come before StartCheck, since the product ID
 * starts at -1 and is sent to every web call. StartCheck sets the status and starts a 60-second
 * timer, and TimerProc then refreshes the status from each Alive reply.
 */
using System;

namespace PelviZo
{
    public class Jt360DogNet : JtDogNetBase
    {
          //成员
        private int m_nLoginStatu;
        private int m_nSoftWareID;

        private  System.Timers.Timer m_pTimer;
        //属性
        private string m_strToken
        {
            // The token lives in the JtNetDogSettingData singleton, not in this object, so every
            // instance and the static Save/Load helpers share one value.
            get{return JtNetDogSettingData.GetInstance().Jt360Token;}
            set{JtNetDogSettingData.GetInstance().Jt360Token = value;}
        }
        //构造
        public Jt360DogNet()
        {
	        m_nLoginStatu = -1;
	        m_nSoftWareID = -1;
	        m_pTimer = null;
        }
        //静态函数，调用时不用创建对象
        public static  int ShowLogin360Dlg(int ProductID)
        {
            int nStatus = ZalvaNiaUser.GetStatus();
            bool bHasDog = ZalvaNiaUser.GetStatus() == (int)EJTDog_Ret_Status.STATUS_SUCCESS;
            ELockType lockType = ZalvaNiaUser.GetLockType();
            // Login is forced unless a dog of a type other than the 360 has already reported
            // STATUS_SUCCESS.
            bool bNeedLogin = true;
            if(bHasDog)
            {//已有加密狗时，只有360才需要登陆
                if(lockType == ELockType.eJt360)
                {
                    bNeedLogin = true;
                }
                else
                {
                    bNeedLogin = false;
                }
            }


            string strToken = "";
            LoadJt360Token(ref strToken);
            string strnew = "";
            int nRet = JtWebDogNet.JtOperate.LoginByShowDlg(ProductID.ToString(), strToken, bNeedLogin, out strnew);
            // Whatever LoginByShowDlg put in strnew is stored, replacing the previous token even
            // when nRet is not 1.
            SaveJt360Token(strnew);
            System.Diagnostics.Debug.WriteLine("ShowLogin360Dlg", bHasDog, nStatus);
            if(!bHasDog)
            {//没有加密狗时，登陆成功且未过期则启动
                // Only when no dog was found is the 360 dog started, and only if login returned 1
                // and at least one whole day remains. With 12 hours left the count is 0 and
                // nothing starts.
                if(nRet == 1)
                {//登陆成功,看是否过期了
                    string strExpireTime = JtWebDogNet.JtOperate.Expire(strnew,ProductID.ToString());
                    DateTime dtEx = Jt360DogNet.parseExpireTime(strExpireTime);
                    int nData = Jt360DogNet.CalculateExpireDay(dtEx);
                    if(nData > 0)
                    {
                        ZalvaNiaUser.StartDog(ProductID, ELockType.eJt360, 0, false);
                    }
            
                }

            }
            return nRet;
        }
        //析构
        ~Jt360DogNet()
        {
            // Only set when StartCheck succeeded; unhooking and disposing keep the timer from
            // calling TimerProc on this object afterwards.
            if(m_pTimer != null)
            {
                m_pTimer.Elapsed -= new System.Timers.ElapsedEventHandler(TimerProc);
                m_pTimer.Dispose();//必要
            }
        }

        public static bool SaveJt360Token(string Token)
        {
            bool ret = true;
            JtNetDogSettingData.GetInstance().Jt360Token = Token;


            return ret;
        }

       public static bool LoadJt360Token(ref string ToKen)
        {
            bool ret = true;
            ToKen = JtNetDogSettingData.GetInstance().Jt360Token;

            return ret;
        }
        //重写虚函数
        public override int GetLockType()
        {//获取锁类型
            return (int)ELockType.eJt360;
        }

        public override int GetProductID()
        {
            return m_nSoftWareID;
        }
        public override void SetProductID(int nProductID)
        {
            m_nSoftWareID = nProductID;
        }

        public override int GetFromType()
        {
            return (int)EJTDog_FromType.FROMTYPE_USB;
        }

        public override void SetFromType(int nFromType)
        {

        }



        //获取登录状态，成功还是失败
        public override int GetStatus()
        {
            return m_nLoginStatu;
        }
        //开始周期性的窃测狗?
        public override bool StartCheck(int nTimeS)
        {
            bool bRet = false;
            // With no stored token and re-login enabled, the login dialog opens with an empty
            // token. The property setter then saves the new token to the shared settings.
            if(m_strToken.Length == 0)
            {
                 if (IsReLogin())
                 {
                     string strNew;
                     int nRes = JtWebDogNet.JtOperate.LoginByShowDlg(m_nSoftWareID.ToString(), "", true, out strNew);
                     m_strToken = strNew;
                 }  
            }
             // Status depends only on whether a token is now stored; an empty token leaves -1, and
             // no timer is created.
             m_nLoginStatu = m_strToken.Length == 0 ? -1:(int)EJTDog_Ret_Status.STATUS_SUCCESS;
             bRet = m_nLoginStatu == (int)EJTDog_Ret_Status.STATUS_SUCCESS;
            if(bRet)
            {//表示登陆成功
                // Polls every 60 000 ms, repeating through AutoReset.
                m_pTimer = new System.Timers.Timer(60000);
                m_pTimer.AutoReset = true;
                m_pTimer.Enabled = true;
                m_pTimer.Elapsed += new System.Timers.ElapsedEventHandler(TimerProc);
                m_pTimer.Start();
            }
            return m_nLoginStatu == (int)EJTDog_Ret_Status.STATUS_SUCCESS;
        }
        //获取SN号
        public override string GetSn()
        {
            return "";
        }
        //执行登录
        public override bool Login()
        {
            // Makes no network call: the status reflects only whether a token is stored.
            m_nLoginStatu = m_strToken.Length == 0 ? -1:(int)EJTDog_Ret_Status.STATUS_SUCCESS;
            return m_nLoginStatu == (int)EJTDog_Ret_Status.STATUS_SUCCESS;
        }
        //获取过期时间，剩余天数
        public override bool GetTimeData(ref int nYear, ref int nMonth, ref int nData, ref int nRemainDays)
        {
            // Fills the ref values from the server's expiry date. Whatever the date, the return
            // value is false.
            string strExpire = JtWebDogNet.JtOperate.Expire(m_strToken, m_nSoftWareID.ToString());
            DateTime dt = parseExpireTime(strExpire);
            nYear = dt.Year;
            nMonth = dt.Month;
            nData = dt.Day;
            nRemainDays = dt.Hour;
            nRemainDays = CalculateExpireDay(dt);
            return false;
        }

        public override void AboutLicense()
        {
            ActivelockLicense.AboutLicense();
        }

        private static DateTime parseExpireTime(string strTime)
        {
            // Empty text and unparseable text both give DateTime.Now, which CalculateExpireDay
            // turns into 0 days.
            if (strTime.Length == 0) return  DateTime.Now;
            string format = "yyyyMMdd HH:mm:ss";
            try
            {//到期时间： 20140509 00:00:00
                DateTime date = System.DateTime.ParseExact(strTime, format, System.Globalization.CultureInfo.CurrentCulture);

                return date;
            }
            catch (Exception e)
            {
                // On a format error the user sees the exception text in a message box, and the
                // caller still gets a value.
                System.Windows.Forms.MessageBox.Show(e.ToString());
                return DateTime.Now;
            }
        }

        private static int CalculateExpireDay(DateTime time)
        {
            // Counts whole days, truncated toward zero: 2 days 23 hours gives 2, and 5 hours past
            // expiry gives 0.
            return time.Subtract(DateTime.Now).Days;
        }

        private void TimerProc(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Stopping during the Alive call keeps another tick from starting while it runs, and
            // Start restarts the full 60-second interval.
            m_pTimer.Stop();
            string strRet = JtWebDogNet.JtOperate.Alive(m_strToken, m_nSoftWareID.ToString());
            DateTime dtEx = parseExpireTime(strRet);
            int nData = CalculateExpireDay(dtEx);
            // Zero or fewer whole days marks the login failed, including an empty or unparseable
            // reply.
            if (nData > 0)
                m_nLoginStatu = (int)EJTDog_Ret_Status.STATUS_SUCCESS;
            else
                m_nLoginStatu = (int)EJTDog_Ret_Status.STATUS_FAILED;
            m_pTimer.Start();
        }
    }
     

}
