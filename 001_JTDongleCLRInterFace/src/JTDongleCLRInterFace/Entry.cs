/*
 * Public static entry points for the dongle interface. They define the lock type and login mode
 * enums and forward calls to ZalvaNiaUser, Jt360DogNet and JtNetDogSettingData. Run fills
 * HandlerClass.s_path before calling Module1.Run. StartDog stores the software id, registers the
 * factory on its first call and starts the dog. The getters read the shared JtNetDogSettingData
 * instance.
 */
using System.Runtime.InteropServices;
using PelviZo;

namespace JTDongleCLRInterFace
{
    public enum ELockType
    {
        eActiveLock,
        eUltraPro,
        eSenSe,
        eJt360
    }

    public enum ELoginMode
    {
        /// <summary>
        /// eNull and eAuto are special values. Every value from eLocal up is a distinct power of
        /// two.
        /// </summary>
        eNull=-1,
        eAuto=0,
        eLocal=1,
        eNet=2,
        eCloud=4,
        eSlock=8,
        eModeUnSet=16,
        eModeWorkPHPServer=32,
        eModeWorkGoldenDogMode=64,
        eModeWorkLinux=128,
        eModeComputerID=256
    }

    public class Entry
    {
        private static JtSoftPrintHandler printHandler;

        /// <summary>
        /// Starts the assembly resolver, which loads assemblies from HandlerClass.s_path (this
        /// assembly's folder unless SetJtNetDll set another).
        /// </summary>
        public static void Run()
        {
            if (HandlerClass.s_path == null) HandlerClass.s_path = HandlerClass.GetBinPath();
            Module1.Run();
        }

        public static void JtSoftWareAbout()
        {
            ZalvaNiaUser.JtSoftWareAbout();
        }

        public static void ActiveAboutLicense()
        {
            ZalvaNiaUser.ActiveAboutLicense();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool StartDog(int nSoftId, ELockType lockType,int timeOut)
        {
            Module1.al = nSoftId;
            // The cast maps by underlying value, so this enum's order must match
            // PelviZo.ELockType: eActiveLock is 0, eUltraPro 1, eSenSe 2, eJt360 3.
            PelviZo.ELockType localType = (PelviZo.ELockType)lockType;
            // The SDK's factory is created and registered once; after its Dispose, StartDog has
            // no factory.
            if (CClrDogFactory.g_single == null)
            {
                CClrDogFactory.g_single = new CClrDogFactory();
                JtDogNetCreateFactorybase.SetNetDogCreateFactoryPtr(CClrDogFactory.g_single);
            }
            return ZalvaNiaUser.StartDog(nSoftId, localType, timeOut, false);
        }

        public static int ReStartJt360()
        {
            // Passes the id that StartDog stored in Module1.al, so its result depends on StartDog
            // having been called first.
            return Jt360DogNet.ShowLogin360Dlg(Module1.al);
        }

        [return:MarshalAs(UnmanagedType.U1)]
        public static bool ShowSetLicense([MarshalAs(UnmanagedType.U1)] bool show)
        {
            return ZalvaNiaUser.ShowSetLicense(show);
        } 
 
        public static string GetErrorMsg()
        {
            return JtNetDogSettingData.GetInstance().ErrorMsg;
        }

        public static string GetLockSn()
        {
            return JtNetDogSettingData.GetInstance().DogSN;
        }

        public static string GetTimeTip()
        {
            return JtNetDogSettingData.GetInstance().DayDataPrompt;
        }

        /// <summary>
        /// Forwards only non-null messages, and only when printHandler is set. Otherwise it does
        /// nothing.
        /// </summary>
        private static void Print(string message)
        {
            if (null == printHandler)
            {
            }
            else if (null != message)
            {
                printHandler(message);
            }
        }

        /// <summary>
        /// Signature for the callback stored in printHandler, which receives the text that Print
        /// forwards.
        /// </summary>
        public delegate void JtSoftPrintHandler(string p0);
    }
}
