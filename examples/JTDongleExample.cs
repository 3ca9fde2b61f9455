using System;
using System.Drawing;
using System.IO;
using JTDongleCLRInterFace;

namespace Examples
{
    /// <summary>
    /// The dongle entry API, and the native host's part of the Office exports: the calls a C++
    /// host makes through Module1, with UTF-16 strings and the object pointers it gets back.
    /// </summary>
    static unsafe class JTDongleExample
    {
        public static int Run(string[] args)
        {
            string dir = Path.GetFullPath(args.Length > 0 ? args[0] : "jtdongle-out");
            Directory.CreateDirectory(dir);

            Entry.Run();
            foreach (ELockType type in new[] { ELockType.eActiveLock, ELockType.eUltraPro, ELockType.eSenSe })
                Console.WriteLine("StartDog " + type + ": " + Entry.StartDog(25, type, 60) + ", tip '" + Entry.GetTimeTip()
                    + "', sn '" + Entry.GetLockSn() + "', error '" + Entry.GetErrorMsg() + "'");

            fixed (char* bin = Path.GetDirectoryName(typeof(Entry).Assembly.Location))
                Console.WriteLine("SetJtNetDll: " + Module1.SetJtNetDll(bin));

            string xls = Path.Combine(dir, "native.xls");
            CNetExcelOperate* excel = Module1.CreateNetExcel();
            fixed (char* sheet = "报表") Module1.AddNewWorkbook(excel, sheet, null);
            Module1.SetRange(excel, 0, 0, 0, 1);
            fixed (char* text = "名称") Module1.SetText(excel, 0, 0, text, true);
            Module1.SetText_Double(excel, 0, 1, 12.5);
            fixed (char* font = "Arial") Module1.SetFontStyle(excel, font, 16, Color.Red.ToArgb());
            Module1.SetFontBold(excel, true);
            Module1.SetRange(excel, 1, 0, 2, 1);
            Module1.SetText_Double(excel, 1, 1, 7.5);
            Module1.BorderAround(excel, true, true, true, true, true, true, (int)NetOffice.JTXlLineStyle.xlDouble, (int)NetOffice.JTXlBorderWeight.xlThin, Color.Blue.ToArgb());
            Module1.SetBkColor_Excel(excel, Color.Yellow.ToArgb());
            Console.WriteLine("sum of rows 1-2: " + Module1.Sum(excel));
            Module1.SetRange(excel, 3, 0, 3, 1);
            Module1.ManyToOne(excel);
            char* name = Module1.GetSheetName(excel);
            Console.WriteLine("sheet: " + new string(name));
            Module1.Freetchar(name);
            var buffer = new WidePathBuffer();
            Console.WriteLine("sheet 0: " + Module1.GetSheetName_ByNumber(excel, 0, buffer.chars) + " " + new string(buffer.chars));
            char* cell = Module1.GetText(excel, 0, 0);
            Console.WriteLine("A1: " + new string(cell) + ", B1: " + Module1.GetNum(excel, 0, 1) + ", merged: " + Module1.IsMerge(excel, 3, 1));
            Module1.Freetchar(cell);
            fixed (char* path = xls) Module1.Save(excel, path, false, false);
            Console.WriteLine("FreeNetExcel: " + Module1.FreeNetExcel(excel) + ", of null: " + Module1.FreeNetExcel(null));

            string picture = Path.Combine(dir, "picture.png");
            using (var bmp = new Bitmap(60, 30)) bmp.Save(picture, System.Drawing.Imaging.ImageFormat.Png);
            string docx = Path.Combine(dir, "native.docx");
            CNetWordOperate* word = Module1.CreateNetWord();
            Module1.AddNewWordbook(word, null, null);
            fixed (char* header = "页眉") Module1.SetHeaderName(word, header);
            fixed (char* font = "Arial") Module1.SetFontStyle_Word(word, font, 14, true, Color.Black.ToArgb());
            fixed (char* text = "标题") Module1.WriteText(word, text, (int)NetOffice.WdParagraphAlignment.wdAlignParagraphCenter);
            Module1.Wrap(word);
            Module1.CreateTable(word, 2, 3);
            fixed (char* text = "单元格") Module1.WriteCellText(word, 0, 0, text, 0);
            Module1.TableManyToOne(word, 0, 1, 1, 2);
            Module1.Wrap(word);
            fixed (char* path = picture) Module1.InsertPicture(word, path, 30);
            Console.WriteLine("picture height: " + Module1.LastPictureHeight(word));
            fixed (char* path = docx) Module1.Save_Word(word, path, false);
            Console.WriteLine("FreeNetWord: " + Module1.FreeNetWord(word));

            using (var fs = File.OpenRead(xls))
            {
                var wb = new NPOI.HSSF.UserModel.HSSFWorkbook(fs);
                var s = wb.GetSheetAt(0);
                Console.WriteLine("xls: " + s.SheetName + " " + s.GetRow(0).GetCell(0).StringCellValue + " " + s.GetRow(0).GetCell(1).NumericCellValue
                    + ", font " + s.GetRow(0).GetCell(0).CellStyle.GetFont(wb).FontName + ", border " + s.GetRow(1).GetCell(0).CellStyle.BorderTop
                    + ", merges " + s.NumMergedRegions);
            }
            using (var fs = File.OpenRead(docx))
            {
                var doc = new NPOI.XWPF.UserModel.XWPFDocument(fs);
                Console.WriteLine("docx: " + doc.HeaderList[0].Text.Trim() + ", " + doc.Paragraphs[0].Text + ", cell "
                    + doc.Tables[0].GetRow(0).GetCell(0).GetText() + ", pictures " + doc.AllPictures.Count);
            }
            return 0;
        }
    }
}
