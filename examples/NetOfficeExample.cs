using System;
using System.Drawing;
using System.IO;
using NetOffice;

namespace Examples
{
    /// <summary>
    /// Writes an .xls and a .docx through OfficeFactory, then reads them back.
    /// </summary>
    static class NetOfficeExample
    {
        public static int Run(string[] args)
        {
            string dir = Path.GetFullPath(args.Length > 0 ? args[0] : "netoffice-out");
            Directory.CreateDirectory(dir);
            string picture = Path.Combine(dir, "picture.png");
            using (var bmp = new Bitmap(40, 20))
            {
                using (var g = Graphics.FromImage(bmp)) g.Clear(Color.SteelBlue);
                bmp.Save(picture, System.Drawing.Imaging.ImageFormat.Png);
            }

            IExcelOperate excel = OfficeFactory.CreateExcel();
            excel.AddNewWorkbook("Report");
            excel.SetText(0, 0, "Item");
            excel.SetText(0, 1, "Count");
            excel.SetText(1, 0, "apples");
            excel.SetText(1, 1, 3);
            excel.SetText(2, 0, "pears");
            excel.SetText(2, 1, 4.5);
            excel.SetRange(0, 0, 0, 1);
            excel.SetFontStyle("Arial", 14, Color.Red);
            excel.SetFontBold(true);
            excel.SetRange(1, 1, 2, 1);
            excel.BorderAround();
            excel.SetPrecision(2);
            Console.WriteLine("sum of counts: " + excel.Sum());
            excel.SetRange(3, 0, 3, 1);
            excel.ManyToOne();
            excel.SetText(3, 0, "merged");
            excel.SetRange(5, 0, 8, 2);
            excel.InsertPicture(picture);
            string xls = Path.Combine(dir, "report.xls");
            excel.Save(xls);

            IExcelOperate back = OfficeFactory.CreateExcel();
            back.Load(xls);
            Console.WriteLine("xls sheet " + back.GetSheetName() + ": " + back.GetText(0, 0) + "=" + back.GetText(1, 0)
                + ", " + back.GetNum(1, 1) + ", merged " + back.IsMerge(3, 0));
            using (var fs = File.OpenRead(xls))
            {
                var wb = new NPOI.HSSF.UserModel.HSSFWorkbook(fs);
                var head = wb.GetSheetAt(0).GetRow(0).GetCell(0).CellStyle;
                var count = wb.GetSheetAt(0).GetRow(1).GetCell(1).CellStyle;
                Console.WriteLine("xls styles: header " + head.GetFont(wb).FontName + " " + head.GetFont(wb).FontHeightInPoints
                    + "pt bold " + head.GetFont(wb).IsBold + "; counts format " + count.GetDataFormatString() + " border "
                    + count.BorderTop + "; pictures " + wb.GetAllPictures().Count);
            }

            IWordOperate word = OfficeFactory.CreateWord();
            word.AddNewWorkbook();
            word.SetHeaderName("Report");
            word.SetFontStyle("Arial", 14, true);
            word.WriteText("Fruit report", WdParagraphAlignment.wdAlignParagraphCenter);
            word.Wrap();
            word.CreateTable(2, 2);
            word.WriteCellText(0, 0, "apples");
            word.WriteCellText(0, 1, "3", WdParagraphAlignment.wdAlignParagraphRight);
            word.Wrap();
            word.InsertPicture(picture);
            string docx = Path.Combine(dir, "report.docx");
            word.Save(docx);

            using (var fs = File.OpenRead(docx))
            {
                var doc = new NPOI.XWPF.UserModel.XWPFDocument(fs);
                Console.WriteLine("docx: header " + doc.HeaderList[0].Text.Trim() + ", " + doc.Paragraphs[0].Text + " "
                    + doc.Paragraphs[0].Alignment + ", table " + doc.Tables[0].GetRow(0).GetCell(0).GetText() + "|"
                    + doc.Tables[0].GetRow(0).GetCell(1).GetText() + ", pictures " + doc.AllPictures.Count);
            }
            return 0;
        }
    }
}
