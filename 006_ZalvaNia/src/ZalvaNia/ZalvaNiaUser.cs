/*
 * ShowSetLicense lets the user choose a login mode, and StartDog builds the licence object from
 * the saved mode and starts checking it. After a successful check, a one-minute timer polls the
 * licence status and retries Login a limited number of times before showing an error. cLicense,
 * timer1 and nRetryCount are static state shared by these methods.
 */
using System;
using System.Windows.Forms;
using JTDongleCLRInterFace;

namespace ZalvaNia
{
    public class ZalvaNiaUser
    {
        public const int nUwaterDrainage40 = 1900;
        public const int nUwaterDrainage50 = 1901;
        public const int nUwaterPlanning40 = 1950;
        public const int nUwaterPlanning50 = 1951;

        public static bool ShowSetLicense(bool bShowDlg = true)
        {
            // The dialog opens when the stored mode's numeric value is -1 or when the caller asks
            // for it. Otherwise the method returns true without touching the settings.
            if (((int)JtNetDogSettingData.GetInstance().LoginMode == (-1)) || bShowDlg)
            {
                FormSetLicense fSet = new FormSetLicense();
                fSet.SetLoginMode(JtNetDogSettingData.GetInstance().LoginMode);
                DialogResult ret = fSet.ShowDialog();
                // Save runs before the new mode is assigned, so the choice stays only in memory
                // until a later Save, such as the one in StartJtLogin. The result depends on
                // ExitForm alone, not on ret.
                JtNetDogSettingData.Save();
                if (!fSet.ExitForm)
                {
                    JtNetDogSettingData.GetInstance().LoginMode = fSet.GetLoginMode();
             
                }
                else
                    return false;
            }
          
            return true;
        }


        public enum ELockType
        {
            eActiveLock = 0,    //加密锁
            eUltraPro = 1,      //KeyDog模式
            eSenSe = 2         //Sense模式
        };

        private static Timer timer1 = null;
        private static PelviZo.JtDogNetBase cLicense = null;



        public static bool StartDog(int nPudlicID, ELockType lockType = ELockType.eSenSe, string strServerName = "", string strPudlicName = "")
        {
            // The lock type goes through two casts by integer value, so the numbers 0, 1 and 2
            // must match both library enums.
            JTDongleCLRInterFace.ELockType eLockType = (JTDongleCLRInterFace.ELockType)lockType;

            JTDongleCLRInterFace.Entry.Run();
            cLicense = new JTDongleCLRInterFace.CClrDogFactory().CreateDogNet((PelviZo.ELockType)eLockType, nPudlicID, strPudlicName,
                (PelviZo.ELoginMode)JtNetDogSettingData.GetInstance().LoginMode, strServerName, "", 60);
            if (cLicense == null)
            {
                MessageBox.Show("请检测是否安装对于版本的dll库");
                return false;
            }
            if (!StartJtLogin())
                return false;

            return true;
        }

        private static bool StartJtLogin()
        {
            if (false == cLicense.StartCheck(60))
            {
                MessageBox.Show(string.Format("启动软件狗失败。错误代码:{0}",
                    cLicense.GetStatus()));
                return false;
            }


            timer1 = new System.Windows.Forms.Timer();
            timer1.Tick += new EventHandler(timer1_Tick);
            // 60 * 1000 ms, so the status check runs once a minute on the UI thread.
            timer1.Interval = (60 * 1000);//1分钟调用一次
            timer1.Start();


            JtNetDogSettingData.GetInstance().DogSN = string.Format("狗号码:{0}",
                cLicense.GetSn());

            int nTotalDay = 0;
            int nKDogHaveUseDay = 0;
            int nKDogLeftDay = 0;
            int nWebServerLeftDay = 0;
            cLicense.GetTimeData(ref nTotalDay, ref nKDogHaveUseDay, ref nKDogLeftDay, ref nWebServerLeftDay);
            JtNetDogSettingData.GetInstance().DayDataPrompt =
                string.Format("执照总天数:{0};已使用{1}天;加密锁剩余{2}天,Web服务器剩余{3}天",
                   nTotalDay, nKDogHaveUseDay, nKDogLeftDay, nWebServerLeftDay);
            JtNetDogSettingData.Save();
            return true;
        }
        /// <summary>
        /// Shared across ticks. Each tick with a non-zero status uses one Login retry, and a
        /// successful Login restores the count to 10. Starting from 10, nine failing ticks stay
        /// silent, and the tenth drops the count to 0 and shows the message. From then on Login is
        /// not tried, and every failing tick shows the message.
        /// </summary>
        private static int nRetryCount = 10;
        private static void timer1_Tick(object sender, EventArgs e)
        {
            if (cLicense == null)
            {
                timer1.Enabled = false;
                MessageBox.Show("连接服务器异常");
                timer1.Enabled = true;
            }
            else
            {
                if (cLicense.GetStatus() != 0)
                {
                    string strLoss = "";
                    bool bNeedErrMessage = true;

                    if (nRetryCount > 0)
                    {
                        nRetryCount--;
                        if (cLicense.Login())
                        {
                            nRetryCount = 10;
                            bNeedErrMessage = false;
                        }

                    }



                    // The timer is paused around the message box because its modal loop keeps
                    // dispatching Tick, which would otherwise open more boxes.
                    timer1.Enabled = false;

                    if (bNeedErrMessage)
                    {
                        strLoss = string.Format("许可验证失败(0x{0:X})", cLicense.GetStatus()
                            );

                        if (0 >= nRetryCount)
                        {
                            strLoss += " ";
                            MessageBox.Show(strLoss);
                        }
                    }
                    timer1.Enabled = true;


                }
            }
        }
    }
}
