/*
 * Declares the contract for building a Word document in order: start the process, create a
 * document, set the font, write paragraphs, tables and pictures, add pages, then save.
 */
using System.Drawing;
using System.Windows.Forms;

namespace NetOffice
{
    public interface IWordOperate
    {
        bool ProcessStart();

        /// <summary>
        /// 创建word文档
        /// </summary>
        /// <param name="lpWorkSheetName"></param>
        /// <param name="lpsTemplatePath"></param>
        void AddNewWorkbook( string lpWorkSheetName = "", string lpsTemplatePath = "" );

        void SetHeaderName( string strName ); //文档名

        //字体
        void SetFontStyle( string SzFontName = "宋体", double dFontSize = 12, bool bBold = false, System.Drawing.Color? color = null );

        void WriteText( string strText, WdParagraphAlignment wdPA = WdParagraphAlignment.wdAlignParagraphLeft );//写文本
        void Wrap(); //换行

        /// <summary>
        /// Cell writes and merges use the row and column numbers within this table.
        /// </summary>
        void CreateTable( int nRow, int nColumn ); //生成表格

        void WriteCellText( int nRow, int nColumn, string strText, WdParagraphAlignment wdPA = WdParagraphAlignment.wdAlignParagraphLeft );//表格写入文本
        void TableManyToOne( int lSRowId, int lSColId, int lERowId, int lEColId );

        /// <summary>
        /// One overload takes a row count and the other takes none.
        /// </summary>
        void ConverToTableNextLine( int nRows );
        void ConverToTableNextLine();
        //设置行高
        int SetTableRowHeight( int nRow, int nHeight );
        void NextPage(); //文章下页
        void LastRunNextPage();  //添加一个空白页面
        /// <summary>
        /// nPicWidth defaults to 0 when the caller gives no width.
        /// </summary>
        void InsertPicture( string strFilePath, int nPicWidth = 0 ); //插入图片

        int LastPictureHeight();

        void Save( string SzFileName, bool tipOpen = false );//保存
    }

    //对齐方式
    public enum WdParagraphAlignment
    {
        wdAlignParagraphLeft = 0,  //左齐对
        wdAlignParagraphCenter = 1,
        wdAlignParagraphRight = 2,
        wdAlignParagraphJustify = 3, //两端对齐
        wdAlignParagraphDistribute = 4, //分散对齐
        wdAlignParagraphJustifyMed = 5, //中度调整在泰国文字中单词之间的间距
        wdAlignParagraphJustifyHi = 7, //在日本文本中增加字符之间的间距
        wdAlignParagraphJustifyLow = 8, //字符间距最小化在日本文本
        wdAlignParagraphThaiJustify = 9 //调整英语和泰国之间的距离
    }
}
