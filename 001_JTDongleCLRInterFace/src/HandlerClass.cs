/*
 * Resolves assemblies the runtime cannot find by looking in the s_path folder for a DLL with the
 * same simple name. GetBinPath returns this assembly's own folder.
 */
using System;
using System.IO;
using System.Reflection;

public class HandlerClass
{
    public static string s_path = null;
    public static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
    {
        string strTmpPath = null;
        strTmpPath = s_path;
        
        strTmpPath = Path.Combine(s_path, args.Name.Split(',')[0]);
        strTmpPath = string.Format("{0}.dll", strTmpPath);
        if (!File.Exists(strTmpPath))
            return null;

        return Assembly.LoadFrom(strTmpPath);
    }

    public static string GetBinPath()
    {
        string strPath = null;
        string strCurPath = null;
        DirectoryInfo dirInfo = null;

        strPath = Assembly.GetExecutingAssembly().Location;
        strCurPath = Path.GetDirectoryName(strPath);
        dirInfo = new DirectoryInfo(strCurPath);

        string strFullPath = dirInfo.FullName;
        return strFullPath;
    }
}
