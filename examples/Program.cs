using System;

namespace Examples
{
    /// <summary>
    /// One short example a library, chosen by the first argument.
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            string which = args.Length > 0 ? args[0] : "";
            string[] rest = args.Length > 1 ? System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Skip(args, 1)) : new string[0];
            switch (which)
            {
                case "netoffice": return NetOfficeExample.Run(rest);
                case "pelvizo": return PelviZoExample.Run(rest);
                case "pelvizo-login": return PelviZoExample.RunLogin(rest);
                case "jtdongle": return JTDongleExample.Run(rest);
                case "backup": return BackupExample.Run(rest);
                case "zalvania": return ZalvaNiaExample.Run(rest);
                default:
                    Console.WriteLine("usage: Examples.exe netoffice|pelvizo|pelvizo-login|jtdongle|backup|zalvania [folder]");
                    return 2;
            }
        }
    }
}
