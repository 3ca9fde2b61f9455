using System.Drawing;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Keeps the folder that HandlerClass resolves assemblies from.
    /// </summary>
    internal static unsafe bool StoreNetDllPath(char *strNetDll)
    {
        HandlerClass.s_path = wchar_t_ToString(strNetDll);
        return HandlerClass.s_path != null;
    }

    internal static unsafe CNetExcelOperate* ConstructNetExcel(CNetExcelOperate* pExcel)
    {
        SetExcelOperate(AllocExcelHandle((ExcelOperateRoot*)pExcel), NetOffice.OfficeFactory.CreateExcel());
        return pExcel;
    }

    internal static unsafe CNetWordOperate* ConstructNetWord(CNetWordOperate* pWord)
    {
        SetWordOperate(AllocWordHandle((WordOperateRoot*)pWord), NetOffice.OfficeFactory.CreateWord());
        return pWord;
    }

    internal static unsafe void NetExcel_SetFontStyle(CNetExcelOperate *t, char *strFontName, int nFontSize, uint color)
    {
        // The colour is read as AARRGGBB, as in NetExcel_SetBkColor.
        GetExcelOperate((ExcelOperateRoot*)t).SetFontStyle(wchar_t_ToString(strFontName), nFontSize, Color.FromArgb((int)color));
    }

    internal static unsafe void NetExcel_BorderAround(CNetExcelOperate *t, [MarshalAs(UnmanagedType.U1)] bool bTop, [MarshalAs(UnmanagedType.U1)] bool bBottom, [MarshalAs(UnmanagedType.U1)] bool bLeft, [MarshalAs(UnmanagedType.U1)] bool bRight, [MarshalAs(UnmanagedType.U1)] bool bInsideH, [MarshalAs(UnmanagedType.U1)] bool bInsideV, CNetExcelOperate.JTXlLineStyle lLineStyle, CNetExcelOperate.JTXlBorderWeight weight, uint color)
    {
        GetExcelOperate((ExcelOperateRoot*)t).BorderAround(bTop, bBottom, bLeft, bRight, bInsideH, bInsideV,
            (NetOffice.JTXlLineStyle)lLineStyle, (NetOffice.JTXlBorderWeight)weight, Color.FromArgb((int)color));
    }

    internal static unsafe void NetWord_SetFontStyle(CNetWordOperate *t, char *SzFontName, double dFontSize, [MarshalAs(UnmanagedType.U1)] bool bBold, uint color)
    {
        GetWordOperate((WordOperateRoot*)t).SetFontStyle(wchar_t_ToString(SzFontName), dFontSize, bBold, Color.FromArgb((int)color));
    }

    internal static unsafe void NetExcel_GetAcitveSelect(CNetExcelOperate *t, int* lSRowId, int* Count)
    {
        GetExcelOperate((ExcelOperateRoot*)t).GetAcitveSelect(ref *lSRowId, ref *Count);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NetExcel_GetMergeArea(CNetExcelOperate *t, int lRowId, int lColId, int* lMaxRow, int* lMinRow, int* lMaxCol, int* lMinCol)
    {
        return GetExcelOperate((ExcelOperateRoot*)t).GetMergeArea(lRowId, lColId, ref *lMaxRow, ref *lMinRow, ref *lMaxCol, ref *lMinCol);
    }
}
