/*
 * Wraps an NPOI workbook behind IExcelOperate so callers can read, edit, format and save .xls or
 * .xlsx sheets by zero-based row and column indexes. State lives in the fields: the workbook, a
 * current sheet created on first use, a selected range m_pos and a copy range m_copyPos. Range
 * operations such as merge, split, paste, sum, formula, text format and picture act on m_pos, so
 * SelectRange or SetRange must run before them. Formatting calls are passed to a WorkbookStyler
 * bound to the workbook; it is rebuilt on every Load and applied before each Save. Load tries the
 * .xls reader and then the .xlsx one, and Save retries under a duplicate name when writing fails.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;

using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NetOffice;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using WorkbookStyling;

namespace SpreadsheetBridge
{
    /// <summary>
    /// 利用NPOI写入Excel操作类，提供了对Excel的基本操作
    /// </summary>
    class WorkbookOperator : IExcelOperate
    {
        /// <summary>
        /// Starts as an empty .xls workbook with no sheets; Load replaces it with an HSSF or XSSF
        /// workbook read from disk.
        /// </summary>
        IWorkbook m_workBook;                                       //文件对象
        /// <summary>
        /// Null until CurrentSheet creates a sheet or a load or sheet switch sets it; every cell
        /// method reaches it through CurrentSheet.
        /// </summary>
        ISheet m_sheet;                                             //当前打开的工作簿
        /// <summary>
        /// Bound to one workbook object, so it has to be recreated whenever m_workBook is replaced,
        /// as Load does.
        /// </summary>
        WorkbookStyler m_ExcelStyle;                                //自定义的类，存放Excel操作过程中用到的单元格对象，行列标
        /// <summary>
        /// The path OpenWorkbook saves to and ProcessStart opens; empty until a Load or Save sets
        /// it, and while empty Save writes nothing.
        /// </summary>
        string m_workbookFile;                                      //存储文件路径
        /// <summary>
        /// m_pos is the working selection that SelectRange and SetRange fill and most range methods
        /// read; m_copyPos is the source block for Paste.
        /// </summary>
        CellRanges.CellRange m_pos, m_copyPos;                      //选择区域和复制区域
        /// <summary>
        /// Column widths in the sheet are kept in 1/256ths of a character, so this divisor turns
        /// them into characters.
        /// </summary>
        readonly double m_charWidth;                                //1个字符的宽度。在Excel中1个字符的宽度默认是256

        /// <summary>
        /// 构造函数
        /// </summary>
        public WorkbookOperator()
        {
            // The width constant is set first because later conversions divide or multiply by it.
            m_charWidth = 256.0;
            // A new workbook holds no sheet yet; the first use of CurrentSheet adds one.
            m_workBook = new NPOI.HSSF.UserModel.HSSFWorkbook();//创建工作簿
            m_workbookFile = "";
            // The styler needs the workbook to create styles in, so it is built after the workbook
            // exists.
            m_ExcelStyle = new WorkbookStyler(m_workBook);         //初始化单元格样式操作类
        }

        /// <summary>
        /// 当前工作簿，若不存在则创建
        /// </summary>
        ISheet CurrentSheet
        {
            // Reading any cell value, even from an empty workbook, creates an unnamed sheet here
            // as a side effect, so callers never get null.
            get
            {
                if (m_sheet == null)
                    m_sheet = m_workBook.CreateSheet();
                return m_sheet;
            }
        }

        /// <summary>
        /// 创建新的Excel文件，如果可以就加载给定的Excel文件
        /// </summary>
        /// <param name="sheetName">第一个工作簿名称</param>
        /// <param name="filePath">路径</param>
        public void AddNewWorkbook(string sheetName, string filePath = null)
        {
            // When the file exists and loads, its first sheet is renamed to sheetName; otherwise a
            // new sheet is added to the workbook already in memory and becomes current.
            bool bDo = false;
            //如果加载了给定路径且文件路径可用
            if (filePath != null && System.IO.File.Exists(filePath))
            {
                // Load returns false when neither the .xls nor the .xlsx reader accepts the file,
                // and then the else branch below runs.
                bDo = Load(filePath);//加载给定Excel文件，加载失败则如下创建新工作簿
            }
            if (bDo)
            {
                if (filePath == null || filePath.Length == 0)
                    return;
                // Renames by position 0, which is the first sheet and not necessarily the active
                // one that Load made current.
                m_workBook.SetSheetName(0, sheetName);
            }
            else
            {
                // A null or empty name falls back to the literal "Sheet0".
                if (sheetName == null || sheetName.Length == 0)//如果没有提供工作簿名称
                {
                    m_sheet = m_workBook.CreateSheet("Sheet" + (0).ToString());//创建工作簿
                }
                else
                {
                    m_sheet = m_workBook.CreateSheet(sheetName);//创建工作簿
                }
            }
        }

        /// <summary>
        /// 添加工作簿
        /// </summary>
        /// <param name="sheetName">工作簿名</param>
        public void AddSheet(string sheetName)
        {
            // No path is passed, so this always takes the create branch: a new sheet is added to
            // the current workbook and becomes CurrentSheet.
            AddNewWorkbook(sheetName);//添加工作簿
        }
        /// <summary>
        /// 取得行数
        /// </summary>
        /// <returns></returns>
        public int GetRowCount()
        {
            // Counts only rows that exist in the sheet, not the last index: with rows 0 and 5
            // defined the result is 2, not 6.
            int colCount = CurrentSheet.PhysicalNumberOfRows; //获取最后Sheet物理空行数――除却包含样式之后的行数
            return colCount;
        }
        /// <summary>
        /// 取得列数
        /// </summary>
        /// <param name="row">行标</param>
        /// <returns></returns>
        public int GetColCount(int row)
        {
            // A row that was never created has no cells, so the answer is 0.
            IRow headerRow = CurrentSheet.GetRow(row);
            if (headerRow == null)
                return 0;

            // Like GetRowCount this counts defined cells, so gaps do not add to it: cells in
            // columns 0 and 3 give 2.
            int colCount = headerRow.PhysicalNumberOfCells;//获取最后Sheet物理空列数――除却包含样式之后的列数
            return colCount;
        }
        /// <summary>
        /// 设置列自动换行
        /// </summary>
        /// <param name="wrap">true自动换行 false不自动换行</param>
        public void AutoChangeLine(bool wrap)
        {
            m_ExcelStyle.SetWrapText(wrap); //自动换行
        }
        /// <summary>
        /// 清空选择区域m_pos
        /// </summary>
        public void Clear()
        {
            // Resets the selection to a fresh CellRange, so later range methods see its default
            // bounds until SelectRange or SetRange runs.
            m_pos = new CellRanges.CellRange();
        }
        /// <summary>
        /// 关闭工作簿，若当前打开的是Excel文件则关闭Excel文件，写入流则关闭写入流
        /// 释放掉内存空间中的m_workBook变量的内存空间
        /// </summary>
        public void CloseWorkBook()
        {
            // Closes the workbook object; the fields still refer to it afterwards.
            m_workBook.Close();
        }
        /// <summary>
        /// 复制.选择区域拷贝到copyPos区域
        /// </summary>
        public void Copy()
        {
            // Records the current selection as the block that Paste reads from.
            m_copyPos = m_pos;
        }
        /// <summary>
        /// 复制选择区域到开始行startRow和列startCol到copyPos
        /// </summary>
        /// <param name="startRow">开始行</param>
        /// <param name="startCol">开始列</param>
        public void Copy(int startRow, int startCol)
        {
            // Sets the copy source to the single cell at startRow, startCol, replacing any block
            // recorded by Copy().
            m_copyPos.FirstRow = startRow;
            m_copyPos.LastRow = startRow;
            m_copyPos.FirstColumn = startCol;
            m_copyPos.LastColumn = startCol;
        }
        /// <summary>
        /// 删除某行
        /// </summary>
        /// <param name="row">行标</param>
        public void Delete(int row)
        {
            IRow dataRow = CurrentSheet.GetRow(row);
            // RemoveRow empties the row but does not move the rows below it up; afterwards
            // GetRow(row) returns null and later rows keep their indexes.
            if (dataRow != null)//没有该行则无需删除
                CurrentSheet.RemoveRow(dataRow);//删除某行
        }
        /// <summary>
        /// 设置当前使用的工作簿为post=工作簿下标的工作簿
        /// </summary>
        /// <param name="post">工作簿下标</param>
        /// <returns>是否设置成功</returns>
        public bool SetAcitveSheet(int post)
        {
            // An index outside the sheet range makes the workbook call throw; the catch turns that
            // into false and leaves m_sheet as it was.
            try
            {
                // The workbook's active index and m_sheet are set together, so SetSheetName, which
                // renames by active index, then renames the current sheet.
                m_workBook.SetActiveSheet(post);
                m_sheet = m_workBook.GetSheetAt(post);//获取第i个工作簿
            }
            catch (Exception ex)
            {
                return false;
            }
            return CurrentSheet != null;
        }
        /// <summary>
        /// 设置当前使用的工作簿为名称为sheetName的工作簿
        /// </summary>
        /// <param name="sheetName">工作簿名称</param>
        /// <returns>是否设置成功</returns>
        public bool SetAcitveSheet(string sheetName)
        {
            // The named sheet becomes both the workbook's active sheet and the current sheet.
            int index = m_workBook.GetSheetIndex(sheetName);
            // GetSheetIndex gives -1 for a name that is not in the workbook; nothing is changed in
            // that case.
            if (index < 0)
                return false;
            m_workBook.SetActiveSheet(index);
            m_sheet = m_workBook.GetSheetAt(index);
            return true;
        }
        /// <summary>
        /// 获得光标位置
        /// </summary>
        /// <param name="row">行标</param>
        /// <param name="No">列标</param>
        public void GetAcitveSelect(ref int row, ref int No)
        {

            // A sheet with no recorded active cell leaves row and No holding whatever the caller
            // passed in.
            CellAddress cell = CurrentSheet.ActiveCell;
            if (cell == null)
                return;

            row = cell.Row;
            No = cell.Column;
        }

        /// <summary>
        /// 得到指定列的宽度
        /// </summary>
        /// <param name="column">指定列标</param>
        /// <returns>默认返回宽度8</returns>
        public int GetColumnWidth(int column)
        {
            // Reverses SetColumnWidth: setting 8 stores (8 + 0.72) * 256 = 2232, and reading 2232
            // gives 2232 / 256 - 0.72 = 7.99875, which Math.Ceiling rounds back to 8.
            return (int)Math.Ceiling(CurrentSheet.GetColumnWidth(column) / m_charWidth - 0.72);
        }
        /// <summary>
        /// 取得单元格所在区域
        /// </summary>
        /// <param name="row">行标</param>
        /// <param name="No">列标</param>
        /// <param name="maxRow">最大行标</param>
        /// <param name="minRow">最小行标</param>
        /// <param name="maxCol">最大列标</param>
        /// <param name="minCol">最小列标</param>
        /// <returns></returns>
        public bool GetMergeArea(int row, int No, ref int maxRow, ref int minRow, ref int maxCol, ref int minCol)
        {
            //默认值初始化
            bool bInCellMerge = false;
            // The bounds start at the opposite extremes so the first matching region sets them;
            // when no region matches they stay at these extremes and the method returns false.
            maxRow = int.MinValue;
            minRow = int.MaxValue;
            maxCol = int.MinValue;
            minCol = int.MaxValue;

            //获取该单元格合并区域信息，判断该单元格是否在合并区域中，如果在则表示已合并
            int nCount = CurrentSheet.NumMergedRegions;
            if (nCount >0)
            {
                // Every region is checked, so if more than one region contains the cell the
                // reported bounds are the union of all of them.
                for (int i = 0; i < nCount; i++)
                {
                    CellRangeAddress range = CurrentSheet.GetMergedRegion(i);
                    // The cell must lie inside the region in both directions; for a region rows
                    // 2-4, columns 1-3, cell (3, 2) matches and sets 4, 2, 3, 1 as max/min row and
                    // max/min column.
                    if (range.FirstRow <= row && row <= range.LastRow
                        && No >= range.FirstColumn && No <= range.LastColumn)//在合并区域中表示已合并
                    {
                        bInCellMerge = true;                           //表示单元格处于合并状态
                        maxRow = Math.Max(maxRow, range.LastRow);   //获取最后一行的行数
                        minRow = Math.Min(minRow, range.FirstRow);    //获取第一行的行数
                        maxCol = Math.Max(maxCol, range.LastColumn);  //获取最后一列的列数
                        minCol = Math.Min(minCol, range.FirstColumn); //获取第一列的列数
                    }
                }
            }

            // Callers should read the four bounds only when this is true.
            return bInCellMerge;//是否处于合并区域
        }

        /// <summary>
        /// 获取单元格中的值－数字
        /// </summary>
        /// <param name="row">行标</param>
        /// <param name="No">列标</param>
        /// <returns>双精度类型值</returns>
        public double GetNum(int row, int No)
        {
            // A missing row or cell reads as 0, so Sum treats empty positions as zero.
            IRow headerRow = CurrentSheet.GetRow(row);
            if (headerRow == null)
                return 0.00F;

            ICell cel = headerRow.GetCell(No);
            if (cel == null)
                return 0.00F;

            // Reading a numeric value from a text cell throws; the catch turns it into 0, so text
            // never stops a sum.
            try
            {
                return cel.NumericCellValue;
            }
            catch (System.Exception ex)
            {
                return 0.00F;
            }
        }

        /// <summary>
        /// 获取单元格中的值－指定行的行高
        /// </summary>
        /// <param name="row">行标</param>
        /// <returns>行高,返回值为0表示该行不存在行高</returns>
        public double GetRowHeight(int row)
        {
            IRow headerRow = CurrentSheet.GetRow(row);
            if (headerRow == null)
                return 0;

            // Row height is stored in twentieths of a point: a stored 300 comes back as 15 points,
            // the reverse of SetRowHeight.
            return (double)(headerRow.Height / 20d);//20为磅
        }

        /// <summary>
        /// 获取工作簿个数
        /// </summary>
        /// <returns>工作簿个数</returns>
        public int GetSheetCount()
        {
            return m_workBook.NumberOfSheets;
        }

        /// <summary>
        /// 根据工作簿下标 获取工作簿的名称
        /// </summary>
        /// <param name="post">工作簿下标</param>
        /// <param name="pos">传出参数 工作簿名称</param>
        /// <returns></returns>
        public bool GetSheetName(int post, ref string pos)
        {
            // The index is range-checked before GetSheetAt so a bad index gives false instead of
            // an exception; pos is left unchanged then.
            ISheet sheet = post >= 0 && post < m_workBook.NumberOfSheets ? m_workBook.GetSheetAt(post) : null;//获取第i个工作簿
            if (sheet == null)
                return false;
            pos = sheet.SheetName;//获取指定工作簿的名字
            return true;
        }

        /// <summary>
        /// 获取当前工作簿的名称
        /// </summary>
        /// <returns>工作簿名称</returns>
        public string GetSheetName()
        {
            return CurrentSheet.SheetName;
        }

        /// <summary>
        /// 获取单元格中的值－文本
        /// </summary>
        /// <param name="row">行标</param>
        /// <param name="No">列标</param>
        /// <returns>文本</returns>
        public string GetText(int row, int No)
        {
            IRow headerRow = CurrentSheet.GetRow(row);
            if (headerRow == null)
                return "";

            ICell cel = headerRow.GetCell(No);
            if (cel == null)
                return "";

            // Returns the text NPOI renders for the cell whatever its type; a missing row or cell
            // gives an empty string rather than null.
            return cel.ToString();
        }

        /// <summary>
        /// 比如说想要把sheet的第2行到第5行都向下移动5行:　　
        /// 操作如下：sheet.ShiftRows(1, 5, 5, true, true);
        /// </summary>
        /// <param name="workbook">工作簿对象</param>
        /// <param name="sheet">工作簿的行对象</param>
        /// <param name="startRow">开始行</param>
        /// <param name="unit">平移单元格个数</param>
        void InsertRows(IWorkbook workbook, ISheet sheet, int startRow, int unit)
        {
            // Moves every row from startRow through the last row down by unit, carrying row
            // heights along; with rows 3-10 and unit 1 they become rows 4-11 and row 3 is left
            // empty.
            sheet.ShiftRows(startRow, sheet.LastRowNum, unit, true, true);
        }

        /// <summary>
        /// 插入一行
        /// </summary>
        /// <param name="row">行标</param>
        public void InsertOneRow(int row)
        {
            // Opens one empty row at the given index by shifting that row and all below it down by
            // one.
            InsertRows(m_workBook, CurrentSheet, row, 1);//插入一行
        }

        /// <summary>
        /// 本坐标是否在合并区域
        /// </summary>
        /// <param name="row">行标</param>
        /// <param name="No">列标</param>
        /// <returns>是否在合并区域</returns>
        public bool IsMerge(int row, int No)
        {
            //默认值初始化
            bool bInCellMerge = false;

            //获取该单元格合并区域信息，判断该区域是否在合并区域中，如果在则表示已合并，不在则表示未合并
            int nCount = CurrentSheet.NumMergedRegions;
            // Once a containing region is found, the flag stays true and later regions are no
            // longer tested.
            for (int i = 0; i < nCount; i++)
            {
                CellRangeAddress range = CurrentSheet.GetMergedRegion(i);
                if (!bInCellMerge)
                    if (range.FirstRow <= row && row <= range.LastRow
                        && range.FirstColumn <= No && No <= range.LastColumn)//在合并区域中表示已合并
                        bInCellMerge = true;//表示单元格处于合并状态
            }

            // One region must hold both the row and the column, as in GetMergeArea.
            return bInCellMerge;//是否处于合并区域
        }

        /// <summary>
        /// 打开加载指定Excel文件，初始化m_workbook，目的是可以读取Excel的内容
        /// </summary>
        /// <param name="pWorkBookFile">Excel全路径</param>
        /// <returns>是否加载成功</returns>
        public bool Load(string pWorkBookFile)
        {
            //先尝试加载.xls文件
            try
            {
                // The .xls reader is tried first; any exception, such as a file in the newer
                // format, falls through to a second attempt with the .xlsx reader on a fresh
                // stream.
                using (FileStream file = System.IO.File.OpenRead(pWorkBookFile))
                {
                    m_workbookFile = pWorkBookFile;
                    // The workbook field is assigned only when the constructor succeeds, so a file
                    // that fails to parse leaves the previous workbook object in place.
                    m_workBook = new HSSFWorkbook(file);
                    // The sheet that was active when the file was saved becomes CurrentSheet.
                    m_sheet = m_workBook.GetSheetAt(m_workBook.ActiveSheetIndex);    //打开活动工作簿
                }
            }
            catch (Exception)
            {
                //如果不是.xls文件则重新尝试加载.xlsx文件
                try
                {
                    // The first stream was disposed by its using block, so the file is opened
                    // again from the start for the second reader.
                    using (FileStream file = System.IO.File.OpenRead(pWorkBookFile))
                    {
                        m_workbookFile = pWorkBookFile;
                        m_workBook = new XSSFWorkbook(file);
                        m_sheet = m_workBook.GetSheetAt(m_workBook.ActiveSheetIndex);    //打开活动工作簿
                    }

                }
                catch (Exception ex)
                {
                    // When both readers fail the message is shown to the user and false is
                    // returned, which AddNewWorkbook uses to create a sheet instead.
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    return false;
                }
            }

            //重新计算单元格公式值
            try
            {
                // Forces formulas to be evaluated now so cached results read by GetNum and GetText
                // match the loaded data; evaluation errors are swallowed so the load still
                // succeeds, and afterwards the styler is rebuilt for the new workbook.
                CurrentSheet.ForceFormulaRecalculation = true;
                m_workBook.GetCreationHelper().CreateFormulaEvaluator().EvaluateAll();
            }
            catch (Exception)
            {
            }
            //消息操作类存储工作簿样式列表
            m_ExcelStyle = new WorkbookStyler(m_workBook);

            return true;
        }

        /// <summary>
        /// 把选择区域的单元格合并成一个单元格
        /// </summary>
        public void ManyToOne()
        {
            // A single-cell selection has nothing to merge; any selection at least two cells wide
            // or two cells tall goes on.
            if (m_pos.ColumnCount() < 2 && m_pos.RowCount() < 2)//判断选择区域是否正确
                return;
            try
            {
                // CellRangeAddress takes first row, last row, first column, last column in that
                // order, matching the m_pos fields.
                CellRangeAddress range = new CellRangeAddress(
                    m_pos.FirstRow, m_pos.LastRow,
                    m_pos.FirstColumn, m_pos.LastColumn);                  //合并选择区域内第一个和最后一个单元格
                CurrentSheet.AddMergedRegion(range);                         //合并单元格
            }
            catch (Exception e)
            {
                // A region that overlaps an existing merge is refused; the user is told, as Load does.
                System.Windows.Forms.MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// 把选择单元格内的合并单元格分成小的单元格
        /// </summary>
        public void OneToMany()
        {         
            int nCount = CurrentSheet.NumMergedRegions; //获取工作簿中单元格区域数目
            // The selection is turned into a range so each merged region can be tested for overlap
            // with it.
            CellRangeAddress selection = new CellRangeAddress(m_pos.FirstRow, m_pos.LastRow, m_pos.FirstColumn, m_pos.LastColumn);
            // This walks the regions backwards because RemoveMergedRegion shifts the indices of
            // later regions. A forward loop would skip the region that moves into the removed
            // slot. A region is split when it holds any of the selected cells.
            for (int i = nCount - 1; i >= 0; i--)
            {
                //判断该单元格是否在本区域中
                if (CurrentSheet.GetMergedRegion(i).Intersects(selection))
                {
                    CurrentSheet.RemoveMergedRegion(i);//取消单元格合并
                }
            }
        }

        /// <summary>
        /// 打开某个工作簿
        /// </summary>
        /// <param name="workbook">原工作簿名称</param>
        /// <param name="newworkbook">想打开的工作簿名称</param>
        /// <returns></returns>
        public bool OpenSheet(string workbook, string newworkbook)
        {
            //遍历工作簿１
            for (int i = 0; i < m_workBook.NumberOfSheets; i++)
            {
                //获取第i个工作簿
                ISheet sheet = m_workBook.GetSheetAt(i);
                // Sheets are matched by the text between the first '(' and the first ')' of their
                // name: with workbook "abc", a sheet named "Data(abc)" matches and is renamed.
                if (sheet == null)
                    continue;
                //获取工作簿名字
                var sheename = sheet.SheetName;
                //该工作簿括号位置
                var index = sheename.IndexOf('(');
                // Both brackets must exist and ')' must come after '(', otherwise Substring would
                // get a negative length.
                var index2 = sheename.IndexOf(')');
                //括号存在，且括号里的名字和需求的workbook名字相同
                if (index >= 0 && index2 >= 0 && index2 > index && sheename.Substring(index + 1, index2 - index - 1) == workbook)
                {
                    //设置新名字
                    m_workBook.SetSheetName(i, newworkbook);
                    // Only the first matching sheet is renamed; the current sheet does not change.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 打开新的工作簿，并根据bSave选择是否要保存当前工作簿
        /// </summary>
        /// <param name="pWorkbookFile">工作簿路径</param>
        /// <param name="bSave">是否保存当前工作簿</param>
        public void OpenWorkbook(string pWorkbookFile, bool bSave = true)
        {
            // Save skips an empty path, so a workbook never loaded or saved is not written before
            // the new file replaces it.
            if (bSave)
                Save(m_workbookFile);//保存当前工作簿
            // The result of Load is ignored here; when it fails the previous workbook stays in
            // memory.
            Load(pWorkbookFile);
        }

        /// <summary>
        /// 将之前已拷贝的值copy从copyPos=>选择区域进行粘贴
        /// </summary>
        public void Paste()
        {
            // Nothing is pasted unless the selection and the copied block have the same size; both
            // loops then step source and target positions together.
            if (m_pos.IsSameSize(m_copyPos))//选择范围与复制范围大小相同
            {
                //copyRow:剪切行开始的位置  row:选择区域开始行
                for (int copyRow = m_copyPos.FirstRow, row = m_pos.FirstRow; copyRow <= m_copyPos.LastRow; copyRow++, row++)
                {
                    // A source row that does not exist is skipped, leaving the matching target row
                    // as it was.
                    IRow copyheaderRow = CurrentSheet.GetRow(copyRow);//获取m_copyPos的行数
                    if (copyheaderRow == null)
                        continue;
                    // Target rows are not created here, so pasting onto rows that were never made
                    // has no effect; SetRange can create them first.
                    IRow headerRow = CurrentSheet.GetRow(row);//获取m_pos的行数
                    if (headerRow == null)
                        continue;
                    //copyCol:拷贝列开始的位置  col:选择区域开始列
                    for (int copyCol = m_copyPos.FirstColumn, col = m_pos.FirstColumn; copyCol <= m_copyPos.LastColumn; copyCol++, col++)
                    {
                        ICell copycel = copyheaderRow.GetCell(copyCol);
                        if (copycel == null)
                            continue;

                        // A missing target cell is created with the source's cell type; an
                        // existing one is switched to that type before its value is written.
                        ICell cel = headerRow.GetCell(col);
                        if (cel == null)
                            cel = headerRow.CreateCell(col, copycel.CellType);//根据值类型创建一个单元格
                        else
                            cel.SetCellType(copycel.CellType);//设置cel的类型与copycel的类型相同

                        // The style object is shared, not duplicated, so target and source use the
                        // same style entry.
                        cel.CellStyle = copycel.CellStyle;//拷贝样式
                        // A formula is copied as formula text. Any other type is written as the
                        // text of its value.
                        if (copycel.CellType == CellType.Formula)  //设置公式
                        {
                            try
                            {
                                // A formula the target cannot take is dropped silently, leaving
                                // the cell with its new type but no formula.
                                cel.SetCellFormula(copycel.CellFormula);
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else
                            cel.SetCellValue(copycel.ToString());//如果是其他格式的，则保存为String类型
                    }
                }
            }
        }

        /// <summary>
        /// 将工作簿保存到pSaveFilePath对应的路径下
        /// </summary>
        /// <param name="wb">工作簿对象</param>
        /// <param name="pSaveFilePath">保存Excel文件路径</param>
        /// <param name="err">错误信息</param>
        /// <returns>是否保存成功</returns>
        static bool Save(IWorkbook wb, string pSaveFilePath, ref string err)
        {
            //判断保存路径为空
            if (pSaveFilePath == null || pSaveFilePath.Length == 0)
                return false;

            //该类来自命名空间 using System.IO;创建文件流
            try
            {
                // File.Create overwrites any existing file at the path.
                using (FileStream file = System.IO.File.Create(pSaveFilePath))//创建文件写入流
                {
                    //将工作簿wb内容写入file文件中
                    wb.Write(file);
                    file.Close();
                }
            }
            catch (Exception e)
            {
                // Only the exception message is handed back; the caller decides how to report it.
                err = e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// 需要保存一个参数为文件路径
        /// </summary>
        /// <param name="pSaveFilePath">保存路径</param>
        /// <param name="bProcess">保留参数</param>
        /// <param name="isAsk">是否询问打开保存后的文件YesNo</param>
        public void Save(string pSaveFilePath, bool bProcess = false, bool isAsk = false)
        {
            //如果保存路径不为空
            if (pSaveFilePath != null && pSaveFilePath.Length > 0)//保存路径不为空
            {
                //刷新工作簿
                m_ExcelStyle.ApplyStyles(m_workBook);
                // err stays empty on success; after a failed first attempt it holds only what the
                // retry reports.
                string err = "";
                if (!Save(m_workBook, pSaveFilePath, ref err))//如果保存不成功
                {
                    // The replacement path comes from the office helper and is used for the second
                    // attempt.
                    string guideFilePath = NetOffice.OfficeFactory.GetNewPathForDupes(pSaveFilePath);      //获取该文件名的副本路径
                    err = "";
                    System.Windows.Forms.MessageBox.Show(err + string.Format("未找到{0}文件，重新保存为副本文件{1}", pSaveFilePath, guideFilePath));
                    pSaveFilePath = guideFilePath;
                    // The result of the retry is judged only through err below.
                    Save(m_workBook, pSaveFilePath, ref err);
                }                
                // The path used last becomes the workbook path, so ProcessStart and a later
                // OpenWorkbook refer to it.
                m_workbookFile = pSaveFilePath;
                if (err.Length > 0)
                {
                    System.Windows.Forms.MessageBox.Show(err);
                    return;
                }
                // The prompt is shown only when the caller asks for it and the save reported no
                // error.
                if (isAsk)
                    if (System.Windows.Forms.MessageBox.Show("文件已保存，是否打开？", "提示", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                        ProcessStart();
            }
        }

        /// <summary>
        /// 启动进程打开当前工作簿文件
        /// </summary>
        /// <returns></returns>
        public bool ProcessStart()
        {
            // Opens the file at the last loaded or saved path through the office helper.
            return NetOffice.OfficeFactory.ProcessStart(m_workbookFile);
        }

        /// <summary>
        /// 选择范围 beginRow行   biginNo列  向下endRow行  向右endNO列
        /// </summary>
        /// <param name="beginRow">开始行</param>
        /// <param name="biginNo">开始列</param>
        /// <param name="endRow">结束行</param>
        /// <param name="endNo">结束列</param>
        public void SelectRange(int beginRow, int biginNo, int endRow, int endNo)
        {
            // Only the selection and the sheet's highlighted range change; unlike SetRange, no
            // rows or cells are created.
            m_pos.FirstRow = beginRow;
            m_pos.FirstColumn = biginNo;
            m_pos.LastRow = endRow;
            m_pos.LastColumn = endNo;
            // NPOI's order here is first row, last row, first column, last column.
            CurrentSheet.SetActiveCellRange(beginRow, endRow, biginNo, endNo);
        }

        /// <summary>
        /// 修改样式－设置背景颜色
        /// </summary>
        /// <param name="color">颜色</param>
        public void SetBkColor(Color color)
        {
            Color? colorR = color;
            m_ExcelStyle.SetBorderWidth(WorkbookStyler.GetPaletteIndex(colorR, m_workBook));
        }

        /// <summary>
        /// 设置已选择部分单元格的格式为文本格式
        /// </summary>
        public void SetCellsFormatToText()
        {
            // Cells that were never created are skipped; SetRange creates the whole block first
            // when every cell must be converted.
            for (int i = m_pos.FirstRow; i <= m_pos.LastRow; i++)
            {
                IRow headerRow = CurrentSheet.GetRow(i);
                if (headerRow == null)
                    continue;
                for (int j = m_pos.FirstColumn; j <= m_pos.LastColumn; j++)
                {
                    ICell cel = headerRow.GetCell(j);
                    if (cel == null)
                        continue;
                    // Converting an existing cell keeps its value as text in the cell.
                    cel.SetCellType(CellType.String);//转化为文本格式
                }
            }
        }

        /// <summary>
        /// 设置指定列的指定宽度
        /// </summary>
        /// <param name="column">指定列</param>
        /// <param name="dWidth">指定宽度默认值8</param>
        public void SetColumnWidth(int column, int dWidth = 8)
        {
            //某列＊256
            CurrentSheet.SetColumnWidth(column, (int)((dWidth + 0.72) * m_charWidth));//默认值0.72是个常量，不能任意更改
        }

        /// <summary>
        /// 设置单元格中字体加粗
        /// </summary>
        /// <param name="bBold">是否加粗</param>
        public void SetFontBold(bool bBold)
        {
            m_ExcelStyle.SetBold(bBold);
        }

        /// <summary>
        /// 设置字体
        /// </summary>
        /// <param name="strFontName">字体的名称</param>
        /// <param name="nHeight">字体大小</param>
        /// <param name="color">字体颜色</param>
        public void SetFontStyle(string strFontName = "宋体", int nHeight = 12, Color? color = null)
        {
            // A null color is passed on as is, and the helper turns it into a palette index in
            // this workbook.
            short colorIndex = WorkbookStyler.GetPaletteIndex(color, m_workBook);
            // The size is given in points and passed as twentieths of a point: 12 becomes 240.
            m_ExcelStyle.SetFontDetails(strFontName, nHeight * 20, colorIndex);
        }

        /// <summary>
        /// 设置指定区域的公式
        /// </summary>
        /// <param name="f">公式</param>
        public void SetFormula(string f)
        {
            // Writes the same formula text into every existing cell of the selection; references
            // in it are not shifted from cell to cell.
            for (int i = m_pos.FirstRow; i <= m_pos.LastRow; i++)
            {//获取每行
                IRow headerRow = CurrentSheet.GetRow(i);
                if (headerRow == null)
                    continue;
                for (int j = m_pos.FirstColumn; j <= m_pos.LastColumn; j++)
                {
                    ICell cel = headerRow.GetCell(j);
                    if (cel == null)
                        continue;
                    // Cells that do not exist are skipped above, so the selection must be created,
                    // for example by SetRange, before every cell gets the formula.
                    cel.SetCellFormula(f);//设置公式
                }
            }
        }

        /// <summary>
        /// 设置数据的格式
        /// </summary>
        /// <param name="nPrecision">精度</param>
        public void SetPrecision(int nPrecision)
        {
            // Builds a number format with nPrecision zero digits after the point: 2 gives "0.00",
            // and 0 gives "0.".
            StringBuilder sb = new StringBuilder();
            sb.Append("0.");
            for (int i = 0; i < nPrecision; i++)
            {
                sb.Append("0");
            }
            m_ExcelStyle.SetNumberFormat(sb.ToString());
        }

        /// <summary>
        /// 设置选中区域（设置选中区域 beginRow行   biginNo列  向下endRow行  向右endNO列）
        /// </summary>
        /// <param name="beginRow">开始行</param>
        /// <param name="biginNo">开始列</param>
        /// <param name="endRow">结束行</param>
        /// <param name="endNo">结束列</param>
        public void SetRange(int beginRow, int biginNo, int endRow, int endNo)
        {
            // Fills the selection and hands it, with its sheet, to the styler, so the formatting
            // calls after this act on this block.
            m_pos.FirstRow = beginRow;
            m_pos.LastRow = endRow;
            m_pos.FirstColumn = biginNo;
            m_pos.LastColumn = endNo;
            m_pos.Sheet = CurrentSheet;
            m_ExcelStyle.SetRange(m_pos);
            //设置区域内“所有”行的值：若不存在，则创建
            for (int i = 0; i <= endRow; i++)
            {
                // Creates every row from 0 through endRow and every cell from column 0 through
                // endNo, not only the selected block: SetRange(2, 1, 3, 4) leaves rows 0-3 with
                // cells 0-4 each.
                IRow headerRow = CurrentSheet.GetRow(i);
                if (headerRow == null)
                    headerRow = CurrentSheet.CreateRow(i);
                for (int j = 0; j <= endNo; j++)
                {
                    ICell cel = headerRow.GetCell(j);
                    if (cel == null)//没有找到该位置对应的单元格
                        cel = headerRow.CreateCell(j);//创建该单元格
                }
            }
        }

        /// <summary>
        /// 设置某行的行高
        /// </summary>     
        /// <param name="row">指定行</param>
        /// <param name="nheight">指定行的行高</param>
        public void SetRowHeight(int row, double nheight = 8)
        {
            //设置区域内“所有”行的行高：若不存在，则创建
            for (int i = 0; i <= row; i++)
            {
                // Every row up to the target is created, but only the target gets the new height.
                IRow headerRow = CurrentSheet.GetRow(i);
                if (headerRow == null)
                    headerRow = CurrentSheet.CreateRow(i);
                // The height in points is stored in twentieths of a point: 15 becomes 300; values
                // above 1638 points do not fit the short.
                if (row == i)
                    headerRow.Height = (short)(nheight * 20);
            }
        }

        /// <summary>
        /// 设置当前工作簿的名称
        /// </summary>
        /// <param name="workbookName">工作簿名称</param>
        public void SetSheetName(string workbookName)
        {
            // Renames by the workbook's active index; SetAcitveSheet keeps that index and
            // CurrentSheet together, but creating a sheet does not change it.
            m_workBook.SetSheetName(m_workBook.ActiveSheetIndex, workbookName);
        }

        /// <summary>
        /// 设置内容的格式
        /// </summary>
        /// <param name="dFormat">设置格式</param>
        public void SetStyleDQ(int dFormat) 
        {
            // Vertical alignment is always centered; only the horizontal part depends on dFormat.
            HorizontalAlignment e1 = HorizontalAlignment.Center;
            VerticalAlignment e2 = VerticalAlignment.Center;
            // 1 gives left, 2 gives right, and 0 or any other value keeps center.
            switch (dFormat)
            {
                case 0: //默认值
                    break;
                case 1: e1 = HorizontalAlignment.Left; break;
                case 2: e1 = HorizontalAlignment.Right; break;
            }
            m_ExcelStyle.SetAlignment(e2, e1);
        }

        /// <summary>
        ///  设置单元格中的文本（单元格数据是文本）
        /// </summary>
        /// <param name="row">行标</param>
        /// <param name="No">列标</param>
        /// <param name="text">文本</param>
        /// <param name="isWriteToFile">是否写入文件</param>
        public void SetText(int row, int No, string text, bool isWriteToFile = false)
        {
            // The row and cell are created when missing, so text can be written anywhere without
            // SetRange; the cell becomes a string cell.
            IRow dataRow = CurrentSheet.GetRow(row);
            if (dataRow == null)
            {
                dataRow = CurrentSheet.CreateRow(row);
            }
            if (dataRow != null)
            {
                ICell cel = dataRow.GetCell(No);
                if (cel == null)
                {
                    cel = dataRow.CreateCell(No);
                }
                if (cel != null)
                    cel.SetCellValue(text);//设置单元格文本
            }

        }
        /// <summary>
        /// 设置单元格中的文本（单元格数据是数值）
        /// </summary>
        /// <param name="row">行标</param>
        /// <param name="No">列标</param>
        /// <param name="fText">数值</param>
        public void SetText(int row, int No, double fText)
        {
            // Same as the text overload, but the cell stores a number, which GetNum and Sum can
            // read.
            IRow dataRow = CurrentSheet.GetRow(row);
            if (dataRow == null)
            {
                dataRow = CurrentSheet.CreateRow(row);
            }
            if (dataRow != null)
            {
                ICell cel = dataRow.GetCell(No);
                if (cel == null)
                {
                    cel = dataRow.CreateCell(No);
                }
                if (cel != null)
                    cel.SetCellValue(fText);//设置单元格数值
            }
        }

        /// <summary>
        /// 在此坐标插入图片
        /// </summary>
        /// <param name="pPngPath">图片路径</param>
        public void InsertPicture(string pPngPath)
        {
            // Starting sizes passed to the image helper, which may update them while detecting the
            // picture type.
            int nPngWidth = 50; //50代表宽度 
            int nPngHeight = 50;//高度50

            //根据图片路径获取图片类型及大小
            var pictureType = ImageUtilities.ImageInfo.GetImageInfo(pPngPath, ref nPngWidth, ref nPngHeight);

            //将图片的二进制以流的形式写入到工作簿中，返回写入图片的下标
            byte[] bytes = File.ReadAllBytes(pPngPath);
            // The picture bytes are added to the workbook and the returned index ties the drawing
            // below to them; the anchor then spans the selection's first to last cell with zero
            // offsets, using the anchor class for the workbook's format.
            int pIndex = m_workBook.AddPicture(bytes, (PictureType)pictureType);

            //获取整个工作簿的图像对象
            IDrawing patriarch = CurrentSheet.CreateDrawingPatriarch();

            //创建锚点
            IClientAnchor anchor = null;

            //设置图片在Excel中的开始位置以及大小
            if (m_workBook is HSSFWorkbook)
                anchor = new HSSFClientAnchor(0, 0, 0, 0, m_pos.FirstColumn, m_pos.FirstRow, m_pos.LastColumn, m_pos.LastRow);
            else
                anchor = new XSSFClientAnchor(0, 0, 0, 0, m_pos.FirstColumn, m_pos.FirstRow, m_pos.LastColumn, m_pos.LastRow);

            //创建图片位置，或者说创建图片
            IPicture pic = patriarch.CreatePicture(anchor, pIndex);

            //图片缩放  说明：按Excel图片位置创建图片，自动缩放到指点位置（如果图片比指定位置大则缩小图片大小，反之放大图片大小）
            // Only a selection of one row or one column gives an anchor with no area; the picture
            // then takes its own size.
            if (pic != null && (m_pos.FirstColumn == m_pos.LastColumn || m_pos.FirstRow == m_pos.LastRow))
                pic.Resize();//重意设置图片大小
        }

        /// <summary>
        /// 设置竖排
        /// </summary>
        /// <param name="bCol">是否竖排</param>
        /// <param name="nAngle">设置文档角度</param>
        public void SetTextStyle(bool bCol = false, short nAngle = 0)
        {
            // Vertical text always uses 90 degrees and ignores nAngle; otherwise nAngle is used as
            // given.
            short angle = 0;
            if (bCol)
                angle = 90;
            else
                angle = nAngle;
            // The chosen angle is handed to the styler for the current range.
            m_ExcelStyle.SetIndent(angle);
        }

        /// <summary>
        /// 统计选择区域每个单元格中数据的和
        /// </summary>
        /// <returns>双精度类型统计和</returns>
        public double Sum()
        {
            // Adds GetNum for every position in the selection, so text, empty and missing cells
            // count as 0: cells 1, 2, "x" and an empty one give 3.
            double f = 0;
            //遍历区域每个单元格
            for (int i = m_pos.FirstRow; i <= m_pos.LastRow; i++)
                for (int j = m_pos.FirstColumn; j <= m_pos.LastColumn; j++)
                    f += GetNum(i, j);
            return f;
        }

        /// <summary>
        /// 设置单元格的格式，直线类型
        /// </summary>
        /// <param name="oLineStyle">直线</param>
        /// <returns>线样式</returns>
        static BorderStyle ConvertLineStyle(NetOffice.JTXlLineStyle oLineStyle)
        {
            // Thin is the result for a continuous line and for any style not listed below.
            BorderStyle bs = BorderStyle.Thin;//设置直线样式

            //BorderStyle共有14种
            if (oLineStyle == NetOffice.JTXlLineStyle.xlDash)
                bs = BorderStyle.Dashed;//虚折线
            else if (oLineStyle == NetOffice.JTXlLineStyle.xlDashDot)
                bs = BorderStyle.DashDot;//点折线
            else if (oLineStyle == NetOffice.JTXlLineStyle.xlDashDotDot)
                bs = BorderStyle.DashDotDot;//双点折线
            else if (oLineStyle == NetOffice.JTXlLineStyle.xlDot)
                bs = BorderStyle.Dotted;//点状线
            else if (oLineStyle == NetOffice.JTXlLineStyle.xlDouble)
                bs = BorderStyle.Double;//双直线
            else if (oLineStyle == NetOffice.JTXlLineStyle.xlSlantDashDot)
                bs = BorderStyle.SlantedDashDot;//斜点虚折线

            else if (oLineStyle == NetOffice.JTXlLineStyle.xlLineStyleNone)
                bs = BorderStyle.None; //无边框

            // Only the styles tested above map to something other than Thin.
            return bs;
        }       

        /// <summary>
        /// 边框样式
        /// </summary>
        /// <param name="cBottom">下边线</param>
        /// <param name="cLeft">左边线</param>
        /// <param name="cRight">右边线</param>
        /// <param name="cTop">上边线</param>
        /// <param name="cHorizontal">水平内线</param>
        /// <param name="cVertical">垂直内线</param>
        /// <param name="oLineStyle">直线类型</param>
        /// <param name="oWeight">直线粗细度</param>
        /// <param name="color">颜色</param>
        public void BorderAround(bool cBottom = true, bool cLeft = true, bool cRight = true, bool cTop = true, bool cHorizontal = true, bool cVertical = true,
            NetOffice.JTXlLineStyle oLineStyle = NetOffice.JTXlLineStyle.xlContinuous, NetOffice.JTXlBorderWeight oWeight = NetOffice.JTXlBorderWeight.xlThin, Color? color = null)
        {            
            // The color is turned into a palette index of this workbook before the styler records
            // the bordered range.
            short colorIndex = WorkbookStyler.GetPaletteIndex(color, m_workBook);
            //修正直线类型
            BorderStyle bs = ConvertLineStyle(oLineStyle);
            m_ExcelStyle.AddBorderedRange(cBottom, cLeft, cRight, cTop, cHorizontal, cVertical,bs, colorIndex);
        }

        /// <summary>
        /// 设置数据格式
        /// </summary>
        /// <param name="strFormat"></param>
        public void SetDataFormat(string strFormat)
        {
            // Passes the format string straight to the styler, the same route SetPrecision uses
            // for its built format.
            m_ExcelStyle.SetNumberFormat(strFormat);
        }
    }
}
