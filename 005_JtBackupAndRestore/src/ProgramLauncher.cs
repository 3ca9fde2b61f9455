/*
 * Runs an external executable with write and read file arguments and fixed method, language and
 * type options, and waits for it to finish each time. The path is checked only in the constructor,
 * which shows a message when the file is missing but keeps the path anyway. All three start
 * methods build the same command line. StartProcessSwapped exchanges the source and target
 * language flags and takes its file arguments in reverse parameter order.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

class ProgramLauncher
{
    /// <summary>
    /// This default is always replaced by the constructor's argument.
    /// </summary>
    private string strTDTPath = "TDTFD.exe";

    public ProgramLauncher(string Path)
    {
        strTDTPath = Path;//语料堂exe路径

        if (!File.Exists(strTDTPath))
        {
            MessageBox.Show(string.Format("你配置的语料堂的路径不存在,{0}", strTDTPath));
        }
    }

    //去掉参数中的双引号，防止拼接出额外的命令行参数
    private static string QuoteSafe(string value)
    {
        // For example, my "x" file becomes my x file; null passes through unchanged.
        return value == null ? null : value.Replace("\"", "");
    }

    public void StartProcess(string inputFile, string targetFile, string basePace = "", Boolean bShowWindow = true)
    {
        Process pTDT = new Process();
        pTDT.StartInfo.FileName = strTDTPath;
        // An empty value leaves the option out entirely. Otherwise the value has its own quotes
        // stripped and is then wrapped in quotes.
        basePace = basePace.Equals("") ? "" : string.Format("--mt-user-database \"{0}\"", QuoteSafe(basePace));//用户基础库
        pTDT.StartInfo.Arguments = string.Format("--write \"{0}\" --read \"{1}\" --method 10000 --source-lang CHS --target-lang PYN --source-type TEXT --target-type TEXT {2} ", QuoteSafe(targetFile), QuoteSafe(inputFile), basePace);
        pTDT.StartInfo.WindowStyle = bShowWindow ? ProcessWindowStyle.Normal : ProcessWindowStyle.Hidden;
        pTDT.Start();
        // Blocks the calling thread until the program exits, and the exit code is not read.
        pTDT.WaitForExit();
        pTDT.Close();
    }

    public void StartProcessOrdered(string inputString, string targetString, string basePace = "", Boolean bShowWindow = true)
    {
        Process pTDT = new Process();
        pTDT.StartInfo.FileName = strTDTPath;
        basePace = basePace.Equals("") ? "" : string.Format("--mt-user-database \"{0}\"", QuoteSafe(basePace));//用户基础库
        pTDT.StartInfo.Arguments = string.Format("--write \"{0}\" --read \"{1}\" --method 10000 --source-lang CHS --target-lang PYN --source-type TEXT --target-type TEXT {2} ", QuoteSafe(targetString), QuoteSafe(inputString), basePace);
        pTDT.StartInfo.WindowStyle = bShowWindow ? ProcessWindowStyle.Normal : ProcessWindowStyle.Hidden;
        pTDT.Start();
        pTDT.WaitForExit();
        pTDT.Close();
    }

    /// <summary>
    /// The parameters come target first, but each one is still placed under its matching --write or
    /// --read flag.
    /// </summary>
    public void StartProcessSwapped(string targetFile, string inputFile, string basePace = "", Boolean bShowWindow = true)
    {
        Process pTDT = new Process();
        pTDT.StartInfo.FileName = strTDTPath;
        basePace = basePace.Equals("") ? "" : string.Format("--mt-user-database \"{0}\"", QuoteSafe(basePace));//用户基础库
        pTDT.StartInfo.Arguments = string.Format("--write \"{0}\" --read \"{1}\" --method 10000 --source-lang PYN --target-lang CHS --source-type TEXT --target-type TEXT {2} ", QuoteSafe(targetFile), QuoteSafe(inputFile), basePace);
        pTDT.StartInfo.WindowStyle = bShowWindow ? ProcessWindowStyle.Normal : ProcessWindowStyle.Hidden;
        pTDT.Start();
        pTDT.WaitForExit();
        pTDT.Close();
    }
}
