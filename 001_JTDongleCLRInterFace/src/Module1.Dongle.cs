using System.Runtime.InteropServices;
using System.Security;

namespace S1p1n
{
    /// <summary>The dongle SDK's native dog, an opaque native type.</summary>
    public struct SSMaqenQcMc6jjS
    {
        public int unused;
    }
}

internal partial class Module1
{
    /// <summary>The software id of the last StartDog, for ReStartJt360.</summary>
    internal static int al;

    /// <summary>The dongle SDK's dog factory.</summary>
    [DllImport("DongleSdk.dll", EntryPoint = "DongleSdk_GetFactory"), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* fy();

    /// <summary>Creates the SDK's dog for the lock type, or null when no dongle is present.</summary>
    [DllImport("DongleSdk.dll", EntryPoint = "DongleSdk_CreateDog"), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe S1p1n.SSMaqenQcMc6jjS* fz(void* factory, PelviZo.ELockType lockType, int softwareId, char* productName, PelviZo.ELoginMode loginMode, char* serverName, char* ip, int timeOut);
}
