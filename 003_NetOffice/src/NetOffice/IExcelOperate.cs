/*
 * Declares the contract for driving a spreadsheet: load or create a workbook, pick the active
 * sheet, select a cell range, then style, read and write cells, and save. Many members take no
 * sheet or cell arguments (Copy, Paste, Clear, SetFontBold, SetPrecision, Sum, BorderAround,
 * SetFormula). They act on whatever sheet or range an implementation holds from earlier calls such
 * as SetAcitveSheet, SelectRange or SetRange, so set those first. The two enums supply the border
 * weight and line style arguments for BorderAround.
 */
using System.Drawing;
using System.Windows.Forms;

using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XWPF.UserModel;

namespace NetOffice
{
    public interface IExcelOperate
    {
        bool Load( string filePath );
        /// <summary>
        /// A caller that omits the flags gets both bDelExist and tipOpen as false.
        /// </summary>
        void Save( string filePath, bool bDelExist = false, bool tipOpen = false );

        bool ProcessStart();

        void AddNewWorkbook( string lpsWorkSheetName, string lpsTemplatePath = null );
        void OpenWorkbook( string lpsTemplatePath, bool bNeedSave = true );
        bool OpenSheet( string strSheetHandle, string lpsWorkSheetName );

        /// <summary>
        /// The sheet can be chosen by number or by name; the bool result reports whether the switch
        /// succeeded.
        /// </summary>
        bool SetAcitveSheet( int lNumber );
        bool SetAcitveSheet( string strSheetName );
        /// <summary>
        /// The name comes back through the ref argument, and the bool result says whether it was
        /// found.
        /// </summary>
        bool GetSheetName( int lNumber, ref string strSheetName );

        int GetSheetCount();

        void AddSheet( string strSheetName );
        void CloseWorkBook();

        int GetRowCount();
        int GetColCount( int row );

        void Copy();
        void Paste();
        void Clear();

        void Delete( int lCurRow );

        void SetSheetName( string strSheetName );
        string GetSheetName();

        void SetPrecision( int nBit );

        /// <summary>
        /// Leaving color as null is the default, distinct from passing any real Color.
        /// </summary>
        void SetFontStyle( string strFontName = "宋体", int nFontSize = 12, System.Drawing.Color? color = null );
        void SetFontBold( bool bBold );

        void SetCellsFormatToText();

        void SetColumnWidth( int lCol, int nWidth = 8 );
        int GetColumnWidth( int lCol );
        //行高度
        void SetRowHeight( int lRow, double dHigh = 8 );
        double GetRowHeight( int lRow );
        void SetTextStyle( bool bVertical = false, short nAngle = 0 );
        void SetStyleDQ( int nH );
        void SetDataFormat( string format );

        /// <summary>
        /// The string overload takes bIsText, while the double overload writes a number.
        /// </summary>
        void SetText( int lRowId, int lColId, string strText, bool bIsText = false );
        void SetText( int lRowId, int lColId, double dText );

        void InsertPicture( string strFilePath );
        void SetRange( int lSRowId, int lSColId, int lERowId, int lEColId );
        /// <summary>
        /// Both values are returned through ref arguments, so the caller supplies variables to be
        /// overwritten.
        /// </summary>
        void GetAcitveSelect( ref int lSRowId, ref int Count ); //选中获取区域

        void SelectRange( int lSRowId, int lSColId, int lERowId, int lEColId );
        void AutoChangeLine( bool bAutoChangeLine );
        void ManyToOne(); //以区域的首行数为标准，合并多行数据。如区域为6行5列，则为6行1列
        void OneToMany();
        //判断单元格是否也被合并
        bool IsMerge( int lRowId, int lColId );
        /// <summary>
        /// All four bounds come back through ref, and the bool result tells whether the cell lies
        /// in a merged area.
        /// </summary>
        bool GetMergeArea( int lRowId, int lColId, ref int lMaxRow, ref int lMinRow, ref int lMaxCol, ref int lMinCol );//获取合并单元格区域
        /// <summary>
        /// Unlike the parameterless Copy, this overload names a target row and column.
        /// </summary>
        void Copy( int InsertRow, int InsertCol );
        double Sum();
        /// <summary>
        /// With no arguments, all six edges are drawn in the continuous, thin style, and the color
        /// is left null.
        /// </summary>
        void BorderAround( bool bTop = true, bool bBottom = true, bool bLeft = true, bool bRight = true, bool bInsideH = true, bool bInsideV = true, JTXlLineStyle lLineStyle = JTXlLineStyle.xlContinuous, JTXlBorderWeight weight = JTXlBorderWeight.xlThin, System.Drawing.Color? color = null );
        void SetBkColor( System.Drawing.Color color );
        void SetFormula( string strFormula );
        void InsertOneRow( int lRowId );
        string GetText( int lRowId, int lColId );
        double GetNum( int lRowId, int lColId );
    }

    //border线的宽度
    public enum JTXlBorderWeight
    {
        /// <summary>
        /// Member values are neither contiguous nor all positive, so they are not usable as ordered
        /// indexes.
        /// </summary>
        xlHairline = 1,
        xlMedium = -4138,
        xlThick = 4,
        xlThin = 2
    }

    //单元格线的类型
    public enum JTXlLineStyle
    {
        xlContinuous = 1,
        xlDash = -4115,
        xlDashDot = 4,
        xlDashDotDot = 5,
        xlDot = -4118,
        xlDouble = -4119,
        xlSlantDashDot = 13,
        xlLineStyleNone = -4142
    }
}
