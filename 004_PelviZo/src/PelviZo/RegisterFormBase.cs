using System.Windows.Forms;
using ActiveLock3_6NET;

namespace PelviZo
{
    /// <summary>
    /// 注册窗口基类：按产品信息创建ActiveLock对象
    /// </summary>
    public class RegisterFormBase : Form
    {
        protected Globals m_Global;
        protected ActiveLock m_AL;
        protected bool m_bNewRegisterSucess;

        //按产品编号设置ActiveLock对象；到期时间只由SetExpireDate给出
        public void SetSoftWare(int nSoftWareId)
        {
            CSoftWareInfo info = new CSoftWareInfo();
            info.Init(nSoftWareId);
            m_Global = new Globals();
            m_AL = new ActiveLock(info.SOFTWARENAME, info.SoftwareVersion, info.PUB_KEY);
            m_bNewRegisterSucess = false;
        }

        public virtual void SetExpireDate(string date)
        {
        }
    }
}
