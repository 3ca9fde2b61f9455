/*
 * Tests the IExcelOperate workbook wrapper returned by OfficeFactory.CreateExcel: sheets, cell
 * values, styles, borders, merges, copy and paste, row and column sizes, pictures and saving. Most
 * calls act on the current range set by SetRange, whose arguments are the first row, first column,
 * last row and last column. Many tests save into a TempDir and read the file back with NPOI's
 * HSSFWorkbook, so the checks see what was written and not the wrapper's own view. Calls that may
 * show a message box run through ModalCloser, and the number of windows it closed is part of what
 * is checked. The last test reads a tab-separated table from the clipboard.
 */
using System.Drawing;
using System.IO;
using DialogResult = System.Windows.Forms.DialogResult;
using NetOffice;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace Tests
{
    public class NetOfficeExcelTests
    {
        static IExcelOperate NewExcel(string sheet = "Data")
        {
            IExcelOperate excel = OfficeFactory.CreateExcel();
            excel.AddNewWorkbook(sheet);
            return excel;
        }

        static HSSFWorkbook Read(string path)
        {
            // The workbook is built inside the using block, so the file stream is closed as soon
            // as the constructor returns.
            using (var fs = File.OpenRead(path)) return new HSSFWorkbook(fs);
        }

        static string SavePicture(string path, int width, int height)
        {
            using (var bmp = new Bitmap(width, height))
                bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            // The path is returned so that a call can save the picture and pass its path in one
            // expression.
            return path;
        }

        [Fact]
        public void NewWorkbookNamesItsFirstSheetOrCallsItSheet0()
        {
            IExcelOperate named = NewExcel("Report");
            Assert.Equal("Report", named.GetSheetName());
            Assert.Equal(1, named.GetSheetCount());
            // An empty sheet name falls back to "Sheet0".
            Assert.Equal("Sheet0", NewExcel("").GetSheetName());
        }

        [Fact]
        public void TextAndNumbersReadBack()
        {
            IExcelOperate excel = NewExcel();
            excel.SetText(0, 0, "apples");
            excel.SetText(0, 1, 2.5);
            // Rows 1 and 2 are never created, which the missing-row and row-count checks below
            // depend on.
            excel.SetText(3, 0, "late");
            Assert.Equal("apples", excel.GetText(0, 0));
            Assert.Equal(2.5, excel.GetNum(0, 1));
            // A numeric cell read as text gives its number written out.
            Assert.Equal("2.5", excel.GetText(0, 1));
            Assert.Equal(0, excel.GetNum(0, 0));          // text reads as 0
            Assert.Equal("", excel.GetText(1, 0));        // missing row
            Assert.Equal(0, excel.GetNum(0, 7));          // missing cell
            Assert.Equal(2, excel.GetRowCount());         // rows 0 and 3 exist
            // Row 0 holds cells in columns 0 and 1. Row 1 was never created, so it counts 0.
            Assert.Equal(2, excel.GetColCount(0));
            Assert.Equal(0, excel.GetColCount(1));
        }

        [Fact]
        public void SavedXlsAndXlsxLoadBack()
        {
            using (var dir = new TempDir())
            {
                IExcelOperate excel = NewExcel("Saved");
                excel.SetText(1, 1, "kept");
                excel.SetText(1, 2, 7);
                excel.Save(dir.File("a.xls"));

                IExcelOperate back = OfficeFactory.CreateExcel();
                // A new wrapper with no workbook of its own can load a saved file and read its
                // sheet name and cells.
                Assert.True(back.Load(dir.File("a.xls")));
                Assert.Equal("Saved", back.GetSheetName());
                Assert.Equal("kept", back.GetText(1, 1));
                Assert.Equal(7, back.GetNum(1, 2));

                var xssf = new XSSFWorkbook();
                // The file is written with NPOI's XSSF classes to check that Load also reads the
                // .xlsx format.
                xssf.CreateSheet("X").CreateRow(0).CreateCell(0).SetCellValue("from xlsx");
                using (var fs = File.Create(dir.File("b.xlsx"))) xssf.Write(fs);
                Assert.True(back.Load(dir.File("b.xlsx")));
                Assert.Equal("from xlsx", back.GetText(0, 0));
            }
        }

        [Fact]
        public void LoadOfNoWorkbookShowsTheErrorAndFails()
        {
            using (var dir = new TempDir())
            {
                File.WriteAllText(dir.File("bad.xls"), "not a workbook");
                IExcelOperate excel = OfficeFactory.CreateExcel();
                bool loaded = true;
                // The failed load shows exactly one message box, answered OK, and returns false.
                var shown = ModalCloser.Run(() => loaded = excel.Load(dir.File("bad.xls")));
                Assert.False(loaded);
                Assert.Single(shown);
            }
        }

        [Fact]
        public void OpenWorkbookSavesTheCurrentFileThenLoadsAnother()
        {
            using (var dir = new TempDir())
            {
                IExcelOperate excel = NewExcel();
                excel.SetText(0, 0, "first");
                excel.Save(dir.File("first.xls"));
                // After this, both files hold "first".
                excel.Save(dir.File("second.xls"));
                excel.Load(dir.File("first.xls"));
                excel.SetText(0, 0, "changed");
                // OpenWorkbook first writes the changed workbook over first.xls and then loads
                // second.xls, which still holds "first".
                excel.OpenWorkbook(dir.File("second.xls"));
                Assert.Equal("first", excel.GetText(0, 0));
                Assert.Equal("changed", Read(dir.File("first.xls")).GetSheetAt(0).GetRow(0).GetCell(0).StringCellValue);
            }
        }

        [Fact]
        public void SaveThatCannotWriteGoesToTheDuplicatePath()
        {
            using (var dir = new TempDir())
            {
                string path = dir.File("busy.xls");
                // An existing file makes GetNewPathForDupes return a different name.
                File.WriteAllText(path, "in use");
                string copy = OfficeFactory.GetNewPathForDupes(path);
                Assert.NotEqual(path, copy);
                IExcelOperate excel = NewExcel();
                excel.SetText(0, 0, "copy");
                // While this stream holds the file with FileShare.None, the save cannot open it.
                // It shows one message and writes to the duplicate path instead.
                using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None))
                    Assert.Single(ModalCloser.Run(() => excel.Save(path)));
                Assert.Equal("copy", Read(copy).GetSheetAt(0).GetRow(0).GetCell(0).StringCellValue);
                // asking to open the saved copy, answered No, opens nothing
                Assert.Single(ModalCloser.Run(() => excel.Save(copy, false, true), DialogResult.No));
            }
        }

        [Fact]
        public void DuplicatePathCountsUpUntilTheNameIsFree()
        {
            using (var dir = new TempDir())
            {
                string path = dir.File("r.xls");
                // A name that is free is returned unchanged.
                Assert.Equal(path, OfficeFactory.GetNewPathForDupes(path));
                File.WriteAllText(path, "");
                string first = OfficeFactory.GetNewPathForDupes(path);
                File.WriteAllText(first, "");
                string second = OfficeFactory.GetNewPathForDupes(path);
                Assert.NotEqual(first, second);
                Assert.Equal(".xls", Path.GetExtension(second));
                // The new name keeps the base name at the start and the extension at the end, and
                // differs only between them.
                Assert.StartsWith(dir.File("r"), second);
            }
        }

        [Fact]
        public void SheetsAreAddedCountedNamedActivatedAndRenamed()
        {
            IExcelOperate excel = NewExcel("A");
            // The parentheses in this name matter later, when OpenSheet finds the sheet by the
            // text "code".
            excel.AddSheet("B(code)");
            Assert.Equal(2, excel.GetSheetCount());
            string name = null;
            Assert.True(excel.GetSheetName(1, ref name));
            Assert.Equal("B(code)", name);

            // Index 1 exists, index 9 does not, and no sheet is named "none".
            Assert.True(excel.SetAcitveSheet(1));
            Assert.Equal("B(code)", excel.GetSheetName());
            Assert.False(excel.SetAcitveSheet(9));
            Assert.False(excel.SetAcitveSheet("none"));
            Assert.True(excel.SetAcitveSheet("A"));
            Assert.Equal("A", excel.GetSheetName());        // the named sheet is the current one
            excel.SetSheetName("A2");                       // renames the active sheet
            Assert.True(excel.GetSheetName(0, ref name));
            Assert.Equal("A2", name);

            // OpenSheet finds sheet 1 by "code" within its name and renames it "Opened". "other"
            // matches no sheet, so that call returns false.
            Assert.True(excel.OpenSheet("code", "Opened"));
            Assert.False(excel.OpenSheet("other", "X"));
            Assert.True(excel.GetSheetName(1, ref name));
            Assert.Equal("Opened", name);
        }

        [Fact]
        public void RangeStylesAreWrittenBySave()
        {
            using (var dir = new TempDir())
            {
                IExcelOperate excel = NewExcel();
                // Each style call below applies to the range set most recently.
                excel.SetRange(0, 0, 0, 0);
                excel.SetFontStyle("Arial", 14, Color.Red);
                excel.SetFontBold(true);
                // SetStyleDQ(1) is expected to give left horizontal and centred vertical
                // alignment, and SetStyleDQ(2) right alignment.
                excel.SetStyleDQ(1);
                excel.AutoChangeLine(true);
                excel.SetBkColor(Color.Yellow);
                excel.SetRange(1, 0, 1, 0);
                // SetTextStyle(true) is expected to give a rotation of 90, and SetTextStyle(false,
                // 45) a rotation of 45.
                excel.SetTextStyle(true);
                excel.SetStyleDQ(2);
                excel.SetRange(2, 0, 2, 0);
                excel.SetTextStyle(false, 45);
                // A precision of 2 is written as the number format "0.00".
                excel.SetPrecision(2);
                excel.SetRange(3, 0, 3, 0);
                excel.SetDataFormat("yyyy-mm-dd");
                excel.SetBkColor(Color.FromArgb(1, 2, 3));  // no named colour: a custom palette slot
                excel.Save(dir.File("s.xls"));

                HSSFWorkbook wb = Read(dir.File("s.xls"));
                ISheet sheet = wb.GetSheetAt(0);
                ICellStyle a = sheet.GetRow(0).GetCell(0).CellStyle;
                IFont font = a.GetFont(wb);
                Assert.Equal("Arial", font.FontName);
                Assert.Equal(14, font.FontHeightInPoints);
                // A colour with a name maps to its IndexedColors index.
                Assert.Equal(IndexedColors.Red.Index, font.Color);
                Assert.True(font.IsBold);
                Assert.Equal(HorizontalAlignment.Left, a.Alignment);
                Assert.Equal(VerticalAlignment.Center, a.VerticalAlignment);
                Assert.True(a.WrapText);
                Assert.Equal(IndexedColors.Yellow.Index, a.FillForegroundColor);
                Assert.Equal(FillPattern.SolidForeground, a.FillPattern);

                ICellStyle b = sheet.GetRow(1).GetCell(0).CellStyle;
                Assert.Equal(90, b.Rotation);
                Assert.Equal(HorizontalAlignment.Right, b.Alignment);
                Assert.Equal(45, sheet.GetRow(2).GetCell(0).CellStyle.Rotation);
                Assert.Equal("0.00", sheet.GetRow(2).GetCell(0).CellStyle.GetDataFormatString());
                ICellStyle d = sheet.GetRow(3).GetCell(0).CellStyle;
                Assert.Equal("yyyy-mm-dd", d.GetDataFormatString());
                // The custom palette slot holds the exact RGB values that were asked for.
                Assert.Equal(new byte[] { 1, 2, 3 }, wb.GetCustomPalette().GetColor(d.FillForegroundColor).RGB);
            }
        }

        [Fact]
        public void BorderFlagsAndLineStylesAreWritten()
        {
            using (var dir = new TempDir())
            {
                IExcelOperate excel = NewExcel();
                excel.SetRange(0, 0, 0, 0);
                // The first four flags select the top, bottom, left and right edges. The next two
                // turn on the inner lines, and then come the line style, weight and colour.
                excel.BorderAround(true, false, false, false, true, true, JTXlLineStyle.xlDash);
                excel.SetRange(0, 2, 0, 2);
                excel.BorderAround(false, true, false, false, true, true, JTXlLineStyle.xlDouble);
                excel.SetRange(0, 4, 0, 4);
                excel.BorderAround(false, false, true, false, true, true, JTXlLineStyle.xlDot, JTXlBorderWeight.xlThin, Color.Blue);
                excel.SetRange(0, 6, 0, 6);
                // Without a style, a flagged edge is drawn Thin.
                excel.BorderAround(false, false, false, true);
                excel.SetRange(2, 0, 3, 1);
                // Only the style is given, so all flags keep their defaults. Cell (3,1), the
                // bottom-right corner of the 2×2 range, gets its top and left lines from the inner
                // lines between cells.
                excel.BorderAround(lLineStyle: JTXlLineStyle.xlDashDot);
                excel.SetRange(0, 8, 0, 8);                  // inner lines off: still only the flagged edge
                excel.BorderAround(false, true, false, false, false, false);
                excel.Save(dir.File("b.xls"));

                ISheet sheet = Read(dir.File("b.xls")).GetSheetAt(0);
                ICellStyle top = sheet.GetRow(0).GetCell(0).CellStyle;
                Assert.Equal(BorderStyle.Dashed, top.BorderTop);
                Assert.Equal(BorderStyle.None, top.BorderBottom);
                Assert.Equal(BorderStyle.None, top.BorderLeft);
                Assert.Equal(BorderStyle.None, top.BorderRight);
                ICellStyle bottom = sheet.GetRow(0).GetCell(2).CellStyle;
                Assert.Equal(BorderStyle.Double, bottom.BorderBottom);
                Assert.Equal(BorderStyle.None, bottom.BorderTop);
                ICellStyle left = sheet.GetRow(0).GetCell(4).CellStyle;
                Assert.Equal(BorderStyle.Dotted, left.BorderLeft);
                Assert.Equal(BorderStyle.None, left.BorderRight);
                // Blue is a named colour, so the border colour is its index.
                Assert.Equal(IndexedColors.Blue.Index, left.LeftBorderColor);
                ICellStyle right = sheet.GetRow(0).GetCell(6).CellStyle;
                Assert.Equal(BorderStyle.Thin, right.BorderRight);
                Assert.Equal(BorderStyle.None, right.BorderLeft);
                ICellStyle all = sheet.GetRow(3).GetCell(1).CellStyle;
                Assert.Equal(BorderStyle.DashDot, all.BorderTop);
                Assert.Equal(BorderStyle.DashDot, all.BorderBottom);
                Assert.Equal(BorderStyle.DashDot, all.BorderLeft);
                Assert.Equal(BorderStyle.DashDot, all.BorderRight);
                ICellStyle edge = sheet.GetRow(0).GetCell(8).CellStyle;
                Assert.Equal(BorderStyle.Thin, edge.BorderBottom);
                Assert.Equal(new[] { BorderStyle.None, BorderStyle.None, BorderStyle.None }, new[] { edge.BorderTop, edge.BorderLeft, edge.BorderRight });
            }
        }

        [Fact]
        public void MergeAndUnmerge()
        {
            IExcelOperate excel = NewExcel();
            // This covers rows 1–2 and columns 1–3, so the merge area is reported as maxRow 2,
            // minRow 1, maxCol 3, minCol 1.
            excel.SetRange(1, 1, 2, 3);
            excel.ManyToOne();
            Assert.True(excel.IsMerge(2, 2));
            int maxRow = 0, minRow = 0, maxCol = 0, minCol = 0;
            Assert.True(excel.GetMergeArea(2, 2, ref maxRow, ref minRow, ref maxCol, ref minCol));
            Assert.Equal(new[] { 2, 1, 3, 1 }, new[] { maxRow, minRow, maxCol, minCol });
            Assert.False(excel.IsMerge(5, 5));
            // When there is no merged region, the outputs are set to int.MinValue and the call
            // returns false.
            Assert.False(excel.GetMergeArea(5, 5, ref maxRow, ref minRow, ref maxCol, ref minCol));
            Assert.Equal(int.MinValue, maxRow);

            excel.SetRange(6, 6, 6, 6);                      // one cell: nothing to merge
            excel.ManyToOne();
            Assert.False(excel.IsMerge(6, 6));

            // This merges rows 4–6 in column 5.
            excel.SetRange(4, 5, 6, 5);
            excel.ManyToOne();
            Assert.False(excel.IsMerge(2, 5));               // row of one region, column of another
            // This merges columns 5–6 in row 1.
            excel.SetRange(1, 5, 1, 6);                      // a second region in the same first row
            excel.ManyToOne();

            excel.SetRange(1, 1, 1, 1);
            // OneToMany splits the merged region that contains the selected cell (1,1), which is
            // the one spanning rows 1–2 and columns 1–3.
            excel.OneToMany();
            Assert.False(excel.IsMerge(2, 2));
            Assert.True(excel.IsMerge(1, 6));                // outside the selection: kept
        }

        [Fact]
        public void CopyPasteSumFormulaAndRows()
        {
            using (var dir = new TempDir())
            {
                IExcelOperate excel = NewExcel();
                excel.SetRange(0, 0, 4, 2);
                excel.SetText(0, 0, "a");
                excel.SetText(0, 1, "b");
                excel.SetRange(0, 0, 0, 1);
                // Copy with no arguments copies the current range, row 0 columns 0–1. Paste writes
                // into a range of the same size.
                excel.Copy();
                excel.SetRange(2, 0, 2, 1);
                excel.Paste();
                Assert.Equal("a", excel.GetText(2, 0));
                Assert.Equal("b", excel.GetText(2, 1));

                excel.Copy(0, 1);                            // one cell
                excel.SetRange(3, 2, 3, 2);
                excel.Paste();
                Assert.Equal("b", excel.GetText(3, 2));
                excel.SetRange(4, 0, 4, 1);                  // a different size pastes nothing
                excel.Paste();
                Assert.Equal("", excel.GetText(4, 0));

                // An int value is stored as a number.
                excel.SetText(1, 0, 2);
                excel.SetText(1, 1, 3.5);
                excel.SetRange(1, 0, 1, 2);
                // The range holds 2, 3.5 and one empty cell, so the sum is 5.5.
                Assert.Equal(5.5, excel.Sum());
                excel.Copy(1, 1);                            // a numeric cell pastes as its text
                excel.SetRange(4, 2, 4, 2);
                excel.Paste();
                Assert.Equal("3.5", excel.GetText(4, 2));
                excel.SetRange(1, 2, 1, 2);
                // The formula uses 1-based A1 references: A2 and B2 are the cells at row index 1
                // in columns 0 and 1.
                excel.SetFormula("A2+B2");
                excel.SetRange(1, 0, 1, 0);
                // After the change, the cell holds "2" as text, so GetNum reads 0, just as text
                // does elsewhere.
                excel.SetCellsFormatToText();
                Assert.Equal("2", excel.GetText(1, 0));
                Assert.Equal(0, excel.GetNum(1, 0));

                // Inserting at row 0 moves every row down by one, so the "a" from row 0 is now in
                // row 1.
                excel.InsertOneRow(0);
                Assert.Equal("a", excel.GetText(1, 0));
                excel.Delete(3);
                Assert.Equal("", excel.GetText(3, 0));
                excel.Delete(40);                            // no such row: nothing to delete
                excel.Save(dir.File("c.xls"));

                ISheet sheet = Read(dir.File("c.xls")).GetSheetAt(0);
                // After the insert, the formula from (1,2) is at (2,2), and the "2" that was
                // turned into text is at (2,0).
                Assert.Equal(CellType.Formula, sheet.GetRow(2).GetCell(2).CellType);
                Assert.Equal(CellType.String, sheet.GetRow(2).GetCell(0).CellType);
            }
        }

        [Fact]
        public void ColumnWidthAndRowHeight()
        {
            IExcelOperate excel = NewExcel();
            excel.SetColumnWidth(1, 20);
            // The width reads back in the same units it was set in.
            Assert.Equal(20, excel.GetColumnWidth(1));
            excel.SetRowHeight(2, 30);
            Assert.Equal(30, excel.GetRowHeight(2));
            // A row that does not exist reads as height 0.
            Assert.Equal(0, excel.GetRowHeight(40));
        }

        [Fact]
        public void ActiveSelectionFollowsSelectRange()
        {
            IExcelOperate excel = NewExcel();
            excel.SelectRange(2, 1, 4, 3);
            int row = -1, col = -1;
            // The active cell is expected to be the top-left cell of the selected range.
            excel.GetAcitveSelect(ref row, ref col);
            Assert.Equal(2, row);
            Assert.Equal(1, col);
        }

        [Fact]
        public void PictureGoesIntoTheSelectedRange()
        {
            using (var dir = new TempDir())
            {
                IExcelOperate excel = NewExcel();
                excel.SetRange(1, 1, 4, 4);
                excel.InsertPicture(SavePicture(dir.File("p.png"), 30, 20));
                excel.Save(dir.File("p.xls"));
                HSSFWorkbook wb = Read(dir.File("p.xls"));
                var pictures = wb.GetAllPictures();
                Assert.Single(pictures);
                Assert.Equal("png", ((HSSFPictureData)pictures[0]).SuggestFileExtension());
                var anchor = (HSSFClientAnchor)((HSSFPatriarch)wb.GetSheetAt(0).DrawingPatriarch).Children[0].Anchor;
                // The anchor runs from cell (1,1) to cell (4,4) with zero offsets, so the picture
                // is stretched over the selected range.
                Assert.Equal(new[] { 1, 1, 4, 4, 0, 0 }, new[] { anchor.Col1, anchor.Row1, anchor.Col2, anchor.Row2, anchor.Dx2, anchor.Dy2 });
            }
        }

        [Fact]
        public void ClipboardTableKeepsEmptyCellsInTheirColumns()
        {
            // Rows are separated by CRLF and cells by tabs. A leading tab gives an empty first
            // cell, two tabs give an empty middle cell, and the short row "g" is padded to three
            // columns. The final CRLF adds no fourth row.
            System.Windows.Forms.Clipboard.SetText("\tb\tc\r\nd\t\tf\r\ng\r\n");
            string[,] table = ClipboardTable.ClipboardReader.ReadClipboard();
            Assert.Equal(new[,] { { "", "b", "c" }, { "d", "", "f" }, { "g", "", "" } }, table);
        }
    }
}
