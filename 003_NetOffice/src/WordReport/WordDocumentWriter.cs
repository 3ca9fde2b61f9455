/*
 * Builds a Word .docx in memory with NPOI's XWPF model behind the NetOffice.IWordOperate
 * interface. Writes go through a cursor made of the current paragraph, run and table. These are
 * created lazily on first use and moved by Wrap, CreateTable and WriteCellText, so each text,
 * picture or page-break call lands wherever the cursor last pointed. Font settings live in fields
 * and are stamped onto the run on every write. Pictures are first stored as package data and then
 * drawn into the current run as inline DrawingML. Save writes the file, retries at another path
 * when the first write fails, and remembers the path so ProcessStart can open it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NPOI.XSSF.UserModel;
using NPOI.POIFS.FileSystem;
using System.IO;
using System.Windows.Forms;
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;
using NPOI.XWPF.UserModel;
using NPOI.OpenXmlFormats.Dml.WordProcessing;
using NPOI.OpenXmlFormats.Dml;
using NPOI.XWPF.Extractor;
using yrKxynmbi9gAnvw3gP;
using System.Drawing;
using xmlobj = System.Xml;
using NPOI.OpenXmlFormats.Wordprocessing;

namespace WordReport
{
	internal class WordDocumentWriter : NetOffice.IWordOperate
	{
		/// <summary>
		/// The target of all writes; AddNewWorkbook can replace it with a document read from disk.
		/// </summary>
		private XWPFDocument document;

		/// <summary>
		/// Empty until Save runs, then the path of the last write attempt; ProcessStart opens this
		/// path.
		/// </summary>
		private string savedFileName;

		/// <summary>
		/// Cursor fields stay null until their Get method creates them; Wrap and WriteCellText
		/// reassign them directly.
		/// </summary>
		private XWPFParagraph currentParagraph;

		private XWPFRun currentRun;

		private XWPFTable currentTable;

		/// <summary>
		/// Holds runs made by GetCurrentRun and Wrap, in creation order. Runs made inside table
		/// cells by WriteCellText are not added here.
		/// </summary>
		private List<XWPFRun> runs;

		/// <summary>
		/// Pixel height of the last inserted picture after scaling. It is also used as the height
		/// of a blank placeholder picture.
		/// </summary>
		private int PictureHeight { get; set; }

		private string FontName { get; set; }

		/// <summary>
		/// Kept as a double but truncated when applied to a run.
		/// </summary>
		private double FontSize { get; set; }

		private Color FontColor { get; set; }

		private bool FontBold { get; set; }

		public WordDocumentWriter()
		{
			document = new XWPFDocument();
			savedFileName = "";
			runs = new List<XWPFRun>();
			FontName = "CDjwPlicJN0";
			FontSize = 12;
			FontColor = Color.Black;
			PictureHeight = 350;
		}

		private XWPFParagraph GetCurrentParagraph()
		{
			// Creates a new body paragraph at the end of the document the first time it is needed.
			if (null == currentParagraph) currentParagraph = document.CreateParagraph();
			return currentParagraph;
		}

		private XWPFRun GetCurrentRun()
		{
			if (null == currentRun)
			{
				// A new run is recorded in runs so LastRunNextPage can find it later.
				currentRun = GetCurrentParagraph().CreateRun();
				runs.Add(currentRun);
			}
			return currentRun;
		}

		private XWPFTable GetCurrentTable()
		{
			if (null == currentTable) currentTable = document.CreateTable();
			return currentTable;
		}

		/// <summary>
		/// 打开已保存的文件
		/// </summary>
		/// <returns></returns>
		public bool ProcessStart()
		{
			return NetOffice.OfficeFactory.ProcessStart(savedFileName);
		}

		/// <summary>
		/// 设置段落样式 如果 fileName 是存在的文件 则读取该文件
		/// </summary>
		/// <param name="style"></param>
		/// <param name="fileName"></param>
		public void AddNewWorkbook(string style = "", string fileName = "")
		{
			// A missing path, including the empty default, keeps the current document.
			if (System.IO.File.Exists(fileName))
			{
				// The file is read into memory and closed, so a later Save may write over it.
				using (FileStream fs = System.IO.File.OpenRead(fileName)) document = new XWPFDocument(fs);
				// Points the cursor at the loaded file's first paragraph, so the style below
				// applies there.
				currentParagraph = document.GetParagraphArray(0);
			}
			if (null == GetCurrentParagraph())
			{
				currentParagraph = document.CreateParagraph();
			}
			// The style is applied to whichever paragraph the cursor holds.
			GetCurrentParagraph().Style = style;
		}

		/// <summary>
		/// 转表格到下一行 第一个单元转为可写
		/// </summary>
		/// <param name="rowindex"></param>
		public void ConverToTableNextLine(int rowindex)
		{
			XWPFTableRow row = GetCurrentTable().GetRow(rowindex);
			if (null == row)
			{
				// Appends rows until index rowindex exists; with 3 rows and rowindex 5, rows 3, 4
				// and 5 are created.
				for (int i = GetCurrentTable().Rows.Count; i <= rowindex; i++)
				{
					GetCurrentTable().CreateRow();
				}
			}
			// Acts on the last row, which is not rowindex when rowindex was already inside the
			// table.
			ConverToTableNextLine();
		}

		/// <summary>
		/// 转表格到下一行 第一个单元转为可写
		/// </summary>
		public void ConverToTableNextLine()
		{
			XWPFTableRow row = GetCurrentTable().GetRow(GetCurrentTable().Rows.Count - 1);
			if (null == row) return;
			// Adds a paragraph with an empty run to the first cell of the last row. The writer's
			// cursor does not move there.
			XWPFParagraph para = row.GetCell(0).AddParagraph();
			para.CreateRun();
		}

		/// <summary>
		/// 设置表格行高度 返回实际的表格行高度
		/// </summary>
		/// <param name="rowindex">行索引</param>
		/// <param name="height">高度</param>
		public int SetTableRowHeight(int rowindex, int height)
		{
			// With no table or no such row, the input height is returned unchanged.
			if (null == currentTable) return height;
			XWPFTableRow row = currentTable.GetRow(rowindex);
			if (null == row) return height;
			// Scales by 15 into row height units (twentieths of a point), so 20 becomes 300; the
			// stored value is what is returned.
			row.Height = 15 * height;
			return row.Height;
		}

		/// <summary>
		/// 创建表格对象
		/// </summary>
		/// <param name="rowcount">行数</param>
		/// <param name="colcount">列数</param>
		public void CreateTable(int rowcount, int colcount)
		{
			// Replaces the table cursor; any earlier table stays in the document.
			currentTable = document.CreateTable(rowcount, colcount);
			GetCurrentTable().Width = 5000;
		}

		/// <summary>
		/// 获得图片类型
		/// </summary>
		/// <param name="format"></param>
		/// <returns></returns>
		private ImageKind GetImageKind(System.Drawing.Imaging.ImageFormat format)
		{
			// JPEG is the fallback for any format not listed; Exif is JPEG data.
			ImageKind kind = ImageKind.JPEG;
			if (System.Drawing.Imaging.ImageFormat.Bmp.Equals(format))
				kind = ImageKind.BMP;
			else if (System.Drawing.Imaging.ImageFormat.Emf.Equals(format))
				kind = ImageKind.EMF;
			else if (System.Drawing.Imaging.ImageFormat.Exif.Equals(format))
				kind = ImageKind.JPEG;
			else if (System.Drawing.Imaging.ImageFormat.Gif.Equals(format))
				kind = ImageKind.GIF;
			else if (System.Drawing.Imaging.ImageFormat.Icon.Equals(format))
				kind = ImageKind.ICON;
			else if (System.Drawing.Imaging.ImageFormat.Png.Equals(format))
				kind = ImageKind.PNG;
			else if (System.Drawing.Imaging.ImageFormat.Tiff.Equals(format))
				kind = ImageKind.TIFF;
			else if (System.Drawing.Imaging.ImageFormat.Wmf.Equals(format))
				kind = ImageKind.WMF;
			return kind;
		}

		/// <summary>
		/// 将图片转换为字节
		/// </summary>
		/// <param name="image"></param>
		/// <returns></returns>
		public static byte[] ToBmpBytes(Image image)
		{
			// A null image gives null.
			byte[] bytes = null;
			if (image != null)
			{
				using (var ms = new MemoryStream())
				{
					// Copies the image into a Bitmap and re-encodes it as BMP, whatever its source
					// format.
					var bitmap = new System.Drawing.Bitmap(image);

					bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
					bitmap.Dispose();

					bytes = new byte[ms.Length];

					ms.Position = 0;
					// Copies the whole encoded stream, from position 0, into an array of exactly
					// its length.
					ms.Read(bytes, 0, Convert.ToInt32(bytes.Length));
				}
			}
			return bytes;
		}

		/// <summary>
		/// fileName-图片路径 width-图片指定宽度0按照实际缩放 如果要使wps中图片显示原始尺寸可以先根据纸张值设置比例
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="width"></param>
		public void InsertPicture(string fileName, int width = 0)
		{
			ImageKind imageKind = ImageKind.JPEG;
			Image img = null;
			byte[] newimagebyte = null;
			try
			{
				// An unreadable image leaves img null instead of throwing.
				img = Image.FromFile(fileName);
			}
			catch (Exception) { }
			// 50×50 is the size used when the image could not be read and no width was given.
			int imgWidth = 50, imgHeight = 50;
			if (img != null)
			{
				//实际尺寸
				imgHeight = img.Height; PictureHeight = imgHeight;
				imgWidth = img.Width;
				//格式
				imageKind = GetImageKind(img.RawFormat); img.Dispose();
			}
			else if (width > 0)
			{
				// When the file could not be read but a width was given, a white BMP of that width
				// and the last picture height is generated instead.
				imgWidth = width;
				imgHeight = PictureHeight;
				Bitmap cimg = new Bitmap(imgWidth, imgHeight);
				System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(cimg);
				g.FillRectangle(System.Drawing.Brushes.White, 0, 0, imgWidth, imgHeight);
				newimagebyte = ToBmpBytes(cimg);
				g.Dispose(); cimg.Dispose();
				imageKind = ImageKind.BMP;
			}
			// Only shrinks, keeping the aspect ratio: 800×600 with width 400 gives per 1.333 and
			// height 300.
			if (imgWidth > width && width > 0)
			{
				double per = imgWidth * 1.0 / imgHeight;
				imgWidth = width; imgHeight = (int)(imgWidth / per);
			}
			// Records the displayed height for LastPictureHeight and for later placeholders.
			PictureHeight = imgHeight;
			string id = "";
			// AddPictureData returns the relationship id that the drawing's blip embeds.
			if (newimagebyte != null) { id = document.AddPictureData(newimagebyte, (int)imageKind); }
			else
			{
				using (FileStream fs = System.IO.File.OpenRead(fileName)) id = document.AddPictureData(new NPOI.Util.FileInputStream(fs), (int)imageKind);
			}

			// The picture name number becomes the drawing's docPr id.
			int pictureIdx = document.GetNextPicNameNumber((int)imageKind);
			// Draws into the current run, so the picture sits inline with that run's text.
			PictureDrawingWriter.AddPictureDrawing(GetCurrentRun(), id, imgWidth, imgHeight, pictureIdx);
		}

		/// <summary>
		/// 上图片的高度
		/// </summary>
		/// <returns></returns>
		public int LastPictureHeight()
		{
			// Returns 350 before any picture has been inserted.
			return PictureHeight;
		}

		/// <summary>
		/// 下一页
		/// </summary>
		public void NextPage()
		{
			// The break goes into the current run, which is created if needed.
			XWPFRun run = GetCurrentRun();
			run.AddBreak(BreakType.PAGE);
		}

		/// <summary>
		/// 下一页行 
		/// </summary>
		public void LastRunNextPage()
		{
			// Uses the last run recorded in runs, which is not the current run after
			// WriteCellText.
			int count = runs.Count - 1;
			if (count < 0) return;
			XWPFRun run = runs[count];
			if (null != run) run.AddBreak(BreakType.PAGE);
		}

		/// <summary>
		/// Writes the whole document to fileName, creating or truncating it. On an exception it
		/// puts the message in message and returns false.
		/// </summary>
		private static bool TryWriteDocument(XWPFDocument doc, string fileName, ref string message)
		{
			try
			{
				using (FileStream fs = new FileStream(fileName, FileMode.Create))
				{
					doc.Write(fs);
					fs.Close();
				}
				return true;
			}
			catch (Exception e)
			{
				message = e.Message;
			}
			return false;
		}

		/// <summary>
		/// 保存文件 open标识是否马上打开
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="open"></param>
		public void Save(string fileName, bool open = false)
		{
			string msg = "";
			if (!TryWriteDocument(document, fileName, ref msg))
			{
				// When the first write fails, a second path is taken from GetNewPathForDupes and
				// the user is told before the retry.
				string winfilename = NetOffice.OfficeFactory.GetNewPathForDupes(fileName);
				msg = "";
				MessageBox.Show(msg + string.Format("{0}被占用，无法保存 2秒后自动另存到{1}", fileName, winfilename));
				fileName = winfilename;
				TryWriteDocument(document, fileName, ref msg);
			}
			// Set to whichever path was last attempted, even if that write failed.
			savedFileName = fileName;
			// Only a failed second write leaves a message here; it is shown and the offer to open
			// the file is skipped.
			if (msg.Length > 0)
			{
				MessageBox.Show(msg);
				return;
			}
			if (open)
			{
				// Opening happens only after the user answers Yes.
				if (MessageBox.Show("要现在查看该文件吗?", "提示", MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					ProcessStart();
				}
			}
		}

		/// <summary>
		/// 设置默认的name size style
		/// </summary>
		/// <param name="fontName"></param>
		/// <param name="fontSize"></param>
		/// <param name="bold"></param>
		/// <param name="color"></param>
		public void SetFontStyle(string fontName = "宋体", double fontSize = 12, bool bold = false, Color? color = null)
		{
			FontName = fontName;
			FontSize = fontSize;
			FontBold = bold;
			// A null color means black.
			FontColor = color.GetValueOrDefault(System.Drawing.Color.Black);
		}

		/// <summary>
		/// 使用字体默认样式
		/// </summary>
		/// <param name="run"></param>
		private void ApplyDefaultFont(XWPFRun run = null)
		{
			// Without an argument the current run is styled, and created if needed.
			if (null == run) run = GetCurrentRun();
			run.IsBold = FontBold;
			run.FontFamily = FontName;
			// FontSize is truncated to a whole number, so 10.5 becomes 10.
			run.FontSize = (int)FontSize;
			// The color is written as RRGGBB hex; Color.Red gives "FF0000".
			run.SetColor(FontColor.R.ToString("X2") + FontColor.G.ToString("X2") + FontColor.B.ToString("X2"));
		}

		/// <summary>
		/// 置页眉名称 页眉对象
		/// </summary>
		/// <param name="name"></param>
		public void SetHeaderName(string name)
		{
			// Reuses the default header if the document has one, otherwise creates it.
			XWPFHeader header = document.CreateHeaderFooterPolicy().GetDefaultHeader();
			if (null == header) header = document.CreateHeaderFooterPolicy().CreateHeader(ST_HdrFtr.@default);
			XWPFParagraph paragraph = header.GetParagraphArray(0);
			if (null == paragraph)
			{
				paragraph = header.CreateParagraph();
			}
			XWPFRun run = null;
			if (paragraph.Runs.Count > 0)
			{
				// Reuses the first run rather than adding another, so it takes the current font
				// settings.
				run = paragraph.Runs[0];
			}
			else
			{
				run = paragraph.CreateRun();
			}
			ApplyDefaultFont(run);
			run.SetText(name);

			paragraph.Alignment = ParagraphAlignment.CENTER;
		}

		/// <summary>
		/// 将整个列的几行进行合并
		/// </summary>
		/// <param name="table"></param>
		/// <param name="col"></param>
		/// <param name="fromRow"></param>
		/// <param name="toRow"></param>
		private static void MergeColumnRows(XWPFTable table, int col, int fromRow, int toRow)
		{
			// Merges vertically with vMerge: for rows 1 to 3, row 1 is marked restart and rows 2
			// and 3 continue.
			for (int rowIndex = fromRow; rowIndex <= toRow; rowIndex++)
			{
				var cell = table.GetRow(rowIndex).GetCell(col);

				var tcPr = cell.GetCTTc();
				// The cell properties must exist before a vMerge can be added.
				if (null == tcPr.tcPr) tcPr.AddNewTcPr();
				if (rowIndex == fromRow)
				{
					// The first merged cell is set with RESTART merge value
					tcPr.tcPr.AddNewVMerge().val = ST_Merge.restart;
				}
				else
				{
					// Cells which join (merge) the first one, are set with CONTINUE
					tcPr.tcPr.AddNewVMerge().val = ST_Merge.@continue;
				}
			}
		}

		/// <summary>
		/// table多对1单元行列 开始结束行列索引
		/// </summary>
		/// <param name="rowindex1"></param>
		/// <param name="colindex1"></param>
		/// <param name="rowindex2"></param>
		/// <param name="colindex2"></param>
		public void TableManyToOne(int rowindex1, int colindex1, int rowindex2, int colindex2)
		{
			//合并一行的列内容
			MergeColumnRows(GetCurrentTable(), colindex1, rowindex1, rowindex2);
			// When the block spans several columns, each row in it also merges those columns. A
			// 2×2 block then reads as one cell.
			if (colindex1 != colindex2)
			{
				for (int i = rowindex1; i <= rowindex2; i++)
				{
					//合并列
					var row = GetCurrentTable().GetRow(i);
					if (null != row) row.MergeCells(colindex1, colindex2);
				}
			}
		}

		/// <summary>
		/// 包装到另外一行
		/// </summary>
		public void Wrap()
		{
			// Starts a new body paragraph with a fresh recorded run and moves the cursor there,
			// out of any table cell.
			currentParagraph = document.CreateParagraph();
			currentRun = GetCurrentParagraph().CreateRun();
			runs.Add(currentRun);
		}

		/// <summary>
		/// 转换段落对齐方式
		/// </summary>
		/// <param name="align"></param>
		/// <returns></returns>
		private ParagraphAlignment ToParagraphAlignment(NetOffice.WdParagraphAlignment align)
		{
			// Adds one to the numeric value of align, so an alignment numbered 0 maps to the NPOI
			// member numbered 1.
			return (ParagraphAlignment)(int)align + 1;
		}

		/// <summary>
		/// 写入指定单元内容
		/// </summary>
		/// <param name="rowindex"></param>
		/// <param name="colindex"></param>
		/// <param name="text"></param>
		/// <param name="align"></param>
		public void WriteCellText(int rowindex, int colindex, string text, NetOffice.WdParagraphAlignment align = NetOffice.WdParagraphAlignment.wdAlignParagraphLeft)
		{
			ApplyDefaultFont();
			XWPFTableRow row = GetCurrentTable().GetRow(rowindex);
			// A missing row is appended at the end, not at rowindex. With 2 rows and rowindex 5,
			// the new row has index 2.
			if (null == row) row = GetCurrentTable().CreateRow();
			XWPFTableCell cell = row.GetCell(colindex);
			// A missing cell is likewise appended after the row's last cell.
			if (null == cell) cell = row.CreateCell();
			// Takes the cell's last paragraph; GetParagraphArray gives null when the cell has
			// none.
			XWPFParagraph para = cell.GetParagraphArray(cell.Paragraphs.Count - 1);
			// Wraps the cell's first paragraph, or a newly added one, so the cell always has a
			// paragraph to write into.
			if (null == para) para = new XWPFParagraph(cell.GetCTTc().SizeOfPArray() == 0 ?
			   cell.GetCTTc().AddNewP() : cell.GetCTTc().GetPArray(0), cell);
			// Moves the cursor into the cell; later WriteText, InsertPicture and NextPage calls go
			// there until Wrap or another WriteCellText.
			currentParagraph = para;
			if (currentParagraph.Runs.Count == 0)
			{
				// This run is not added to runs.
				currentRun = GetCurrentParagraph().CreateRun();
			}
			else
			{
				// Reuses the cell's last run, so repeated writes to a cell go to the same run.
				currentRun = GetCurrentParagraph().Runs.Last();
			}
			WriteText(text, align);
		}

		/// <summary>
		/// 写入文本 排版写入文本
		/// </summary>
		/// <param name="text"></param>
		/// <param name="align"></param>
		public void WriteText(string text, NetOffice.WdParagraphAlignment align = NetOffice.WdParagraphAlignment.wdAlignParagraphLeft)
		{
			// The stored font is applied to the run before its text is set.
			ApplyDefaultFont();
			GetCurrentRun().SetText(text);
			// Alignment applies to the whole current paragraph, not just this text.
			GetCurrentParagraph().Alignment = ToParagraphAlignment(align);
		}

		public class PictureDrawingWriter
		{
			public static void AddPictureDrawing(XWPFRun run, string pictureId, int width, int height, int id)
			{
				// 9525 EMU per pixel at 96 DPI (914400 per inch / 96), so 400 px becomes 3,810,000
				// EMU.
				int EMU = 9525;
				width *= EMU;
				height *= EMU;

				// Adds an inline drawing to the run's XML.
				CT_Inline inline = run.GetCTR().AddNewDrawing().AddNewInline();

				string picXml = @"" +
					 "<a:graphic xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\">" +
						"<a:graphicData uri=\"http://schemas.openxmlformats.org/drawingml/2006/picture\">" +
							 "<pic:pic xmlns:pic=\"http://schemas.openxmlformats.org/drawingml/2006/picture\">" +
								"<pic:nvPicPr>" +
								   "<pic:cNvPr id=\"0\" name=\"Generated\"/>" +
								   "<pic:cNvPicPr/>" +
								"</pic:nvPicPr>" +
								"<pic:blipFill>" +
								   "<a:blip r:embed=\"" + pictureId + "\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"/>" +
								   "<a:stretch>" +
									  "<a:fillRect/>" +
								   "</a:stretch>" +
								"</pic:blipFill>" +
								"<pic:spPr>" +
								   "<a:xfrm>" +
									  "<a:off x=\"0\" y=\"0\"/>" +
									  "<a:ext cx=\"" + width + "\" cy=\"" + height + "\"/>" +
								   "</a:xfrm>" +
								   "<a:prstGeom prst=\"rect\">" +
									  "<a:avLst/>" +
								   "</a:prstGeom>" +
								"</pic:spPr>" +
							 "</pic:pic>" +
						 "</a:graphicData>" +
					 "</a:graphic>";
				// A fresh graphic object is built with the picture URI, ready to receive the pic
				// element.
				inline.graphic = new CT_GraphicalObject();
				CT_GraphicalObjectData data = inline.graphic.AddNewGraphicData();
				data.uri = "http://schemas.openxmlformats.org/drawingml/2006/picture";

				xmlobj.XmlDocument x = new xmlobj.XmlDocument();
				// The picture markup is parsed and only its pic element goes into the graphic data,
				// which already is the graphic and graphicData around it; if parsing throws, no pic
				// element is added and the inline keeps only its extent and
				// properties.
				try
				{
					x.LoadXml(picXml);
					// FirstChild of the graphic is graphicData, and its inner XML is the pic
					// element that is added.
					data.AddPicElement(x.DocumentElement.FirstChild.InnerXml);
				}
				catch (xmlobj.XmlException) { }
				// The inline extent repeats the picture's EMU size.
				NPOI.OpenXmlFormats.Dml.WordProcessing.CT_PositiveSize2D extent = inline.AddNewExtent();
				extent.cx = width;
				extent.cy = height;
				NPOI.OpenXmlFormats.Dml.WordProcessing.CT_NonVisualDrawingProps docPr = inline.AddNewDocPr();
				// The id comes from GetNextPicNameNumber; the name appends the picture's
				// relationship id.
				docPr.id = (uint)id;
				docPr.name = "自定义图像" + pictureId;
			}
		}
	}
}
