/*
 * Exposes the flat native entry points for the Excel and Word wrappers and declares the native
 * allocation and string-conversion imports they use. CreateNetExcel and CreateNetWord allocate a
 * 4-byte native block from @new, which holds one GCHandle value, and build the object in it. The
 * other Excel and Word functions return a fixed default when given a null pointer and otherwise
 * forward to the matching NetExcel_ or NetWord_ wrapper. FreeNetExcel and FreeNetWord release the
 * handle first and the block second. Wide strings handed back to native callers come from NewArray
 * and are released through Freetchar.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
    #region Methods
    [DllImport("msvcrt.dll")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete(void *p0);
    [DllImport("msvcrt.dll")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void *@new(uint p0);
    [DllImport("msvcrt.dll")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DeleteArray(void *p0);
    /// <summary>
    /// SetLastError is on, so after a failed conversion the error code can be read with
    /// Marshal.GetLastWin32Error.
    /// </summary>
    [DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "WideCharToMultiByte", SetLastError = true), SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int WideCharToMultiByte(uint p0, uint p1, char *p2, int p3, sbyte *p4, int p5, sbyte *p6, int *p7);
    [DllImport("msvcrt.dll")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void *NewArray(uint p0);
    [DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "MultiByteToWideChar", SetLastError = true), SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int MultiByteToWideChar(uint p0, uint p1, sbyte *p2, int p3, char *p4, int p5);
    /// <summary>
    /// Bounded wide-string copy. p1 is the destination size in wide characters, and the return
    /// value is zero on success.
    /// </summary>
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "wcscpy_s", SetLastError = true), SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern unsafe int wcscpy_s(char *p0, uint p1, char *p2);

    /// <summary>
    /// Subscribes HandlerClass.CurrentDomain_AssemblyResolve to the current domain, so assemblies
    /// the runtime cannot locate are offered to that handler. Each call adds another subscription,
    /// and nothing here removes them.
    /// </summary>
    internal static void Run()
    {
        ResolveEventHandler hander = new ResolveEventHandler(HandlerClass.CurrentDomain_AssemblyResolve);
        AppDomain.CurrentDomain.AssemblyResolve += hander;
    }

    #region method exports
    /// <summary>
    /// 设置Jt.NetWrapper.dll的路径
    /// </summary>
    /// <param name="strNetDll"></param>
    /// <returns>设置是否成功</returns>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SetJtNetDll(char *strNetDll)
    {
        // StoreNetDllPath's outcome is not inspected, so the function reports success regardless.
        StoreNetDllPath(strNetDll);

        return true;
    }

    /// <summary>
    /// 释放GetSheetName传出来的指针
    /// </summary>
    /// <param name="pStr"></param>
    internal static unsafe void Freetchar(char *pStr)
    {
        // Null is ignored, so a null result from GetSheetName or GetText can be passed here as is.
        if (pStr != null)
        {
            DeleteArray(pStr);
        }
    }
    #endregion method exports

    #region Excel方法实现
    /// <summary>
    /// 创建CNetExcelOperate对象
    /// </summary>
    /// <returns>返回CNetExcelOperate对象</returns>
    internal static unsafe CNetExcelOperate* CreateNetExcel()
    {
        // Four bytes is exactly the one 32-bit GCHandle value that GetExcelOperate reads from the
        // start of the object.
        var pExcel = (CNetExcelOperate*)@new(4U);
        // The flag is set only just before a return. If ConstructNetExcel throws, it stays false
        // and the finally block deletes the raw block instead of leaking it.
        bool constructed = false;
        try
        {
            if (pExcel != null)
            {
                var result = ConstructNetExcel(pExcel);
                constructed = true;
                return result;
            }
            else
            {
                // An allocation failure yields null, which the other Excel functions here answer
                // with an immediate default return.
                CNetExcelOperate* result = null;
                constructed = true;
                return result;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(pExcel);
            }
        }
    }

    /// <summary>
    /// 释放CNetExcelOperate对象
    /// </summary>
    /// <param name="pExcelData">要释放的CNetExcelOperate对象</param>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FreeNetExcel(CNetExcelOperate* pExcelData)
    {
        // A null pointer reports false here, whereas FreeNetWord reports true.
        if (pExcelData == null) { return false; }

        // DestroyNetExcel reads the handle value out of this block, so it has to run before delete
        // releases the block.
        DestroyNetExcel(pExcelData);
        delete(pExcelData);

        return true;
    }

    /// <summary>
    /// 启动Excel应用程序
    /// </summary>
    /// <param name="pExcelData"></param>
    /// <returns></returns>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ProcessStart(CNetExcelOperate* pExcelData)
    {
        if (pExcelData == null) { return false; }

        return NetExcel_ProcessStart(pExcelData);
    }

    /// <summary>
    /// 新创建文档和工作簿
    /// </summary>
    internal static unsafe void AddNewWorkbook(CNetExcelOperate* pExcel, char *lpsWorkSheetName, char *lpsTemplatePath)
    {
        if (pExcel == null) { return; }

        NetExcel_AddNewWorkbook(pExcel, lpsWorkSheetName, lpsTemplatePath);
    }

    /// <summary>
    /// 设置范围
    /// </summary>
    /// <param name="pExcel"></param>
    /// <param name="lSRowId"></param>
    /// <param name="lSColId"></param>
    /// <param name="lERowId"></param>
    /// <param name="lEColId"></param>
    internal static unsafe void SetRange(CNetExcelOperate* pExcel, int lSRowId, int lSColId, int lERowId, int lEColId)
    {
        if (pExcel == null) { return; }

        NetExcel_SetRange(pExcel, lSRowId, lSColId, lERowId, lEColId);
    }

    /// <summary>
    /// 设置文本内容
    /// </summary>
    /// <param name="pExcel"></param>
    /// <param name="lRowId"></param>
    /// <param name="lColId"></param>
    /// <param name="strText"></param>
    /// <param name="bIsText"></param>
    internal static unsafe void SetText(CNetExcelOperate* pExcel, int lRowId, int lColId, char *strText, [MarshalAs(UnmanagedType.U1)] bool bIsText)
    {
        if (pExcel == null) { return; }

        NetExcel_SetText(pExcel, lRowId, lColId, strText, bIsText);
    }

    /// <summary>
    /// 设置数值类型的内容
    /// </summary>
    /// <param name="pExcel"></param>
    /// <param name="lRowId"></param>
    /// <param name="lColId"></param>
    /// <param name="dText"></param>
    internal static unsafe void SetText_Double(CNetExcelOperate* pExcel, int lRowId, int lColId, double dText)
    {
        if (pExcel == null) { return; }

        // Uses the double overload of NetExcel_SetText, so the cell receives a number. SetText
        // uses the char* overload, which passes a string plus the bIsText flag.
        NetExcel_SetText(pExcel, lRowId, lColId, dText);
    }

    internal static unsafe void Save(CNetExcelOperate* pExcel, char *filePath, [MarshalAs(UnmanagedType.U1)] bool bDelExist, [MarshalAs(UnmanagedType.U1)] bool tipOpen)
    {
        if (pExcel == null) { return; }

        NetExcel_Save(pExcel, filePath, bDelExist, tipOpen);
    }

    /// <summary>
    /// 打开模板和模板对应的工作簿
    /// </summary>
    /// <param name="lpsTemplatePath"></param>
    /// <param name="bNeedSave"></param>
    internal static unsafe void OpenWorkbook(CNetExcelOperate* pExcel, char *lpsTemplatePath, [MarshalAs(UnmanagedType.U1)] bool bNeedSave)
    {
        if (pExcel == null) { return; }

        NetExcel_OpenWorkbook(pExcel, lpsTemplatePath, bNeedSave);
    }

    /// <summary>
    /// 打开Excel文件中的工作表
    /// </summary>
    /// <param name="strSheetHandle"></param>
    /// <param name="lpsWorkSheetName"></param>
    /// <returns></returns>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool OpenSheet(CNetExcelOperate* pExcel, char *strSheetHandle, char *lpsWorkSheetName)
    {
        if (pExcel == null) { return false; }

        return NetExcel_OpenSheet(pExcel, strSheetHandle, lpsWorkSheetName);
    }

    /// <summary>
    /// 设置激活的工作簿
    /// </summary>
    /// <param name="lNumber"></param>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SetAcitveSheet(CNetExcelOperate* pExcel, int lNumber)
    {
        if (pExcel == null) { return false; }

        return NetExcel_SetAcitveSheet(pExcel, lNumber);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SetAcitveSheet_Name(CNetExcelOperate* pExcel, char *strSheetName)
    {
        if (pExcel == null) { return false; }

        // Calls the char* overload of NetExcel_SetAcitveSheet, which picks the sheet by name
        // instead of by number.
        return NetExcel_SetAcitveSheet(pExcel, strSheetName);
    }

    /// <summary>
    /// 获取某号表的名称
    /// </summary>
    /// <param name="lNumber"></param>
    /// <param name="strSheetName"></param>
    /// <returns></returns>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GetSheetName_ByNumber(CNetExcelOperate* pExcel, int lNumber, char *strSheetName)
    {
        if (pExcel == null) { return false; }

        // strSheetName must have room for 260 wide characters, the size CopyToPathBuffer assumes.
        // A null Excel pointer returns false without touching the buffer.
        return NetExcel_GetSheetName(pExcel, lNumber, strSheetName);
    }

    /// <summary>
    /// 导出工作簿个数
    /// </summary>
    /// <returns>宏表或工作簿的数量</returns>
    internal static unsafe int GetSheetCount(CNetExcelOperate* pExcel)
    {
        if (pExcel == null) { return 0; }

        return NetExcel_GetSheetCount(pExcel);
    }

    /// <summary>
    /// 向当前文档末添加工作簿
    /// </summary>
    /// <param name="strSheetName"></param>
    internal static unsafe void AddSheet(CNetExcelOperate* pExcel, char *strSheetName)
    {
        if (pExcel == null) { return; }

        NetExcel_AddSheet(pExcel, strSheetName);
    }

    /// <summary>
    /// 关闭工作文档
    /// </summary>
    internal static unsafe void CloseWorkBook(CNetExcelOperate* pExcel)
    {
        if (pExcel == null) { return; }

        NetExcel_CloseWorkBook(pExcel);
    }

    /// <summary>
    /// 获取当前工作簿已用到的行
    /// </summary>
    /// <returns>当前工作簿已用到的行数</returns>
    internal static unsafe int GetRowCount(CNetExcelOperate* pExcel)
    {
        // Zero is the fallback for a null pointer, indistinguishable here from a sheet with no
        // used rows.
        if (pExcel == null) { return 0; }

        return NetExcel_GetRowCount(pExcel);
    }

    /// <summary>
    /// 获取一行里已用到的列
    /// </summary>
    /// <param name="row"></param>
    /// <returns></returns>
    internal static unsafe int GetColCount(CNetExcelOperate* pExcel, int row)
    {
        if (pExcel == null) { return 0; }

        return NetExcel_GetColCount(pExcel, row);
    }

    /// <summary>
    /// 复制
    /// </summary>
    internal static unsafe void Copy(CNetExcelOperate* pExcel)
    {
        if (pExcel == null) { return; }

        NetExcel_Copy(pExcel);
    }

    internal static unsafe void Copy_Cell(CNetExcelOperate* pExcel, int InsertRow, int InsertCol)
    {
        if (pExcel == null) { return; }

        NetExcel_Copy(pExcel, InsertRow, InsertCol);
    }

    /// <summary>
    /// 粘贴
    /// </summary>
    internal static unsafe void Paste(CNetExcelOperate* pExcel)
    {
        if (pExcel == null) { return; }

        NetExcel_Paste(pExcel);
    }

    /// <summary>
    /// 清空
    /// </summary>
    internal static unsafe void Clear(CNetExcelOperate* pExcel)
    {
        if (pExcel == null) { return; }

        NetExcel_Clear(pExcel);
    }

    /// <summary>
    /// 删除某行
    /// </summary>
    /// <param name="lCurRow"></param>
    internal static unsafe void Delete(CNetExcelOperate* pExcel, int lCurRow)
    {
        if (pExcel == null) { return; }

        NetExcel_Delete(pExcel, lCurRow);
    }

    /// <summary>
    /// 设定工作表名称
    /// </summary>
    /// <param name="strSheetName"></param>
    internal static unsafe void SetSheetName(CNetExcelOperate* pExcel, char *strSheetName)
    {
        if (pExcel == null) { return; }

        NetExcel_SetSheetName(pExcel, strSheetName);
    }

    /// <summary>
    /// 获得工作表的名称
    /// </summary>
    /// <returns></returns>
    internal static unsafe char *GetSheetName(CNetExcelOperate* pExcel)
    {
        if (pExcel == null) { return null; }

        // The returned buffer is newly allocated and must be released with Freetchar; a null Excel
        // pointer yields null.
        return NetExcel_GetSheetName(pExcel);
    }

    /// <summary>
    /// 设置浮点数精度
    /// </summary>
    /// <param name="nBit"></param>
    internal static unsafe void SetPrecision(CNetExcelOperate* pExcel, int nBit)
    {
        if (pExcel == null) { return; }

        NetExcel_SetPrecision(pExcel, nBit);
    }

    /// <summary>
    /// 设定字体风格
    /// </summary>
    /// <param name="strFontName"></param>
    /// <param name="nFontSize"></param>
    /// <param name="color"></param>
    internal static unsafe void SetFontStyle(CNetExcelOperate* pExcel, char *strFontName, int nFontSize, int color)
    {
        if (pExcel == null) { return; }

        // The signed color is reinterpreted as unsigned with the same bits, so -1 arrives as
        // 0xFFFFFFFF.
        NetExcel_SetFontStyle(pExcel, strFontName, nFontSize, (uint)color);
    }

    /// <summary>
    /// 设置字体是否要加粗
    /// </summary>
    /// <param name="bBold"></param>
    internal static unsafe void SetFontBold(CNetExcelOperate* pExcel, [MarshalAs(UnmanagedType.U1)] bool bBold)
    {
        if (pExcel == null) { return; }

        NetExcel_SetFontBold(pExcel, bBold);
    }

    /// <summary>
    /// 设置单元格格式为文本,进入表格前必须调用
    /// </summary>
    internal static unsafe void SetCellsFormatToText(CNetExcelOperate* pExcel)
    {
        if (pExcel == null) { return; }

        NetExcel_SetCellsFormatToText(pExcel);
    }

    /// <summary>
    /// 设置Excel单元格宽度
    /// </summary>
    /// <param name="lCol"></param>
    /// <param name="nWidth"></param>
    internal static unsafe void SetColumnWidth(CNetExcelOperate* pExcel, int lCol, int nWidth)
    {
        if (pExcel == null) { return; }

        NetExcel_SetColumnWidth(pExcel, lCol, nWidth);
    }

    /// <summary>
    /// 获取Excel某列单元格的宽度
    /// </summary>
    /// <param name="lCol"></param>
    /// <returns></returns>
    internal static unsafe int GetColumnWidth(CNetExcelOperate* pExcel, int lCol)
    {
        if (pExcel == null) { return 0; }

        return NetExcel_GetColumnWidth(pExcel, lCol);
    }

    /// <summary>
    /// 设置Excel某单元格的高度
    /// </summary>
    /// <param name="lRow"></param>
    /// <param name="dHigh"></param>
    internal static unsafe void SetRowHeight(CNetExcelOperate* pExcel, int lRow, double dHigh)
    {
        if (pExcel == null) { return; }

        NetExcel_SetRowHeight(pExcel, lRow, dHigh);
    }

    /// <summary>
    /// 获取Excel某单元格的高度
    /// </summary>
    /// <param name="lRow"></param>
    /// <returns></returns>
    internal static unsafe double GetRowHeight(CNetExcelOperate* pExcel, int lRow)
    {
        if (pExcel == null) { return 0.0; }

        return NetExcel_GetRowHeight(pExcel, lRow);
    }

    /// <summary>
    /// 设置表格文本的倾斜角度, 这是设置整个表格的倾斜角度
    /// </summary>
    /// <param name="bVertical"></param>
    /// <param name="nAngle"></param>
    internal static unsafe void SetTextStyle(CNetExcelOperate* pExcel, [MarshalAs(UnmanagedType.U1)] bool bVertical, short nAngle)
    {
        if (pExcel == null) { return; }

        NetExcel_SetTextStyle(pExcel, bVertical, nAngle);
    }

    /// <summary>
    /// 设定单元格水平对齐方式
    /// </summary>
    /// <param name="nH"></param>
    internal static unsafe void SetStyleDQ(CNetExcelOperate* pExcel, int nH)
    {
        if (pExcel == null) { return; }

        NetExcel_SetStyleDQ(pExcel, nH);
    }

    internal static unsafe void GetAcitveSelect(CNetExcelOperate* pExcel, int* lSRowId, int* Count)
    {
        if (pExcel == null) { return; }

        // Both out-pointers are passed straight through. With a null Excel pointer they are never
        // written, so they keep whatever the caller put there.
        NetExcel_GetAcitveSelect(pExcel, lSRowId, Count);
    }

    /// <summary>
    /// 选定一个范围
    /// </summary>
    /// <param name="lSRowId"></param>
    /// <param name="lSColId"></param>
    /// <param name="lERowId"></param>
    /// <param name="lEColId"></param>
    internal static unsafe void SelectRange(CNetExcelOperate* pExcel, int lSRowId, int lSColId, int lERowId, int lEColId)
    {
        if (pExcel == null) { return; }

        NetExcel_SelectRange(pExcel, lSRowId, lSColId, lERowId, lEColId);
    }

    /// <summary>
    /// 设置单元格自动换行
    /// </summary>
    /// <param name="bAutoChangeLine"></param>
    internal static unsafe void AutoChangeLine(CNetExcelOperate* pExcel, [MarshalAs(UnmanagedType.U1)] bool bAutoChangeLine)
    {
        if (pExcel == null) { return; }

        NetExcel_AutoChangeLine(pExcel, bAutoChangeLine);
    }

    /// <summary>
    /// 把几个单元格合并成一个
    /// </summary>
    internal static unsafe void ManyToOne(CNetExcelOperate* pExcel)
    {
        if (pExcel == null) { return; }

        NetExcel_ManyToOne(pExcel);
    }

    /// <summary>
    /// 把选中的单元格拆分成单独的单元格
    /// </summary>
    internal static unsafe void OneToMany(CNetExcelOperate* pExcel)
    {
        if (pExcel == null) { return; }

        NetExcel_OneToMany(pExcel);
    }

    /// <summary>
    /// 判断某个单元格是不是合并的
    /// </summary>
    /// <param name="lRowId"></param>
    /// <param name="lColId"></param>
    /// <returns>是否为合并单元格</returns>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsMerge(CNetExcelOperate* pExcel, int lRowId, int lColId)
    {
        if (pExcel == null) { return false; }

        return NetExcel_IsMerge(pExcel, lRowId, lColId);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GetMergeArea(CNetExcelOperate* pExcel, int lRowId, int lColId, int* lMaxRow, int* lMinRow, int* lMaxCol, int* lMinCol)
    {
        if (pExcel == null) { return false; }

        // With a null Excel pointer the four bound pointers are not written and the result is
        // false.
        return NetExcel_GetMergeArea(pExcel, lRowId, lColId, lMaxRow, lMinRow, lMaxCol, lMinCol);
    }

    /// <summary>
    /// 对选定的区域求和
    /// </summary>
    /// <returns>返回选定区域的和</returns>
    internal static unsafe double Sum(CNetExcelOperate* pExcel)
    {
        if (pExcel == null) { return 0.0; }

        return NetExcel_Sum(pExcel);
    }

    /// <summary>
    /// 给表格加边框
    /// </summary>
    /// <param name="bTop"></param>
    /// <param name="bBottom"></param>
    /// <param name="bLeft"></param>
    /// <param name="bRight"></param>
    /// <param name="bInsideH"></param>
    /// <param name="bInsideV"></param>
    /// <param name="lLineStyle"></param>
    /// <param name="weight"></param>
    /// <param name="color"></param>
    internal static unsafe void BorderAround(CNetExcelOperate* pExcel, [MarshalAs(UnmanagedType.U1)] bool bTop, [MarshalAs(UnmanagedType.U1)] bool bBottom, [MarshalAs(UnmanagedType.U1)] bool bLeft, [MarshalAs(UnmanagedType.U1)] bool bRight, [MarshalAs(UnmanagedType.U1)] bool bInsideH, [MarshalAs(UnmanagedType.U1)] bool bInsideV, int lLineStyle, int weight, int color)
    {
        if (pExcel == null) { return; }

        // lLineStyle and weight are cast to the JTXl enums purely by numeric value with no range
        // check, and color is reinterpreted as unsigned.
        NetExcel_BorderAround(pExcel, bTop, bBottom, bLeft, bRight, bInsideH, bInsideV, (CNetExcelOperate.JTXlLineStyle)lLineStyle, (CNetExcelOperate.JTXlBorderWeight)weight, (uint)color);
    }

    /// <summary>
    /// 设定单元格的颜色
    /// </summary>
    /// <param name="color"></param>
    internal static unsafe void SetBkColor_Excel(CNetExcelOperate* pExcel, int color)
    {
        if (pExcel == null) { return; }

        // The int becomes uint here and int again inside NetExcel_SetBkColor, so its bits reach
        // Color.FromArgb unchanged: 0x0000FF00 gives alpha 0 and green 255.
        NetExcel_SetBkColor(pExcel, (uint)color);
    }

    /// <summary>
    /// 给单元格赋公式
    /// </summary>
    /// <param name="strFormula"></param>
    internal static unsafe void SetFormula(CNetExcelOperate* pExcel, char *strFormula)
    {
        if (pExcel == null) { return; }

        NetExcel_SetFormula(pExcel, strFormula);
    }

    /// <summary>
    /// 插入一行
    /// </summary>
    /// <param name="lRowId"></param>
    internal static unsafe void InsertOneRow(CNetExcelOperate* pExcel, int lRowId)
    {
        if (pExcel == null) { return; }

        NetExcel_InsertOneRow(pExcel, lRowId);
    }

    /// <summary>
    /// 获取单元格Text
    /// </summary>
    /// <param name="lRowId"></param>
    /// <param name="lColId"></param>
    /// <returns></returns>
    internal static unsafe char *GetText(CNetExcelOperate* pExcel, int lRowId, int lColId)
    {
        if (pExcel == null) { return null; }

        // The caller owns the returned buffer and frees it with Freetchar; null comes back for a
        // null Excel pointer.
        return NetExcel_GetText(pExcel, lRowId, lColId);
    }

    /// <summary>
    /// 获取单元格Num
    /// </summary>
    /// <param name="lRowId"></param>
    /// <param name="lColId"></param>
    /// <returns></returns>
    internal static unsafe double GetNum(CNetExcelOperate* pExcel, int lRowId, int lColId)
    {
        if (pExcel == null) { return 0.0; }

        return NetExcel_GetNum(pExcel, lRowId, lColId);
    }

    /// <summary>
    /// 设置格式化信息
    /// </summary>
    /// <param name="format"></param>
    internal static unsafe void SetDataFormat(CNetExcelOperate* pExcel, char *format)
    {
        if (pExcel == null) { return; }

        NetExcel_SetDataFormat(pExcel, format);
    }

    /// <summary>
    /// 插入图片, 调用前需当前单元格处于激活
    /// </summary>
    /// <param name="strFilePath"></param>
    internal static unsafe void InsertPicture_Excel(CNetExcelOperate* pExcel, char *strFilePath)
    {
        if (pExcel == null) { return; }

        NetExcel_InsertPicture(pExcel, strFilePath);
    }
    #endregion

    #region Word方法实现
    internal static unsafe CNetWordOperate* CreateNetWord()
    {
        // Same four-byte layout as CreateNetExcel: the block holds only the GCHandle value that
        // GetWordOperate reads.
        var pWord = (CNetWordOperate*)@new(4U);
        // If ConstructNetWord throws, the flag stays false and the finally block deletes the raw
        // block.
        bool constructed = false;
        try
        {
            if (pWord != null)
            {
                var result = ConstructNetWord(pWord);
                constructed = true;
                return result;
            }
            else
            {
                CNetWordOperate* result = null;
                constructed = true;
                return result;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(pWord);
            }
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FreeNetWord(CNetWordOperate* pWord)
    {
        // A null pointer is accepted silently and still reports true.
        if (pWord != null)
        {
            // DestroyNetWord reads the handle from the block, so it runs before delete releases
            // that block.
            DestroyNetWord(pWord);
            delete(pWord);
        }

        return true;
    }

    /// <summary>
    /// 启动Word应用程序
    /// </summary>
    /// <param name="pWord"></param>
    /// <returns></returns>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ProcessStart_Word(CNetWordOperate* pWord)
    {
        if (pWord == null) { return false; }

        return NetWord_ProcessStart(pWord);
    }

    /// <summary>
    /// 新创建文档和工作簿
    /// </summary>
    internal static unsafe void AddNewWordbook(CNetWordOperate* pWord, char *lpWorkSheetName, char *lpsTemplatePath)
    {
        if (pWord == null) { return; }

        NetWord_AddNewWordbook(pWord, lpWorkSheetName, lpsTemplatePath);
    }

    /// <summary>
    /// 设置页眉
    /// </summary>
    /// <param name="strName"></param>
    internal static unsafe void SetHeaderName(CNetWordOperate* pWord, char *strName)
    {
        if (pWord == null) { return; }

        NetWord_SetHeaderName(pWord, strName);
    }

    /// <summary>
    /// 设置Word字体样式
    /// </summary>
    /// <param name="SzFontName">字体名</param>
    /// <param name="dFontSize">字体号数</param>
    /// <param name="bBold">是否加粗</param>
    internal static unsafe void SetFontStyle_Word(CNetWordOperate* pWord, char *SzFontName, double dFontSize, [MarshalAs(UnmanagedType.U1)] bool bBold, int color)
    {
        if (pWord == null) { return; }

        // The font size stays a double so fractional sizes pass through, and the color is
        // reinterpreted as unsigned with its bits kept.
        NetWord_SetFontStyle(pWord, SzFontName, dFontSize, bBold, (uint)color);
    }

    /// <summary>
    /// 写文本
    /// </summary>
    /// <param name="strText"></param>
    /// <param name="wd"></param>
    internal static unsafe void WriteText(CNetWordOperate* pWord, char *strText, int wd)
    {
        if (pWord == null) { return; }

        // wd is cast to the Word alignment enum by value, and NetWord_WriteText casts it again to
        // the NetOffice enum.
        NetWord_WriteText(pWord, strText, (CNetWordOperate.WdParagraphAlignment)wd);
    }

    /// <summary>
    /// 换行
    /// </summary>
    internal static unsafe void Wrap(CNetWordOperate* pWord)
    {
        if (pWord == null) { return; }

        NetWord_Wrap(pWord);
    }

    /// <summary>
    /// 创建表格
    /// </summary>
    /// <param name="nRow"></param>
    /// <param name="nColumn"></param>
    internal static unsafe void CreateTable(CNetWordOperate* pWord, int nRow, int nColumn)
    {
        if (pWord == null) { return; }

        NetWord_CreateTable(pWord, nRow, nColumn);
    }

    /// <summary>
    /// 设置表格行高
    /// </summary>
    /// <param name="nHeight"></param>
    /// <returns></returns>
    internal static unsafe int SetTableRowHeight(CNetWordOperate* pWord, int nRow, int nHeight)
    {
        // With no Word object the requested height is echoed back, so the caller sees the value it
        // asked for.
        if (pWord == null) { return nHeight; }

        return NetWord_SetTableRowHeight(pWord, nRow, nHeight);
    }

    /// <summary>
    /// 写表单元格文本
    /// </summary>
    /// <param name="nRow"></param>
    /// <param name="nColumn"></param>
    /// <param name="strText"></param>
    internal static unsafe void WriteCellText(CNetWordOperate* pWord, int nRow, int nColumn, char *strText, int wdPA)
    {
        if (pWord == null) { return; }

        NetWord_WriteCellText(pWord, nRow, nColumn, strText, (CNetWordOperate.WdParagraphAlignment)wdPA);
    }

    /// <summary>
    /// 合并几个表格为1个
    /// </summary>
    /// <param name="lSRowId"></param>
    /// <param name="lSColId"></param>
    /// <param name="lERowId"></param>
    /// <param name="lEColId"></param>
    internal static unsafe void TableManyToOne(CNetWordOperate* pWord, int lSRowId, int lSColId, int lERowId, int lEColId)
    {
        if (pWord == null) { return; }

        NetWord_TableManyToOne(pWord, lSRowId, lSColId, lERowId, lEColId);
    }

    /// <summary>
    /// 将表格分成几个部分
    /// </summary>
    /// <param name="nRows"></param>
    internal static unsafe void ConverToTableNextLine(CNetWordOperate* pWord, int nRows)
    {
        if (pWord == null) { return; }

        NetWord_ConverToTableNextLine(pWord, nRows);
    }

    /// <summary>
    /// 将表格分成几个部分
    /// </summary>
    internal static unsafe void ConverToTableNextLineOne(CNetWordOperate* pWord)
    {
        if (pWord == null) { return; }

        // Reaches the parameterless overload of NetWord_ConverToTableNextLine; the int overload is
        // reached through ConverToTableNextLine.
        NetWord_ConverToTableNextLine(pWord);
    }

    // 换页, 使用份当前的表格分成几个部分
    internal static unsafe void NextPage(CNetWordOperate* pWord)
    {
        if (pWord == null) { return; }

        NetWord_NextPage(pWord);
    }

    /// <summary>
    /// 换页, 增加跑道
    /// </summary>
    internal static unsafe void LastRunNextPage(CNetWordOperate* pWord)
    {
        if (pWord == null) { return; }

        NetWord_LastRunNextPage(pWord);
    }

    /// <summary>
    /// 插入图片
    /// </summary>
    /// <param name="strFilePath"></param>
    /// <param name="nPicWidth"></param>
    internal static unsafe void InsertPicture(CNetWordOperate* pWord, char *strFilePath, int nPicWidth)
    {
        if (pWord == null) { return; }

        // The file path goes through wchar_t_ToString, so a null path arrives at InsertPicture as
        // a null string.
        NetWord_InsertPicture(pWord, strFilePath, nPicWidth);
    }

    internal static unsafe int LastPictureHeight(CNetWordOperate* pWord)
    {
        // Without a Word object the fixed value 350 is returned in place of a measured height.
        if (pWord == null) { return 350; }

        return NetWord_LastPictureHeight(pWord);
    }

    /// <summary>
    /// 保存Word文档，保存的文件名为：FileName，如文件存在则将其覆盖
    /// </summary>
    /// <param name="SzFileName"></param>
    /// <param name="tipOpen"></param>
    internal static unsafe void Save_Word(CNetWordOperate* pWord, char *SzFileName, [MarshalAs(UnmanagedType.U1)] bool tipOpen)
    {
        if (pWord == null) { return; }

        NetWord_Save(pWord, SzFileName, tipOpen);
    }
    #endregion
    #endregion Methods
}
