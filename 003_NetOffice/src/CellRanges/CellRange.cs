/*
 * Describes a rectangular block of cells on one NPOI sheet, with inclusive first and last row and
 * column bounds. It offers size arithmetic and two comparisons: one by dimensions only and one by
 * exact position.
 */
using NPOI.SS.Util;
using System.Runtime.CompilerServices;

namespace CellRanges
{
    /// <summary>
    /// 封装了工作簿中的某个工作表中的某个单元格区域的信息，
    /// 包括工作表、首行、结尾行、首列、结尾列
    /// </summary>
    internal struct CellRange
    {
        /// <summary>
        /// 首行
        /// </summary>
        public int FirstRow;

        /// <summary>
        /// 结尾行
        /// </summary>
        public int LastRow;

        /// <summary>
        /// 首列
        /// </summary>
        public int FirstColumn;

        /// <summary>
        /// 结尾列
        /// </summary>
        public int LastColumn;

        /// <summary>
        /// 工作表
        /// </summary>
        public NPOI.SS.UserModel.ISheet Sheet;

        /// <summary>
        /// 行长度
        /// </summary>
        public int RowCount()
        {
            // Bounds are inclusive, so FirstRow 2 and LastRow 5 give 4 rows.
            return LastRow - FirstRow + 1;
        }

        /// <summary>
        /// 列长度
        /// </summary>
        public int ColumnCount()
        {
            return LastColumn - FirstColumn + 1;
        }

        /// <summary>
        /// 转换到输出字符串
        /// </summary>
        /// <returns>区域的文字表示</returns>
        public override string ToString()
        {
            // The format string comes from a resource lookup and receives the bounds in the order
            // FirstRow, LastRow, FirstColumn, LastColumn.
            return string.Format
                (Q9G4CnsSl2tKJ0atx1.ResourceLookup.CfT2MmjOUo(316),
                FirstRow, LastRow, FirstColumn, LastColumn);
        }

        /// <summary>
        /// 检查两个区域的行数和列数是否相同
        /// </summary>
        public bool IsSameSize(CellRange o)
        {
            // Only the dimensions are compared, so a 2x3 block at the top left and a 2x3 block
            // further down count as the same size.
            if (RowCount() == o.RowCount() && ColumnCount() == o.ColumnCount())
                return true;
            return false;
        }

        /// <summary>
        /// 检查两个区域是否完全重合
        /// </summary>
        /// <param name="o">另一个区域</param>
        /// <returns>完全重合的结果</returns>
        public bool IsSameRange(object o)
        {
            // Only the four bounds are compared and Sheet is not checked, so equal coordinates on
            // different sheets match. Null or anything that isn't a CellRange gives false.
            if (o == null) return false;

            if (o is CellRange)
            {
                CellRange
                    Struct = (CellRange)o;
                if (Struct.FirstColumn == FirstColumn
                && Struct.LastColumn == LastColumn
                && Struct.FirstRow == FirstRow
                && Struct.LastRow == LastRow)
                    return true;
            }

            return false;
        }
    }
}
