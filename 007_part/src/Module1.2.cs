/*
 * Bridges native callers to a managed Excel automation object. Each native object's first four
 * bytes hold the integer value of a GCHandle. The NetExcel_ wrappers turn that value back into a
 * handle, cast its target to NetOffice.IExcelOperate and forward the call. Wide string arguments
 * become managed strings through an ANSI round trip, and managed strings going out are copied into
 * NewArray buffers that the native side releases with DeleteArray. The handle runs through
 * AllocExcelHandle (empty target), SetExcelOperate (attach object), GetExcelOperate on every call,
 * and FreeExcelHandle, which frees the handle and zeroes the stored value.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
    /// <summary>
    /// Converts a NUL-terminated string in the system ANSI code page (code page 0, flag 1 for
    /// precomposed characters) to UTF-16 in two passes. The first call has a null buffer and only
    /// measures. Because the source length is -1, that count includes the terminator. The second
    /// call fills the buffer. Returns null when measuring yields zero, and the caller releases the
    /// result with DeleteArray.
    /// </summary>
    internal static unsafe char *AnsiToWide(sbyte *szStr)
    {
        int length = MultiByteToWideChar(0U, 1U, szStr, -1, null, 0);
        if (length == 0) { return null; }

        int byteCount;
        if ((uint)length <= 2147483647U)
        {
            // Each UTF-16 unit is two bytes, so the count is doubled: "abc" measures 4 with its
            // terminator, giving 8 bytes.
            byteCount = length << 1;
        }
        else
        {
            byteCount = -1;
        }

        char *wide = (char *)NewArray((uint)byteCount);
        // Writes exactly length units, terminator included, filling the buffer sized above.
        MultiByteToWideChar(0U, 1U, szStr, -1, wide, length);
        return wide;
    }

    /// <summary>
    /// Marshals the string to a temporary ANSI copy in unmanaged memory, converts that copy into a
    /// new wide buffer, then frees the ANSI copy. Only the wide buffer outlives the call, and the
    /// caller releases it with DeleteArray. Characters the ANSI code page cannot represent do not
    /// come through the ANSI step unchanged.
    /// </summary>
    internal static unsafe char *StringToWide(string str)
    {
        IntPtr ansi = Marshal.StringToHGlobalAnsi(str);
        char *wide = AnsiToWide((sbyte *)ansi.ToPointer());
        // AnsiToWide has already copied the text into separate memory, so the ANSI copy can go
        // now.
        Marshal.FreeHGlobal(ansi);
        return wide;
    }

    /// <summary>
    /// Reverse of AnsiToWide. It measures the ANSI byte count with a null output buffer (terminator
    /// included, since the source length is -1), allocates one byte more than that, and converts
    /// into it. The caller releases the result with DeleteArray.
    /// </summary>
    internal static unsafe sbyte *WideToAnsi(char *str)
    {
        int length = WideCharToMultiByte(0U, 0U, str, -1, null, 0, null, null);
        sbyte *cstr = (sbyte *)NewArray((uint)(length + 1));
        WideCharToMultiByte(0U, 0U, str, -1, cstr, length, null, null);
        return cstr;
    }

    /// <summary>
    /// Builds a managed string from a native wide string by way of an ANSI buffer, which the sbyte*
    /// string constructor decodes. A null pointer yields null, so wrappers hand missing arguments
    /// on as null strings.
    /// </summary>
    internal static unsafe string wchar_t_ToString(char *str)
    {
        if (str == null) { return null; }

        sbyte *cstr = WideToAnsi(str);
        string strRt = new string(cstr);

        // The string constructor has copied the bytes, so the temporary ANSI buffer is released
        // before returning.
        DeleteArray(cstr);

        return strRt;
    }

    /// <summary>
    /// Copies a NUL-terminated wide string into a destination treated as 260 wide characters.
    /// wcscpy_s returns zero on success and a nonzero error code when the source plus its
    /// terminator does not fit.
    /// </summary>
    internal static unsafe int CopyToPathBuffer(WidePathBuffer* _Destination, char *_Source)
    {
        return wcscpy_s((char*)_Destination, 260U, _Source);
    }

    /// <summary>
    /// Releases only the GCHandle stored at the start of the object; FreeNetExcel releases the
    /// object's own memory afterwards.
    /// </summary>
    internal static unsafe void DestroyNetExcel(CNetExcelOperate *t)
    {
        FreeExcelHandle((ExcelOperateRoot*)t);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NetExcel_ProcessStart(CNetExcelOperate *t)
    {
        return GetExcelOperate((ExcelOperateRoot*)t).ProcessStart();
    }
    internal static unsafe void NetExcel_AddNewWorkbook(CNetExcelOperate *t, char *lpsWorkSheetName, char *lpsTemplatePath)
    {
        GetExcelOperate((ExcelOperateRoot*)t).AddNewWorkbook(wchar_t_ToString(lpsWorkSheetName), wchar_t_ToString(lpsTemplatePath));
    }
    internal static unsafe void NetExcel_OpenWorkbook(CNetExcelOperate *t, char *lpsTemplatePath, [MarshalAs(UnmanagedType.U1)] bool bNeedSave)
    {
        GetExcelOperate((ExcelOperateRoot*)t).OpenWorkbook(wchar_t_ToString(lpsTemplatePath), bNeedSave);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NetExcel_OpenSheet(CNetExcelOperate *t, char *strSheetHandle, char *lpsWorkSheetName)
    {
        return GetExcelOperate((ExcelOperateRoot*)t).OpenSheet(wchar_t_ToString(strSheetHandle), wchar_t_ToString(lpsWorkSheetName));
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NetExcel_SetAcitveSheet(CNetExcelOperate *t, int lNumber)
    {
        return GetExcelOperate((ExcelOperateRoot*)t).SetAcitveSheet(lNumber);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NetExcel_SetAcitveSheet(CNetExcelOperate *t, char *strSheetName)
    {
        return GetExcelOperate((ExcelOperateRoot*)t).SetAcitveSheet(wchar_t_ToString(strSheetName));
    }
    /// <summary>
    /// Copies the name of sheet lNumber into the caller's strSheetName buffer, which must have room
    /// for 260 wide characters. The boolean comes straight from the managed lookup.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NetExcel_GetSheetName(CNetExcelOperate *t, int lNumber, char *strSheetName)
    {
        char *pStr = null;
        string str = "";
        bool result = GetExcelOperate((ExcelOperateRoot*)t).GetSheetName(lNumber, ref str);
        // wcscpy_s needs a native NUL-terminated source, so the managed name is first converted
        // into a temporary wide buffer.
        pStr = StringToWide(str);

        if (pStr != null)
        {
            CopyToPathBuffer((WidePathBuffer*)strSheetName, pStr);
            DeleteArray(pStr);
        }

        return result;
    }
    internal static unsafe int NetExcel_GetSheetCount(CNetExcelOperate *t)
    {
        return GetExcelOperate((ExcelOperateRoot*)t).GetSheetCount();
    }
    internal static unsafe void NetExcel_AddSheet(CNetExcelOperate *t, char *strSheetName)
    {
        GetExcelOperate((ExcelOperateRoot*)t).AddSheet(wchar_t_ToString(strSheetName));
    }
    internal static unsafe void NetExcel_CloseWorkBook(CNetExcelOperate *t)
    {
        GetExcelOperate((ExcelOperateRoot*)t).CloseWorkBook();
    }
    internal static unsafe int NetExcel_GetRowCount(CNetExcelOperate *t)
    {
        return GetExcelOperate((ExcelOperateRoot*)t).GetRowCount();
    }
    internal static unsafe int NetExcel_GetColCount(CNetExcelOperate *t, int row)
    {
        return GetExcelOperate((ExcelOperateRoot*)t).GetColCount(row);
    }
    internal static unsafe void NetExcel_Copy(CNetExcelOperate *t)
    {
        GetExcelOperate((ExcelOperateRoot*)t).Copy();
    }
    internal static unsafe void NetExcel_Paste(CNetExcelOperate *t)
    {
        GetExcelOperate((ExcelOperateRoot*)t).Paste();
    }
    internal static unsafe void NetExcel_Clear(CNetExcelOperate *t)
    {
        GetExcelOperate((ExcelOperateRoot*)t).Clear();
    }
    internal static unsafe void NetExcel_Delete(CNetExcelOperate *t, int lCurRow)
    {
        GetExcelOperate((ExcelOperateRoot*)t).Delete(lCurRow);
    }
    internal static unsafe void NetExcel_SetSheetName(CNetExcelOperate *t, char *strSheetName)
    {
        GetExcelOperate((ExcelOperateRoot*)t).SetSheetName(wchar_t_ToString(strSheetName));
    }
    /// <summary>
    /// Returns a newly allocated wide buffer owned by the caller, released through Freetchar.
    /// </summary>
    internal static unsafe char *NetExcel_GetSheetName(CNetExcelOperate *t)
    {
        return StringToWide(GetExcelOperate((ExcelOperateRoot*)t).GetSheetName());
    }
    internal static unsafe void NetExcel_SetPrecision(CNetExcelOperate *t, int nBit)
    {
        GetExcelOperate((ExcelOperateRoot*)t).SetPrecision(nBit);
    }
    internal static unsafe void NetExcel_SetDataFormat(CNetExcelOperate *t, char *format)
    {
        GetExcelOperate((ExcelOperateRoot*)t).SetDataFormat(wchar_t_ToString(format));
    }
    internal static unsafe void NetExcel_SetFontBold(CNetExcelOperate *t, [MarshalAs(UnmanagedType.U1)] bool bBold)
    {
        GetExcelOperate((ExcelOperateRoot*)t).SetFontBold(bBold);
    }
    internal static unsafe void NetExcel_SetCellsFormatToText(CNetExcelOperate *t)
    {
        GetExcelOperate((ExcelOperateRoot*)t).SetCellsFormatToText();
    }
    internal static unsafe void NetExcel_SetColumnWidth(CNetExcelOperate *t, int lCol, int nWidth)
    {
        GetExcelOperate((ExcelOperateRoot*)t).SetColumnWidth(lCol, nWidth);
    }
    internal static unsafe int NetExcel_GetColumnWidth(CNetExcelOperate *t, int lCol)
    {
        return GetExcelOperate((ExcelOperateRoot*)t).GetColumnWidth(lCol);
    }
    internal static unsafe void NetExcel_SetRowHeight(CNetExcelOperate *t, int lRow, double dHigh)
    {
        GetExcelOperate((ExcelOperateRoot*)t).SetRowHeight(lRow, dHigh);
    }
    internal static unsafe double NetExcel_GetRowHeight(CNetExcelOperate *t, int lRow)
    {
        return GetExcelOperate((ExcelOperateRoot*)t).GetRowHeight(lRow);
    }
    internal static unsafe void NetExcel_SetTextStyle(CNetExcelOperate *t, [MarshalAs(UnmanagedType.U1)] bool bVertical, short nAngle)
    {
        GetExcelOperate((ExcelOperateRoot*)t).SetTextStyle(bVertical, nAngle);
    }
    internal static unsafe void NetExcel_SetStyleDQ(CNetExcelOperate *t, int nH)
    {
        GetExcelOperate((ExcelOperateRoot*)t).SetStyleDQ(nH);
    }
    internal static unsafe void NetExcel_SetText(CNetExcelOperate *t, int lRowId, int lColId, double dText)
    {
        GetExcelOperate((ExcelOperateRoot*)t).SetText(lRowId, lColId, dText);
    }
    internal static unsafe void NetExcel_SetRange(CNetExcelOperate *t, int lSRowId, int lSColId, int lERowId, int lEColId)
    {
        GetExcelOperate((ExcelOperateRoot*)t).SetRange(lSRowId, lSColId, lERowId, lEColId);
    }
    internal static unsafe void NetExcel_SetText(CNetExcelOperate *t, int lRowId, int lColId, char *strText, [MarshalAs(UnmanagedType.U1)] bool bIsText)
    {
        GetExcelOperate((ExcelOperateRoot*)t).SetText(lRowId, lColId, wchar_t_ToString(strText), bIsText);
    }
    internal static unsafe void NetExcel_Save(CNetExcelOperate *t, char *filePath, [MarshalAs(UnmanagedType.U1)] bool bDelExist, [MarshalAs(UnmanagedType.U1)] bool tipOpen)
    {
        GetExcelOperate((ExcelOperateRoot*)t).Save(wchar_t_ToString(filePath), bDelExist, tipOpen);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NetExcel_Load(CNetExcelOperate *t, char *filePath)
    {
        return GetExcelOperate((ExcelOperateRoot*)t).Load(wchar_t_ToString(filePath));
    }
    internal static unsafe void NetExcel_SelectRange(CNetExcelOperate *t, int lSRowId, int lSColId, int lERowId, int lEColId)
    {
        GetExcelOperate((ExcelOperateRoot*)t).SelectRange(lSRowId, lSColId, lERowId, lEColId);
    }
    internal static unsafe void NetExcel_AutoChangeLine(CNetExcelOperate *t, [MarshalAs(UnmanagedType.U1)] bool bAutoChangeLine)
    {
        GetExcelOperate((ExcelOperateRoot*)t).AutoChangeLine(bAutoChangeLine);
    }
    internal static unsafe void NetExcel_ManyToOne(CNetExcelOperate *t)
    {
        GetExcelOperate((ExcelOperateRoot*)t).ManyToOne();
    }
    internal static unsafe void NetExcel_OneToMany(CNetExcelOperate *t)
    {
        GetExcelOperate((ExcelOperateRoot*)t).OneToMany();
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NetExcel_IsMerge(CNetExcelOperate *t, int lRowId, int lColId)
    {
        return GetExcelOperate((ExcelOperateRoot*)t).IsMerge(lRowId, lColId);
    }
    internal static unsafe void NetExcel_Copy(CNetExcelOperate *t, int InsertRow, int InsertCol)
    {
        GetExcelOperate((ExcelOperateRoot*)t).Copy(InsertRow, InsertCol);
    }
    internal static unsafe double NetExcel_Sum(CNetExcelOperate *t)
    {
        return GetExcelOperate((ExcelOperateRoot*)t).Sum();
    }
    /// <summary>
    /// Color.FromArgb(int) reads the value as 0xAARRGGBB, and the cast keeps the bits: 0x00FF0000
    /// gives alpha 0 and red 255, while 0xFFFFFFFF (-1 as int) gives opaque white.
    /// </summary>
    internal static unsafe void NetExcel_SetBkColor(CNetExcelOperate *t, uint color)
    {
        Color bkColor = Color.FromArgb((int)color);
        GetExcelOperate((ExcelOperateRoot*)t).SetBkColor(bkColor);
    }
    internal static unsafe void NetExcel_SetFormula(CNetExcelOperate *t, char *strFormula)
    {
        GetExcelOperate((ExcelOperateRoot*)t).SetFormula(wchar_t_ToString(strFormula));
    }
    internal static unsafe void NetExcel_InsertOneRow(CNetExcelOperate *t, int lRowId)
    {
        GetExcelOperate((ExcelOperateRoot*)t).InsertOneRow(lRowId);
    }
    /// <summary>
    /// The caller owns the returned wide buffer and releases it with Freetchar.
    /// </summary>
    internal static unsafe char *NetExcel_GetText(CNetExcelOperate *t, int lRowId, int lColId)
    {
        return StringToWide(GetExcelOperate((ExcelOperateRoot*)t).GetText(lRowId, lColId));
    }
    internal static unsafe double NetExcel_GetNum(CNetExcelOperate *t, int lRowId, int lColId)
    {
        return GetExcelOperate((ExcelOperateRoot*)t).GetNum(lRowId, lColId);
    }
    internal static unsafe void NetExcel_InsertPicture(CNetExcelOperate *t, char *strFilePath)
    {
        GetExcelOperate((ExcelOperateRoot*)t).InsertPicture(wchar_t_ToString(strFilePath));
    }

    /// <summary>
    /// Reads the object's first 32-bit value as a GCHandle's IntPtr, rebuilds the handle and casts
    /// its target to IExcelOperate. Before SetExcelOperate attaches an object the target is null,
    /// so a forwarded call throws. After FreeExcelHandle the stored value is zero, and converting
    /// zero back to a GCHandle throws.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe NetOffice.IExcelOperate GetExcelOperate(ExcelOperateRoot* t)
    {
        IntPtr __fun_this_ptr = new IntPtr(*(int*)t);
        GCHandle __fun_this = (GCHandle)__fun_this_ptr;
        return (NetOffice.IExcelOperate)__fun_this.Target;
    }

    /// <summary>
    /// Replaces the target of the existing handle in place. The handle value stored in the object
    /// does not change, so nothing is written back through t.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe ExcelOperateRoot* SetExcelOperate(ExcelOperateRoot* t, NetOffice.IExcelOperate _this)
    {
        IntPtr __fun_this_ptr = new IntPtr(*(int*)t);
        GCHandle __fun_this = (GCHandle)__fun_this_ptr;
        __fun_this.Target = _this;

        return t;
    }

    /// <summary>
    /// Frees the handle so the managed object can be collected, then zeroes the stored value so the
    /// native object no longer carries the released handle.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeExcelHandle(ExcelOperateRoot* t)
    {
        IntPtr __fun_this_ptr = new IntPtr(*(int*)t);
        GCHandle __fun_this = (GCHandle)__fun_this_ptr;

        __fun_this.Free();

        *(int*)t = 0;
    }

    /// <summary>
    /// Allocates a normal GCHandle with no target and stores its IntPtr, narrowed with ToInt32, in
    /// the object's first four bytes. SetExcelOperate fills in the target later.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe ExcelOperateRoot* AllocExcelHandle(ExcelOperateRoot* t)
    {
        IntPtr val = (IntPtr)GCHandle.Alloc(null);
        *(int*)t = val.ToInt32();
        return t;
    }
}
