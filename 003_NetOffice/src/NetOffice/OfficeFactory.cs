/*
 * Hands out the spreadsheet and Word document implementations and provides two file helpers. One
 * finds a free file name by numbering duplicates, and the other opens a file through the system
 * and reports errors in a message box.
 */
using SpreadsheetBridge;
using WordReport;
using System;
using System.Windows.Forms;

namespace NetOffice
{
    /// <summary>
    /// Office操作工厂
    /// </summary>
    public class OfficeFactory
    {
        /// <summary>
        /// 创建Excel操作类
        /// </summary>
        /// <returns>继承于IExcelOperate的对象</returns>
        public static IExcelOperate CreateExcel(
            ExcelType type = ExcelType.Npoi)
        {
            // The type argument is not consulted, and every call returns a new WorkbookOperator.
            return new WorkbookOperator();
        }

        /// <summary>
        /// 创建Word操作类
        /// </summary>
        /// <returns>继承于IWordOperate的对象</returns>
        public static IWordOperate CreateWord()
        {
            return new WordDocumentWriter();
        }

        public enum ExcelType
        {
            /// <summary>
            /// 本地调用，不需要启动Excel
            /// </summary>
            Npoi
        }

        /// <summary>
        /// 将文件加个序列号，已防从名称覆盖
        /// </summary>
        /// <param name="path">原文件路径</param>
        /// <returns>加入序列号后的路径</returns>
        public static string GetNewPathForDupes(string path)
        {
            string dir = System.IO.Path.GetDirectoryName(path);
            string fileNameWithoutExt =
                System.IO.Path.GetFileNameWithoutExtension(path);
            string ext = System.IO.Path.GetExtension(path);
            int i = 1;
            string newName = path;
            // The check starts with the path itself, so a path that does not exist yet is returned
            // unchanged. Each retry rebuilds the name from the original base name, with counter i
            // placed between two resource strings before the extension. The counter goes 1, 2, 3
            // until a name is free.
            while (System.IO.File.Exists(newName))
            {
                string fileName = fileNameWithoutExt
                    + Q9G4CnsSl2tKJ0atx1.ResourceLookup.CfT2MmjOUo(350) + i
                    + Q9G4CnsSl2tKJ0atx1.ResourceLookup.CfT2MmjOUo(356) + ext;
                newName = System.IO.Path.Combine(dir, fileName);
                i++;
            }
            return newName;
        }

        /// <summary>
        /// 处理选中文件
        /// </summary>
        /// <param name="path">原文件路径</param>
        public static bool ProcessStart(string path)
        {
            try
            {
                System.Diagnostics.Process.Start(path);
            }
            catch (Exception ex)
            {
                // A failure is only shown to the user and the method still returns true, so the
                // result does not tell success from failure.
                MessageBox.Show(ex.Message);
            }
            return true;
        }
    }
}
