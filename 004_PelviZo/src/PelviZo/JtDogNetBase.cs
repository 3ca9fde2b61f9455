/*
 * Defines the lock interface with defaults that behave as having no dog: lock type eNoDog, product
 * ID 1, USB source, FAILED status, and false from StartCheck, Login and GetTimeData. Its only
 * state is the re-login flag, false from construction, which Jt360DogNet reads in StartCheck to
 * decide whether to show the login dialog.
 */
namespace PelviZo
{
    public class JtDogNetBase
    {
        //公共虚函数
        private bool m_bReLogin;
        public virtual void SetReLogin(bool bReLogin)
        {
            m_bReLogin = bReLogin;
        }
        public virtual bool IsReLogin()
        {
            return m_bReLogin;
        }


        public virtual int  GetLockType()
	    {
            return (int)ELockType.eNoDog;
	    }
        
        public virtual int GetProductID()
        {
            return 1;
        }
        /// <summary>
        /// The setters for product ID and source type store nothing here; a subclass must override
        /// them to keep the values.
        /// </summary>
        public virtual void SetProductID(int nProductID)
        {

        }
        public virtual int GetFromType()
        {
            return (int)EJTDog_FromType.FROMTYPE_USB;
        }
        public virtual void SetFromType(int nFromType)
        {

        }
        
        
        
        public virtual int GetStatus()
	    {
            return (int)EJTDog_Ret_Status.STATUS_FAILED;
	    }
        public virtual bool StartCheck(int nTimeS)
        {
            return false;
        }

       

        public virtual string GetSn()
	    {
            return "";
	    }
        public virtual bool Login()
	    {
            return false;
	    }

        public virtual bool  GetTimeData(ref int nYear,ref int nMonth,ref int nData, ref int nRemainDays)
	    {
            return false;
	    }
        public virtual void AboutLicense()
	    {

	    }
        public JtDogNetBase()
        {
            m_bReLogin = false;
        }
    };

}
