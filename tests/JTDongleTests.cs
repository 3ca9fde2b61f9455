/*
 * Runs the PelviZo entry points on Entry and Module1 the way a native host calls them: starting
 * the dongle check for each lock type, the license and about dialogs, the assembly resolver
 * folder, and the workbook and document exports reached through raw pointers. Each test begins
 * with CClrDogFactory.g_single cleared and PelviZoFixture.StartFresh called. Modal windows are
 * answered through ModalCloser so that no call blocks the test. Native strings and handles
 * returned by Module1 are given back with Freetchar, FreeNetExcel and FreeNetWord. Files written
 * through the exports are read back with NPOI, so the checks see what reached disk.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using JTDongleCLRInterFace;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XWPF.UserModel;
using PelviZo;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel with each other, which matters here
    /// because every test resets static state shared with other PelviZo tests.
    /// </summary>
    [Collection("PelviZo")]
    public unsafe class JTDongleTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this constructor runs before every test.
        /// </summary>
        public JTDongleTests()
        {
            // The factory singleton is cleared first, so neither StartFresh nor the test sees a
            // factory left over from an earlier test.
            CClrDogFactory.g_single = null;
            PelviZoFixture.StartFresh();
        }

        [Fact]
        public void StartDogGoesThroughTheSdkToItsRefusal()
        {
            JtNetDogSettingData.GetInstance().Jt360Token = "any";               // a token alone starts nothing
            // All four lock types go through the same checks, so each one must fail in the same
            // way.
            foreach (var type in new[] { JTDongleCLRInterFace.ELockType.eActiveLock, JTDongleCLRInterFace.ELockType.eUltraPro, JTDongleCLRInterFace.ELockType.eSenSe, JTDongleCLRInterFace.ELockType.eJt360 })
            {
                // ModalCloser.Run returns the captions of the windows it closed, so Assert.Empty
                // means StartDog returned false without showing any window.
                Assert.Empty(ModalCloser.Run(() => Assert.False(Entry.StartDog(25, type, 60))));
                // A CClrDogFactory exists after the call, so the failure comes from that factory's
                // check and not from having no factory.
                Assert.IsType<CClrDogFactory>(JtDogNetCreateFactorybase.GetNetDogCreateFactoryPtr());
                // The expected tip is the fixed prefix followed by the integer value of
                // STATUS_FAILED, so the string follows the enum's value.
                Assert.Equal("StartCheck错误，当前状态" + (int)EJTDog_Ret_Status.STATUS_FAILED, Entry.GetTimeTip());
                // A failed start leaves both the lock serial and the error message null.
                Assert.Null(Entry.GetLockSn());
                Assert.Null(Entry.GetErrorMsg());
            }
            Assert.Equal(25, Module1.al);

            // Once the singleton is disposed, StartDog is expected to behave as when no factory
            // exists: it shows exactly one window and returns false.
            CClrDogFactory.g_single.Dispose();
            // started begins as true, so Assert.False proves that the call really assigned false.
            bool started = true;
            Assert.Single(ModalCloser.Run(() => started = Entry.StartDog(25, JTDongleCLRInterFace.ELockType.eSenSe, 60)));
            Assert.False(started);                                              // as with no factory
        }

        [Fact]
        public void EntryOpensPelviZosDialogsAndTheLoginForTheLastId()
        {
            // The server's TakeRequests later gives the requests it received during this block.
            using (var server = new Stubs.LicenseServer())
            {
                // Pointing Jt360Server at the local server keeps the login traffic inside the
                // test, where it can be checked.
                JtNetDogSettingData.GetInstance().Jt360Server = server.Address;
                // The 27 passed here is the value the login request must later carry as
                // productCode.
                Entry.StartDog(27, JTDongleCLRInterFace.ELockType.eJt360, 60);
                int result = -1;
                // With this overload, message boxes are answered OK and the login form goes to the
                // lambda, which fills in the form by control name, clicks, and then closes it.
                var shown = ModalCloser.Run(() => result = Entry.ReStartJt360(), f =>
                {
                    // Find searches child controls recursively and throws unless exactly one
                    // control has that name.
                    ModalCloser.Find<TextBox>(f, "#822").Text = "13800000000";
                    ModalCloser.Find<TextBox>(f, "#900").Text = "pw";
                    ModalCloser.Find<Button>(f, "#952").PerformClick();
                    // Closing the form ends the login dialog's modal loop. The click has already
                    // raised the refusal message, which the OK answer closes.
                    f.Close();
                }, DialogResult.OK);
                Assert.Equal(2, shown.Count);                                   // the login and its refusal
                Assert.Equal(0, result);
                // The request must go to the login path and end with productCode=27, which is the
                // first argument given to StartDog above.
                Assert.Contains(server.TakeRequests(), r => r.Contains("/PprdDog/Login?") && r.EndsWith("productCode=27"));
            }
            // ShowSetLicense shows one dialog, whose caption is compared. Pressing its
            // buttonCancel closes it, and the call is still expected to return true.
            Assert.Equal(new[] { "KEY加密保护" }, ModalCloser.Run(() => Assert.True(Entry.ShowSetLicense(true)), f =>
                ModalCloser.Find<Button>(f, "buttonCancel").PerformClick()));
            Assert.Single(ModalCloser.Run(Entry.JtSoftWareAbout));
            // The same single-window check is made with the dialog answered Cancel instead of OK.
            Assert.Single(ModalCloser.Run(Entry.ActiveAboutLicense, DialogResult.Cancel));
        }

        [Fact]
        public void ResolverLoadsBySimpleNameFromTheSetFolder()
        {
            using (var dir = new TempDir())
            {
                // The Guid makes a name that no other assembly in the process has, so
                // Assembly.Load below can only succeed by reading the file from the folder.
                var name = new AssemblyName("ResolverProbe" + Guid.NewGuid().ToString("N"));
                // AssemblyBuilderAccess.Save with a directory builds an assembly meant to be
                // written into that directory.
                AssemblyBuilder builder = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Save, dir.Path);
                builder.DefineDynamicModule(name.Name, name.Name + ".dll").DefineType("Probe").CreateType();
                builder.Save(name.Name + ".dll");

                // fixed pins the path string for the duration of the call. SetJtNetDll is expected
                // to keep the path in HandlerClass.s_path.
                fixed (char* path = dir.Path) Assert.True(Module1.SetJtNetDll(path));
                Assert.Equal(dir.Path, HandlerClass.s_path);
                // Entry.Run is expected to hook up the resolver, which is what lets the Load call
                // below find the probe.
                Entry.Run();
                // The requested version and culture match what the builder produced by default,
                // and the name is one the process has never loaded.
                Assembly loaded = Assembly.Load(name.Name + ", Version=0.0.0.0, Culture=neutral");
                Assert.Equal(name.Name, loaded.GetName().Name);
                // The location is the saved file in the set folder, so the resolver loaded it from
                // disk and did not reuse the in-memory builder.
                Assert.Equal(Path.Combine(dir.Path, name.Name + ".dll"), loaded.Location);
                // An assembly that is absent from the folder resolves to null, which leaves the
                // failure for the runtime to report.
                Assert.Null(HandlerClass.CurrentDomain_AssemblyResolve(null, new ResolveEventArgs("NoSuchAssembly, Version=1.0.0.0")));
            }
        }

        [Fact]
        public void NativeHostWritesAWorkbookThroughTheExports()
        {
            using (var dir = new TempDir())
            {
                // CreateNetExcel returns a native handle. Every later call takes it as its first
                // argument, and FreeNetExcel releases it.
                CNetExcelOperate* excel = Module1.CreateNetExcel();
                fixed (char* sheet = "第一页") Module1.AddNewWorkbook(excel, sheet, null);
                // SetRange takes the first row, first column, last row and last column. Here it
                // covers rows 0–1 and columns 0–1, and the font calls and Sum below act on that
                // range.
                Module1.SetRange(excel, 0, 0, 1, 1);
                fixed (char* text = "名称") Module1.SetText(excel, 0, 0, text, true);
                Module1.SetText_Double(excel, 1, 1, 2.5);
                // Colours cross the native boundary as ARGB integers.
                fixed (char* font = "Arial") Module1.SetFontStyle(excel, font, 16, Color.Red.ToArgb());
                Module1.SetFontBold(excel, true);
                // Of the four cells in the range, only (1,1) holds a number, so the sum is 2.5.
                // The text cell at (0,0) adds nothing.
                Assert.Equal(2.5, Module1.Sum(excel));
                // Row 2, columns 0–1 gets the border and the fill, which are checked later through
                // cell (2,1).
                Module1.SetRange(excel, 2, 0, 2, 1);
                Module1.BorderAround(excel, true, true, true, true, true, true, (int)NetOffice.JTXlLineStyle.xlDash, (int)NetOffice.JTXlBorderWeight.xlThin, Color.Blue.ToArgb());
                Module1.SetBkColor_Excel(excel, Color.Yellow.ToArgb());
                // Selecting cells (0,0) to (1,1) and merging them gives a merge area of maxRow 1,
                // minRow 0, maxCol 1, minCol 0.
                Module1.SelectRange(excel, 0, 0, 1, 1);
                Module1.ManyToOne(excel);
                Assert.True(Module1.IsMerge(excel, 1, 1));
                int maxRow = 0, minRow = 0, maxCol = 0, minCol = 0;
                // The locals sit on the stack, so their addresses can be taken directly inside the
                // unsafe method without fixed.
                Assert.True(Module1.GetMergeArea(excel, 1, 1, &maxRow, &minRow, &maxCol, &minCol));
                Assert.Equal(new[] { 1, 0, 1, 0 }, new[] { maxRow, minRow, maxCol, minCol });

                // GetSheetName returns a native string that the caller owns and must give back
                // with Freetchar.
                char* name = Module1.GetSheetName(excel);
                Assert.Equal("第一页", new string(name));
                Module1.Freetchar(name);
                // The caller supplies this buffer, and GetSheetName_ByNumber copies the name into
                // it.
                var buffer = new WidePathBuffer();
                Assert.True(Module1.GetSheetName_ByNumber(excel, 0, buffer.chars));
                Assert.Equal("第一页", new string(buffer.chars));          // longer than 2 characters
                Assert.False(Module1.GetSheetName_ByNumber(excel, 5, buffer.chars));  // no such sheet
                // The VmRSS line of /proc/self/status holds the resident memory in kB. Splitting
                // on spaces and tabs and taking the last token that starts with a digit gives that
                // number without the "kB" unit.
                Func<long> rssKb = () => long.Parse(File.ReadAllLines("/proc/self/status").First(l => l.StartsWith("VmRSS:")).Split(' ', '\t').Last(p => p.Length > 0 && char.IsDigit(p[0])));
                long rss = rssKb();
                // With 300000 calls, a growth limit of 4096 kB (4194304 bytes) allows under 14
                // bytes per call, so even a small leak on every call would fail the check.
                for (int i = 0; i < 300000; i++) Module1.GetSheetName_ByNumber(excel, 0, buffer.chars);
                Assert.InRange(rssKb() - rss, long.MinValue, 4096);             // its native buffers are freed
                char* cell = Module1.GetText(excel, 0, 0);
                Assert.Equal("名称", new string(cell));
                Module1.Freetchar(cell);
                // Freetchar is expected to accept a null pointer without failing.
                Module1.Freetchar(null);
                Assert.Equal(2.5, Module1.GetNum(excel, 1, 1));
                fixed (char* path = dir.File("n.xls")) Module1.Save(excel, path, false, false);
                Assert.True(Module1.FreeNetExcel(excel));
                // FreeNetExcel reports false for a null handle, while FreeNetWord below reports
                // true for one.
                Assert.False(Module1.FreeNetExcel(null));
                // A pointer cannot be boxed for Assert.Null, so the returned pointer is compared
                // with null directly.
                Assert.True(Module1.GetText(null, 0, 0) == null);

                HSSFWorkbook wb;
                // The saved file is read with NPOI's HSSFWorkbook, independently of the exports
                // that wrote it.
                using (var fs = File.OpenRead(dir.File("n.xls"))) wb = new HSSFWorkbook(fs);
                // Cell (0,0) was in the range when SetFontStyle and SetFontBold ran.
                ICellStyle style = wb.GetSheetAt(0).GetRow(0).GetCell(0).CellStyle;
                Assert.Equal("Arial", style.GetFont(wb).FontName);
                Assert.True(style.GetFont(wb).IsBold);
                ICellStyle bordered = wb.GetSheetAt(0).GetRow(2).GetCell(1).CellStyle;
                Assert.Equal(NPOI.SS.UserModel.BorderStyle.Dashed, bordered.BorderTop);
                // a colour from the host (AARRGGBB) has no name: it goes into the custom palette slot
                Assert.Equal(new byte[] { 255, 255, 0 }, wb.GetCustomPalette().GetColor(bordered.FillForegroundColor).RGB);
                // The fill pattern must be solid for the foreground colour to show.
                Assert.Equal(FillPattern.SolidForeground, bordered.FillPattern);
            }
        }

        [Fact]
        public void NativeHostWritesADocumentThroughTheExports()
        {
            using (var dir = new TempDir())
            {
                string png = dir.File("p.png");
                // The test image is 60 by 30 pixels.
                using (var bmp = new Bitmap(60, 30)) bmp.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                CNetWordOperate* word = Module1.CreateNetWord();
                Module1.AddNewWordbook(word, null, null);
                fixed (char* header = "页眉") Module1.SetHeaderName(word, header);
                fixed (char* font = "Arial") Module1.SetFontStyle_Word(word, font, 14, true, Color.Black.ToArgb());
                // The alignment enum value is passed as an int across the native boundary.
                fixed (char* text = "标题") Module1.WriteText(word, text, (int)NetOffice.WdParagraphAlignment.wdAlignParagraphCenter);
                Module1.Wrap(word);
                Module1.CreateTable(word, 2, 3);
                fixed (char* text = "单元格") Module1.WriteCellText(word, 0, 0, text, (int)NetOffice.WdParagraphAlignment.wdAlignParagraphRight);
                Module1.TableManyToOne(word, 0, 1, 1, 2);
                Module1.Wrap(word);
                fixed (char* path = png) Module1.InsertPicture(word, path, 30);
                // A 60×30 image inserted with 30 reports a height of 15, which matches scaling it
                // to a width of 30 while keeping its 2:1 ratio.
                Assert.Equal(15, Module1.LastPictureHeight(word));
                // A null handle still returns a value instead of failing, and the test fixes that
                // value at 350.
                Assert.Equal(350, Module1.LastPictureHeight(null));
                fixed (char* path = dir.File("n.docx")) Module1.Save_Word(word, path, false);
                Assert.True(Module1.FreeNetWord(word));
                // Unlike FreeNetExcel, FreeNetWord returns true for a null handle.
                Assert.True(Module1.FreeNetWord(null));

                XWPFDocument doc;
                // The .docx file is read back with NPOI's XWPFDocument.
                using (var fs = File.OpenRead(dir.File("n.docx"))) doc = new XWPFDocument(fs);
                // Trim drops any whitespace around the header text, so only its words are
                // compared.
                Assert.Equal("页眉", doc.HeaderList.Single().Text.Trim());
                Assert.Equal("标题", doc.Paragraphs[0].Text);
                Assert.Equal(ParagraphAlignment.CENTER, doc.Paragraphs[0].Alignment);
                Assert.Equal("Arial", doc.Paragraphs[0].Runs[0].FontFamily);
                // The first cell of the table carries the text and the right alignment that
                // WriteCellText gave cell (0,0).
                XWPFTableCell cell = doc.Tables.Single().GetRow(0).GetCell(0);
                Assert.Equal("单元格", cell.GetText());
                Assert.Equal(ParagraphAlignment.RIGHT, cell.Paragraphs[0].Alignment);
                Assert.Single(doc.AllPictures);
            }
        }
    }
}
