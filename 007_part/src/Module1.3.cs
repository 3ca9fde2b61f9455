/*
 * Mirrors the Excel bridge for a Word automation object. The native object's first four bytes hold
 * a GCHandle value whose target is a NetOffice.IWordOperate. Each NetWord_ wrapper resolves that
 * target, converts wide-string arguments with wchar_t_ToString and forwards the call. The handle
 * runs through the same order: AllocWordHandle with an empty target, SetWordOperate, use, then
 * FreeWordHandle, which frees the handle and zeroes the stored value.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
    internal static unsafe void DestroyNetWord(CNetWordOperate *t)
    {
        FreeWordHandle((WordOperateRoot*)t);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NetWord_ProcessStart(CNetWordOperate *t)
    {
        return GetWordOperate((WordOperateRoot*)t).ProcessStart();
    }
    internal static unsafe void NetWord_AddNewWordbook(CNetWordOperate *t, char *lpWorkSheetName, char *lpsTemplatePath)
    {
        GetWordOperate((WordOperateRoot*)t).AddNewWorkbook(wchar_t_ToString(lpWorkSheetName), wchar_t_ToString(lpsTemplatePath));
    }
    internal static unsafe void NetWord_SetHeaderName(CNetWordOperate *t, char *strName)
    {
        GetWordOperate((WordOperateRoot*)t).SetHeaderName(wchar_t_ToString(strName));
    }
    internal static unsafe void NetWord_WriteText(CNetWordOperate *t, char *strText, CNetWordOperate.WdParagraphAlignment wdPA)
    {
        // The alignment is cast between the two WdParagraphAlignment enums by numeric value, so a
        // value means the same alignment only where both enums give it the same number.
        GetWordOperate((WordOperateRoot*)t).WriteText(wchar_t_ToString(strText), (NetOffice.WdParagraphAlignment)wdPA);
    }
    internal static unsafe void NetWord_Wrap(CNetWordOperate *t)
    {
        GetWordOperate((WordOperateRoot*)t).Wrap();
    }
    internal static unsafe void NetWord_CreateTable(CNetWordOperate *t, int nRow, int nColumn)
    {
        GetWordOperate((WordOperateRoot*)t).CreateTable(nRow, nColumn);
    }
    internal static unsafe int NetWord_SetTableRowHeight(CNetWordOperate *t, int nRow, int nHeight)
    {
        return GetWordOperate((WordOperateRoot*)t).SetTableRowHeight(nRow, nHeight);
    }
    internal static unsafe void NetWord_WriteCellText(CNetWordOperate *t, int nRow, int nColumn, char *strText, CNetWordOperate.WdParagraphAlignment wdPA)
    {
        // Same numeric enum cast as in NetWord_WriteText, applied to the text of one table cell.
        GetWordOperate((WordOperateRoot*)t).WriteCellText(nRow, nColumn, wchar_t_ToString(strText), (NetOffice.WdParagraphAlignment)wdPA);
    }
    internal static unsafe void NetWord_TableManyToOne(CNetWordOperate *t, int lSRowId, int lSColId, int lERowId, int lEColId)
    {
        GetWordOperate((WordOperateRoot*)t).TableManyToOne(lSRowId, lSColId, lERowId, lEColId);
    }
    internal static unsafe void NetWord_ConverToTableNextLine(CNetWordOperate *t, int nRows)
    {
        GetWordOperate((WordOperateRoot*)t).ConverToTableNextLine(nRows);
    }
    internal static unsafe void NetWord_ConverToTableNextLine(CNetWordOperate *t)
    {
        GetWordOperate((WordOperateRoot*)t).ConverToTableNextLine();
    }
    internal static unsafe void NetWord_NextPage(CNetWordOperate *t)
    {
        GetWordOperate((WordOperateRoot*)t).NextPage();
    }
    internal static unsafe void NetWord_LastRunNextPage(CNetWordOperate *t)
    {
        GetWordOperate((WordOperateRoot*)t).LastRunNextPage();
    }
    internal static unsafe void NetWord_InsertPicture(CNetWordOperate *t, char *strFilePath, int nPicWidth)
    {
        GetWordOperate((WordOperateRoot*)t).InsertPicture(wchar_t_ToString(strFilePath), nPicWidth);
    }
    internal static unsafe int NetWord_LastPictureHeight(CNetWordOperate *t)
    {
        return GetWordOperate((WordOperateRoot*)t).LastPictureHeight();
    }
    internal static unsafe void NetWord_Save(CNetWordOperate *t, char *SzFileName, [MarshalAs(UnmanagedType.U1)] bool tipOpen)
    {
        GetWordOperate((WordOperateRoot*)t).Save(wchar_t_ToString(SzFileName), tipOpen);
    }

    /// <summary>
    /// Same lookup as GetExcelOperate: the stored 32-bit value is rebuilt into a GCHandle and its
    /// target cast to IWordOperate. While the target is still null, as before SetWordOperate, the
    /// forwarded call throws.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe NetOffice.IWordOperate GetWordOperate(WordOperateRoot* t)
    {
        IntPtr __fun_this_ptr = new IntPtr(*(int*)t);
        GCHandle __fun_this = (GCHandle)__fun_this_ptr;
        return (NetOffice.IWordOperate)__fun_this.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe WordOperateRoot* SetWordOperate(WordOperateRoot* t, NetOffice.IWordOperate _this)
    {
        IntPtr __fun_this_ptr = new IntPtr(*(int*)t);
        GCHandle __fun_this = (GCHandle)__fun_this_ptr;
        __fun_this.Target = _this;

        return t;
    }

    /// <summary>
    /// Frees the handle and clears the stored value to zero. DestroyNetWord calls this before
    /// FreeNetWord deletes the native block.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeWordHandle(WordOperateRoot* t)
    {
        IntPtr __fun_this_ptr = new IntPtr(*(int*)t);
        GCHandle __fun_this = (GCHandle)__fun_this_ptr;

        __fun_this.Free();

        *(int*)t = 0;
    }

    /// <summary>
    /// Stores a handle with no target in the first four bytes; the Word object is attached later
    /// through SetWordOperate.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe WordOperateRoot* AllocWordHandle(WordOperateRoot* t)
    {
        IntPtr val = (IntPtr)GCHandle.Alloc(null);
        *(int*)t = val.ToInt32();
        return t;
    }
}
