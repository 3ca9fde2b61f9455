/*
 * Declares the Win32 functions the viewer calls and holds the program's entry point. Main turns
 * the module's instance handle into a pointer and passes it to wWinMain. wWinMain sets up the main
 * window, runs the message loop and, once the loop returns, deletes the temp folder that
 * MainWindow writes manifests into.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

/// <summary>
/// Used only through pointers, as the type a module handle points to; its field is never read.
/// </summary>
internal struct HINSTANCE__
{
    public int unused;
}

internal struct HRSRC__
{
    public int unused;
}

internal struct _OVERLAPPED
{
    public UIntPtr Internal;
    public UIntPtr InternalHigh;
    public uint Offset;
    public uint OffsetHigh;
    public IntPtr hEvent;
}

internal class Module1
{
    [DllImport("user32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* LoadImageW(HINSTANCE__* p0, char* p1, uint p2, int p3, int p4, uint p5);

    /// <summary>
    /// These declarations take raw pointers, so callers need an unsafe context and pinned or native
    /// memory.
    /// </summary>
    [DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe uint SizeofResource(HINSTANCE__* p0, HRSRC__* p1);

    [DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* LoadResource(HINSTANCE__* p0, HRSRC__* p1);

    [DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe HRSRC__* FindResourceW(HINSTANCE__* p0, char* p1, char* p2);

    [DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int FreeLibrary(HINSTANCE__* p0);

    [DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern uint GetLastError();

    [DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe HINSTANCE__* LoadLibraryExW(char* p0, void* p1, uint p2);

    [DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int WriteFile(void* p0, void* p1, uint p2, uint* p3, _OVERLAPPED* p4);

    [DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* LockResource(void* p0);

    [STAThread]
    internal static unsafe int Main()
    {
        // Marshal.GetHINSTANCE gives the handle of the module holding Module1, which LoadImageW
        // needs to find the icon among this program's own resources.
        HINSTANCE__* instance = (HINSTANCE__*)Marshal.GetHINSTANCE(typeof(Module1).Module).ToPointer();
        // wWinMain reads only the instance, so the other arguments are passed as null and 0.
        return wWinMain(instance, null, null, 0);
    }

    [STAThread]
    internal static unsafe int wWinMain(HINSTANCE__* instance, HINSTANCE__* previousInstance, char* commandLine, int showCommand)
    {
        System.Windows.Forms.Application.EnableVisualStyles();

        Jallador.MainWindow themainwindow = new Jallador.MainWindow();

        try
        {
            // Resource 101, IMAGE_ICON, 16 x 16, LR_SHARED
            themainwindow.Icon = System.Drawing.Icon.FromHandle(
                new IntPtr(LoadImageW(instance, (char*)101, 1u, 16, 16, 32768u)));

            System.Windows.Forms.Application.Run(themainwindow);

            // This folder name must match the one LoadManifestInBrowser writes into. The folder is
            // deleted with all its contents, and only when Run returns without throwing.
            string manifesttemp =
                System.IO.Path.Combine(System.IO.Path.GetTempPath(),
                "Jallador.ManifestView");

            if (System.IO.Directory.Exists(manifesttemp))
                System.IO.Directory.Delete(manifesttemp, true);

            return 0;
        }
        finally
        {
            // Runs even when Run or the cleanup throws, so the window and its browser get
            // disposed.
            themainwindow.Dispose();
        }
    }
}
