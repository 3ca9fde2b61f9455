/*
 * Collects cell formatting edits for an NPOI workbook in memory and writes them out in one pass.
 * Cells are kept in style groups, each pairing a cloned CellFormat with a set of cell locations.
 * SetRange moves a range's cells into a new last group, the Set methods change the formats of the
 * selected groups, and AddBorderedRange splits the current group by border edges. Nothing reaches
 * the cells until ApplyStyles assigns the styles. SetRange must run first, because
 * GetSelectedGroups fails while no group exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.Util;

namespace WorkbookStyling
{
    class WorkbookStyler
    {
        /// <summary>
        /// Holds the range from the last SetRange call. AddBorderedRange walks these bounds and
        /// stores its cells with this Sheet.
        /// </summary>
        CellRanges.CellRange
            cellRange = new CellRanges.CellRange();
        /// <summary>
        /// Groups are referred to by position from selectedIndexes and from AddBorderedRange's
        /// border table, so their order must stay stable between those lookups.
        /// </summary>
        List<CellSelection.CellSelectionModel> 
            styleGroups = new List<CellSelection.CellSelectionModel>();
        /// <summary>
        /// Template for the first group SetRange creates; it is cloned into that group, never
        /// shared with it.
        /// </summary>
        CellFormats.CellFormat 
            defaultFormat = new CellFormats.CellFormat();
        /// <summary>
        /// Positions in styleGroups that the Set methods act on. An empty list means the last group
        /// alone.
        /// </summary>
        List<int> selectedIndexes = new List<int>();
        /// <summary>
        /// Created from the constructor's workbook, so the number format indexes produced by
        /// SetNumberFormat belong to that workbook.
        /// </summary>
        NPOI.SS.UserModel.IDataFormat dataFormat;
        NPOI.SS.UserModel.IWorkbook workbook;

        #region Public Method

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="workbook">要置入的Excel文档</param>
        public WorkbookStyler(NPOI.SS.UserModel.IWorkbook workbook)
        {
            this.workbook = workbook;
            // The default format gets a data format index registered from a resource string, plus
            // centred alignment on both axes.
            dataFormat = workbook.CreateDataFormat();
            defaultFormat.DataFormat = dataFormat.GetFormat(Q9G4CnsSl2tKJ0atx1.ResourceLookup.CfT2MmjOUo(310));
            defaultFormat.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
            defaultFormat.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
        }

        /// <summary>
        /// 获取颜色索引
        /// </summary>
        /// <param name="color">颜色</param>
        /// <param name="workbook">一个NPOI文档对象</param>
        /// <returns>颜色索引</returns>
        public static short GetPaletteIndex(System.Drawing.Color? color
            = null, NPOI.SS.UserModel.IWorkbook workbook = null)
        {
            // A null colour falls back to black, and black's index is also the result whenever no
            // other case applies.
            System.Drawing.Color s = color ?? System.Drawing.Color.Black;
            short t = NPOI.SS.UserModel.IndexedColors.Black.Index;
            // The lookup goes by the System.Drawing colour name. When it returns null and the
            // workbook is not an HSSF workbook, the black index is kept.
            var u = NPOI.SS.UserModel.IndexedColors.ValueOf(s.Name);

            if (u != null)
            {
                t = u.Index;
            }
            else
            {
                // 只有行/列背景需要使用到自定义的颜色
                if (workbook is NPOI.HSSF.UserModel.HSSFWorkbook)
                {
                    HSSFPalette HSSForm = 
                        ((HSSFWorkbook)workbook).GetCustomPalette();
                    if (HSSForm != null)
                    {
                        // Every colour not found by name is written into the one LemonChiffon
                        // palette slot, replacing that slot's RGB for the whole workbook each
                        // time.
                        t = NPOI.SS.UserModel.IndexedColors.LemonChiffon.Index;
                        HSSForm.SetColorAtIndex(t, s.R, s.G, s.B);
                    }
                }
            }

            return t;
        }
        
        ///  <summary>
        /// 设置样式
        /// </summary>
        public void ApplyStyles(NPOI.SS.UserModel.IWorkbook workbook)
        {
            if (workbook == null) return;

            // Styles and fonts are cached for this call, keyed by the group's CellFormat and its
            // FontSettings. Groups whose formats compare equal as keys share one ICellStyle and
            // one IFont rather than each creating new ones.
            Dictionary<CellFormats.CellFormat, NPOI.SS.UserModel.ICellStyle>
                styleTable = new Dictionary<CellFormats.CellFormat, NPOI.SS.UserModel.ICellStyle>();
            Dictionary<FontStyles.FontSettings, NPOI.SS.UserModel.IFont>
                fontTable = new Dictionary<FontStyles.FontSettings, NPOI.SS.UserModel.IFont>();
            foreach (CellSelection.CellSelectionModel i in styleGroups)
            {
                NPOI.SS.UserModel.ICellStyle style = null;
                if (styleTable.ContainsKey(i.Format))
                    style = styleTable[i.Format];
                else
                {
                    // On a cache miss the font is created or reused first and set on the style,
                    // and then the format's own settings are applied to the style.
                    style = workbook.CreateCellStyle();
                    NPOI.SS.UserModel.IFont font = null;
                    if (fontTable.ContainsKey(i.Format.Font))
                        font = fontTable[i.Format.Font];
                    else
                    {
                        font = workbook.CreateFont();
                        i.Format.Font.ApplyTo(font);
                        fontTable.Add(i.Format.Font, font);
                    }

                    style.SetFont(font);
                    i.Format.ApplyTo(style);

                    styleTable.Add(i.Format, style);
                }

                if (style != null)
                {
                    // Only existing rows and cells receive the style. Locations without a row or a
                    // cell are skipped, not created.
                    foreach (SheetCells.CellLocation
                        j in i.Cells)
                    {
                        if (j.Sheet != null)
                        {
                            NPOI.SS.UserModel.IRow r =
                                j.Sheet.GetRow(j.Row);
                            if (r != null)
                            {
                                NPOI.SS.UserModel.ICell c = r.GetCell(j.Column);
                                if (c != null)
                                {
                                    // 这里就是设置单元格样式的代码
                                    c.CellStyle = style;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置选中的区域
        /// </summary>
        /// <param name="range">区域</param>
        public void SetRange(CellRanges.CellRange range)
        {
            // Stores the range for AddBorderedRange and clears the selection, so later setters act
            // on the last group, which this method makes the group that holds the range.
            cellRange = range;
            selectedIndexes.Clear();
            CellSelection.CellSelectionModel currentStyleValue = null;
            bool firstStyleValue = false;
            // On the first call a group cloned from defaultFormat is created, and every cell of
            // the range goes straight into it.
            if (styleGroups.Count == 0)
            {
                firstStyleValue = true;
                currentStyleValue = new CellSelection.CellSelectionModel();
                currentStyleValue.Format = defaultFormat.Clone();
                styleGroups.Add(currentStyleValue);
            }

            // Rows and columns are walked inclusively, row by row. An empty range (LastRow below
            // FirstRow) adds no cells and, after the first call, creates no group.
            for (int i = cellRange.FirstRow;
                    i <= cellRange.LastRow; i++)
                for (int a = cellRange.FirstColumn;
                            a <= cellRange.LastColumn; a++)
                {
                    SheetCells.CellLocation
                        cellPos = new SheetCells.CellLocation(
                            i, a, range.Sheet);

                    if (currentStyleValue != null && firstStyleValue)
                    {
                        currentStyleValue.Cells.Add(cellPos);
                    }
                    else
                        foreach (CellSelection.CellSelectionModel
                            j in styleGroups)
                        {
                            // currentStyleValue is appended at the end, so the first group that
                            // differs from it is always styleGroups[0]. The cell is removed from
                            // that group and added to the new one.
                            if (currentStyleValue != j)
                            {
                                j.RemoveCell(cellPos);
                                if (currentStyleValue == null)
                                {
                                    currentStyleValue =
                                        new CellSelection.CellSelectionModel();

                                    // The new group starts as a copy of the first group's format,
                                    // not of defaultFormat.
                                    currentStyleValue.Format =
                                        styleGroups.First()
                                        .Format.Clone();

                                    styleGroups.Add(currentStyleValue);
                                }

                                currentStyleValue.Cells.Add(cellPos);

                                // The break leaves the foreach right after styleGroups.Add, before
                                // the List enumerator can detect the change and throw.
                                break;
                            }
                        }
                }
        }

        /// <summary>
        /// 获取选中的样式
        /// </summary>
        /// <returns>选中的样式分组</returns>
        public List<CellSelection.CellSelectionModel> GetSelectedGroups()
        {
            List<CellSelection.CellSelectionModel> styleGroup =
                        new List<CellSelection.CellSelectionModel>();

            // With no explicit selection the last group stands alone. styleGroups.Last() throws
            // InvalidOperationException if no group exists yet.
            if (selectedIndexes.Count == 0)
            {
                styleGroup.Add(styleGroups.Last());
            }
            else
            {
                foreach (int index in selectedIndexes)
                    styleGroup.Add(styleGroups[index]);
            }

            return styleGroup;
        }

        /// <summary>
        /// 设置粗体
        /// </summary>
        /// <param name="bold">粗体</param>
        public void SetBold(bool bold)
        {
            // These setters change the selected groups' Format objects in place, and the workbook
            // sees the change only when ApplyStyles runs.
            foreach (CellSelection.CellSelectionModel style in GetSelectedGroups())
            {
                style.Format.Font.IsBold = bold;
            }
        }

        /// <summary>
        /// 设置字体
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="height">高度</param>
        /// <param name="color">颜色</param>
        public void SetFontDetails(string name, double height, short color)
        {
            foreach (CellSelection.CellSelectionModel i in GetSelectedGroups())
            {
                FontStyles.FontSettings j = i.Format.Font;

                // All three values are overwritten together; none of them can be changed alone
                // here.
                j.FontName = name;
                j.FontHeight = height;
                j.Color = color;
            }
        }

        /// <summary>
        /// 设置对齐方式
        /// </summary>
        /// <param name="vertical">垂直</param>
        /// <param name="horizontal">水平</param>
        public void SetAlignment(
            NPOI.SS.UserModel.VerticalAlignment vertical,
            NPOI.SS.UserModel.HorizontalAlignment horizontal)
        {
            foreach (CellSelection.CellSelectionModel i in GetSelectedGroups())
            {
                CellFormats.CellFormat j = i.Format;
                j.VerticalAlignment = vertical;
                j.Alignment = horizontal;
            }
        }

        /// <summary>
        /// 设置换行
        /// </summary>
        /// <param name="wrap">是否换行</param>
        public void SetWrapText(bool wrap)
        {
            foreach (CellSelection.CellSelectionModel i in GetSelectedGroups())
            {
                i.Format.WrapText = wrap;
            }
        }

        /// <summary>
        /// 设置旋转角度
        /// </summary>
        /// <param name="rotation">角度</param>
        public void SetIndent(short rotation)
        {
            foreach (CellSelection.CellSelectionModel i in GetSelectedGroups())
            {
                i.Format.Rotation = rotation;
            }
        }

        /// <summary>
        /// 设置背景色
        /// </summary>
        /// <param name="color">颜色索引</param>
        public void SetBorderWidth(short color)
        {
            foreach (CellSelection.CellSelectionModel i in GetSelectedGroups())
            {
                // The short argument is stored as FillForegroundColor; GetPaletteIndex can supply
                // such an index from a System.Drawing colour.
                i.Format.FillForegroundColor = color;
            }
        }

        /// <summary>
        /// 设置格式
        /// </summary>
        /// <param name="format">格式</param>
        public void SetNumberFormat(string format)
        {
            foreach (CellSelection.CellSelectionModel i in GetSelectedGroups())
            {
                // GetFormat looks up the format string in the constructor's workbook, registers it
                // if it is new, and returns the index that is stored on the format.
                i.Format.DataFormat = dataFormat.GetFormat(format);
            }
        }

        /// <summary>
        /// 设置边框
        /// </summary>
        static void ApplyBorders(
            CellFormats.CellFormat format,
            BorderModels.BorderSet border,
            NPOI.SS.UserModel.BorderStyle style,
            short color)
        {
            // Borders
            if (format == null || border == null) return;

            // All four colours are set even for sides whose flag is false, and those sides keep
            // their previous border style.
            format.LeftBorderColor = color;
            format.RightBorderColor = color;
            format.TopBorderColor = color;
            format.BottomBorderColor = color;

            // border.Top sets the right border and border.Right sets the top. AddBorderedRange
            // fills Top with isRight and Right with isTop to match, so both places must change
            // together.
            format.BorderLeft = border.Left ? style : format.BorderLeft;
            format.BorderRight = border.Top ? style : format.BorderRight;
            format.BorderTop = border.Right ? style : format.BorderTop;
            format.BorderBottom = border.Bottom ? style : format.BorderBottom;
        }

        /// <summary>
        /// 为选中区域添加边框
        /// </summary>
        /// <param name="top">上边框</param>
        /// <param name="bottom">下边框</param>
        /// <param name="left">左边框</param>
        /// <param name="right">右边框</param>
        /// <param name="innerHorizontal">区域内部的水平边框</param>
        /// <param name="innerVertical">区域内部的垂直边框</param>
        /// <param name="borderStyle">边框样式</param>
        /// <param name="borderColor">边框颜色</param>
        public void AddBorderedRange(
            bool top = true, bool bottom = true,
            bool left = true, bool right = true, bool innerHorizontal = true, bool innerVertical = true,
            NPOI.SS.UserModel.BorderStyle borderStyle =
            NPOI.SS.UserModel.BorderStyle.Thin, short borderColor = 0
            )
        {
            // The selection is cleared first so the group taken next is the last one, normally the
            // group SetRange just built for this range.
            selectedIndexes.Clear();

            // ---------- 生成一个新的样式信息
            CellSelection.CellSelectionModel currentStyleValue
                = GetSelectedGroups().Last();
            CellFormats.CellFormat newStyle
                = currentStyleValue.Format;

            // That group is removed and rebuilt as border groups. Its cells come back only where
            // they fall inside cellRange, and every border group clones its format.
            styleGroups.Remove(currentStyleValue);

            // ---------- 记录处理过的单元格边框信息
            Dictionary<
                BorderModels.BorderSet, int> 
                borderTable = new Dictionary
                <BorderModels.BorderSet, int>();
            // Cells are grouped by edge combination. Each new BorderSet gets a group whose index
            // is recorded in borderTable, and later cells whose set is equal by ToString join that
            // group.
            for (int i = cellRange.FirstRow;
                   i <= cellRange.LastRow; i++)
            {
                bool firstRow = (i == cellRange.FirstRow);
                bool lastRow = (i == cellRange.LastRow);

                for (
                    int j = cellRange.FirstColumn;
                    j <= cellRange.LastColumn; j++)
                {
                    bool firstColumn =
                        (j == cellRange.FirstColumn);
                    bool lastColumn =
                        (j == cellRange.LastColumn);

                    // With all flags true every cell shares one BorderSet, so the whole range
                    // becomes one group. With both inner flags false, a 3x3 range yields nine
                    // groups, one for each distinct combination.
                    bool isTop = top;
                    bool isBottom = bottom;

                    bool isLeft = left;
                    bool isRight = right;

                    // With inner lines off, only the range edges whose flag is set get borders. For a
                    // 3x3 range, the middle cell then gets none of the edge flags on that axis.
                    if (innerHorizontal == false)
                    {
                        isTop = top && firstRow;
                        isBottom = bottom && lastRow;
                    }

                    if (innerVertical == false)
                    {
                        isLeft = left && firstColumn;
                        isRight = right && lastColumn;
                    }

                    BorderModels.BorderSet
                        operationBorder =
                            new BorderModels.BorderSet();

                    operationBorder.Left = isLeft;
                    operationBorder.Top = isRight;
                    operationBorder.Right = isTop;
                    operationBorder.Bottom = isBottom;

                    HashSet<SheetCells.CellLocation
                        > handleList = null;

                    if (!borderTable.ContainsKey(operationBorder))
                    {
                        // styleGroups.Count before the Add is the index the new group will take.
                        borderTable.Add(operationBorder, styleGroups.Count);

                        CellSelection.CellSelectionModel styleValue
                            = new CellSelection.CellSelectionModel();

                        handleList = styleValue.Cells;

                        // Each border group gets its own clone of the removed group's format, so
                        // border edits stay separate between groups.
                        styleValue.Format = newStyle.Clone();

                        ApplyBorders(styleValue.Format,
                            operationBorder, borderStyle, borderColor);

                        styleGroups.Add(styleValue);
                    }
                    else
                    {
                        int index = borderTable[operationBorder];

                        handleList = styleGroups[index].Cells;
                    }

                    handleList.Add(
                        new SheetCells.CellLocation(i, j,
                        cellRange.Sheet));
                }
            }
            // Afterwards every border group created is selected, so later edits reach the whole
            // range.
            selectedIndexes.AddRange(borderTable.Values);
        }
        #endregion
    }
}
