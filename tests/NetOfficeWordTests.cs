/*
 * Builds .docx files through the IWordOperate wrapper from OfficeFactory.CreateWord, then reopens
 * each saved file with NPOI and checks the stored XML rather than the wrapper's own state. Each
 * test works inside a TempDir. Calls that may raise a window run inside ModalCloser.Run, and the
 * list it returns lets a test assert how many prompts appeared.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using NetOffice;
using NPOI.OpenXmlFormats.Wordprocessing;
using NPOI.XWPF.UserModel;
using Xunit;
using DialogResult = System.Windows.Forms.DialogResult;

namespace Tests
{
    public class NetOfficeWordTests
    {
        /// <summary>
        /// The stream closes once the constructor returns, so the file is not held open and a later
        /// save to the same path is not blocked.
        /// </summary>
        static XWPFDocument Read(string path)
        {
            using (var fs = File.OpenRead(path)) return new XWPFDocument(fs);
        }

        [Fact]
        public void TextWithHeaderFontAndAlignment()
        {
            using (var dir = new TempDir())
            {
                IWordOperate word = OfficeFactory.CreateWord();
                word.AddNewWorkbook();
                word.SetHeaderName("Old");
                word.SetHeaderName("Report");                // replaces, not appends
                word.SetFontStyle("Arial", 14, true, Color.Red);
                word.WriteText("Title", WdParagraphAlignment.wdAlignParagraphCenter);
                word.Wrap();
                // With no arguments the style is reset. The check on paragraph 1 reads rPr.b.val
                // directly, so the reset must write an explicit bold-off element; without one that
                // line would throw.
                word.SetFontStyle();
                word.WriteText("right", WdParagraphAlignment.wdAlignParagraphRight);
                word.Wrap();
                // Justify is stored as the OOXML value both, hence ParagraphAlignment.BOTH below.
                word.WriteText("justified", WdParagraphAlignment.wdAlignParagraphJustify);
                word.Save(dir.File("t.docx"));

                XWPFDocument doc = Read(dir.File("t.docx"));
                Assert.Equal("Report", doc.HeaderList.Single().Text.Trim());
                XWPFParagraph title = doc.Paragraphs[0];
                Assert.Equal("Title", title.Text);
                Assert.Equal(ParagraphAlignment.CENTER, title.Alignment);
                Assert.True(title.Runs[0].IsBold);
                Assert.Equal("Arial", title.Runs[0].FontFamily);
                Assert.Equal(14, title.Runs[0].FontSize);
                Assert.Equal("FF0000", title.Runs[0].GetColor());
                Assert.Equal(ParagraphAlignment.RIGHT, doc.Paragraphs[1].Alignment);
                Assert.False(doc.Paragraphs[1].Runs[0].GetCTR().rPr.b.val);
                Assert.Equal(ParagraphAlignment.BOTH, doc.Paragraphs[2].Alignment);

                IWordOperate again = OfficeFactory.CreateWord();
                again.AddNewWorkbook("", dir.File("t.docx"));  // an existing file is opened
                // The text lands right after "Title" inside the first paragraph rather than in a
                // new one, as the last check shows.
                again.WriteText(" more");
                Assert.Empty(ModalCloser.Run(() => again.Save(dir.File("t.docx"))));  // over the file it opened
                Assert.Equal("Title more", Read(dir.File("t.docx")).Paragraphs[0].Text);
            }
        }

        [Fact]
        public void TablesWithCellsRowHeightMergeAndNextLine()
        {
            using (var dir = new TempDir())
            {
                IWordOperate word = OfficeFactory.CreateWord();
                // With no table the input comes back unchanged; once a table exists, the same 20
                // returns 300, which is the height NPOI then reads for row 1.
                Assert.Equal(20, word.SetTableRowHeight(0, 20));  // no table yet
                word.CreateTable(3, 3);
                word.WriteCellText(0, 0, "a", WdParagraphAlignment.wdAlignParagraphCenter);
                word.WriteCellText(2, 2, "c");
                // Row index 3 is past the three created rows, so a fourth row is added to hold the
                // text.
                word.WriteCellText(3, 0, "new row");
                Assert.Equal(300, word.SetTableRowHeight(1, 20));
                // The 2 by 2 merge from (0,0) is stored two ways: a vertical merge, restart on row
                // 0 and continue on row 1, plus a gridSpan of 2 on the first cell.
                word.TableManyToOne(0, 0, 1, 1);
                word.ConverToTableNextLine(5);
                word.ConverToTableNextLine();
                word.Save(dir.File("t.docx"));

                XWPFTable table = Read(dir.File("t.docx")).Tables.Single();
                Assert.Equal(6, table.Rows.Count);
                Assert.Equal("a", table.GetRow(0).GetCell(0).GetText());
                Assert.Equal(ParagraphAlignment.CENTER, table.GetRow(0).GetCell(0).Paragraphs[0].Alignment);
                Assert.Equal("c", table.GetRow(2).GetCell(2).GetText());
                Assert.Equal("new row", table.GetRow(3).GetCell(0).GetText());
                Assert.Equal(300, table.GetRow(1).Height);
                Assert.Equal(ST_Merge.restart, table.GetRow(0).GetCell(0).GetCTTc().tcPr.vMerge.val);
                Assert.Equal(ST_Merge.@continue, table.GetRow(1).GetCell(0).GetCTTc().tcPr.vMerge.val);
                Assert.Equal("2", table.GetRow(0).GetCell(0).GetCTTc().tcPr.gridSpan.val);
                Assert.Equal(3, table.GetRow(5).GetCell(0).Paragraphs.Count);
            }
        }

        [Fact]
        public void PicturesPageBreaksAndSave()
        {
            using (var dir = new TempDir())
            {
                string png = dir.File("p.png");
                using (var bmp = new Bitmap(40, 20)) bmp.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                IWordOperate word = OfficeFactory.CreateWord();
                word.WriteText("before");
                word.InsertPicture(png);
                Assert.Equal(20, word.LastPictureHeight());
                word.NextPage();
                word.Wrap();
                word.InsertPicture(png, 20);                 // scaled down to the width
                // Width 40 capped at 20 halves the scale, so height 20 becomes 10.
                Assert.Equal(10, word.LastPictureHeight());
                word.Wrap();
                word.InsertPicture(dir.File("missing.png"), 30);  // a blank placeholder
                word.LastRunNextPage();
                // Saving with true raises exactly one prompt, answered No, and the file is still
                // written, since it is read back next.
                var shown = ModalCloser.Run(() => word.Save(dir.File("p.docx"), true), DialogResult.No);
                Assert.Single(shown);

                XWPFDocument doc = Read(dir.File("p.docx"));
                var pictures = doc.Paragraphs.SelectMany(p => p.Runs).SelectMany(r => r.GetEmbeddedPictures()).ToList();
                Assert.Equal(3, pictures.Count);
                Assert.Equal("png", pictures[0].GetPictureData().SuggestFileExtension());
                // The placeholder for the missing file is stored as a bitmap, while the first
                // picture keeps png.
                Assert.Equal("bmp", pictures[2].GetPictureData().SuggestFileExtension());
                // Extents are in EMUs, 9525 per pixel at 96 dpi, so 20 by 10 pixels gives 190500
                // by 95250.
                Assert.Equal(20 * 9525, pictures[1].GetCTPicture().spPr.xfrm.ext.cx);
                Assert.Equal(10 * 9525, pictures[1].GetCTPicture().spPr.xfrm.ext.cy);
                Assert.Equal(2, doc.Paragraphs.SelectMany(p => p.Runs).Sum(r => r.GetCTR().SizeOfBrArray()));
            }
        }
    }
}
