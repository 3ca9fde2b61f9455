/*
 * JtDogNetBase subclass that only stores the native SSMaqenQcMc6jjS pointer it was built with.
 */
using PelviZo;
using S1p1n;

namespace JTDongleCLRInterFace
{
    public class CClrCppDog : JtDogNetBase
    {
        private unsafe SSMaqenQcMc6jjS* nativeDog;

        public unsafe CClrCppDog(SSMaqenQcMc6jjS* dog)
        {
            this.nativeDog = dog;
        }
    }
}
