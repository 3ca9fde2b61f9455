/*
 * Holds one process-wide lock factory in a static field. The static constructor installs a base
 * instance whose CreateDogNet returns null. Passing null to SetNetDogCreateFactoryPtr restores
 * such an instance, so GetNetDogCreateFactoryPtr never returns null. Registering a derived factory
 * replaces it for every caller.
 */
namespace PelviZo
{
    public class JtDogNetCreateFactorybase
    {
        //成员
        private static JtDogNetCreateFactorybase g_FactoryPrt;
        //静态函数
        public static string ToLockTypeStr(ELockType type)
        {
            // Only eUltraPro, eSenSe and eJt360 have names; any other type gives "Error".
            string strRe = "Error";

            if(type == ELockType.eUltraPro)
            {
                strRe = "UTLRPRO";
            }
            else if(type == ELockType.eSenSe)
            {
                strRe = "SENSE";
            }
            else if(type == ELockType.eJt360)
            {
                strRe = "360";
            }
                    
            return strRe;
        }
        //虚函数
        public virtual JtDogNetBase CreateDogNet(
            ELockType eLocakType,
            int nSoftWareId,
            string strProductName,
            ELoginMode loginMode,
            string strServerName,
            string strIP,
            int nFormType)
        {
            // Returns null for every argument, so no lock is created until a derived factory is
            // set.
            return null;
        }
        //静态函数
        public static JtDogNetCreateFactorybase GetNetDogCreateFactoryPtr()
        {
            return g_FactoryPrt;
        }
        //静态函数
        public static void SetNetDogCreateFactoryPtr(JtDogNetCreateFactorybase fc)
        {
            g_FactoryPrt = fc ?? new JtDogNetCreateFactorybase();//清除时恢复为不创建锁的工厂
        }

        static JtDogNetCreateFactorybase()
        {
            g_FactoryPrt =  new JtDogNetCreateFactorybase();//避免不存在时创建错误
        }
    }   
}
