/*
 * Factory that the PelviZo base class calls to create dog objects. CreateDogNet turns the three
 * strings into wide buffers and passes them, with the other settings, to Module1.fz. It then frees
 * the buffers and wraps the returned native pointer in a CClrCppDog. Dispose unregisters the
 * factory by setting the base class's factory pointer to null.
 */
using System;

namespace JTDongleCLRInterFace
{
    public class CClrDogFactory:PelviZo.JtDogNetCreateFactorybase,IDisposable
    {
        /// <summary>
        /// The registered instance, created and registered once by Entry.StartDog.
        /// </summary>
        public static CClrDogFactory g_single;

        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.free();
            }
        }

        private void free()
        {
            PelviZo.JtDogNetCreateFactorybase.SetNetDogCreateFactoryPtr(null);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public override unsafe PelviZo.JtDogNetBase CreateDogNet(PelviZo.ELockType eLocakType, int nSoftWareId, string strProductName, PelviZo.ELoginMode loginMode, string strServerName, string strIP, int timeOut)
        {
            char* productName, serverName, iP;
            S1p1n.SSMaqenQcMc6jjS* vv = null;
            CClrCppDog pp = null;
            productName = Module1.StringToWide(strProductName);
            serverName = Module1.StringToWide(strServerName);
            iP = Module1.StringToWide(strIP);
            // The wide buffers must stay valid until this call returns, so they are freed only
            // afterwards. Null buffers are skipped when freeing.
            vv = Module1.fz(Module1.fy(), eLocakType, nSoftWareId, productName, loginMode, serverName, iP, timeOut);
            if (null != productName)
            {
                Module1.delete((void*)productName);
            }
            if (null != serverName)
            {
                Module1.delete((void*)serverName);
            }
            if (null != iP)
            {
                Module1.delete((void*)iP);
            }
            pp = new CClrCppDog(vv);
            return pp;
        }
    }    
}
