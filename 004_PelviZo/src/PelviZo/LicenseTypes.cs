namespace PelviZo
{
    //加密锁类型，顺序与JTDongleCLRInterFace.ELockType一致
    public enum ELockType
    {
        eActiveLock,
        eUltraPro,
        eSenSe,
        eJt360,
        eNoDog
    }

    //登录模式，取值与JTDongleCLRInterFace.ELoginMode一致
    public enum ELoginMode
    {
        eNull = -1,
        eAuto = 0,
        eLocal = 1,
        eNet = 2,
        eCloud = 4,
        eSlock = 8
    }

    //加密锁返回状态
    public enum EJTDog_Ret_Status
    {
        STATUS_SUCCESS = 0,
        STATUS_FAILED = 1
    }

    //加密锁来源
    public enum EJTDog_FromType
    {
        FROMTYPE_USB = 0
    }

    //字符串打印函数
    public delegate void JtPrintHandler(string strMsg);
}
