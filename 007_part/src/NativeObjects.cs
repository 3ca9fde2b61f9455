/// <summary>
/// The native Excel object handed to the host: its first 32 bits hold the GCHandle of the managed
/// NetOffice.IExcelOperate (read through ExcelOperateRoot).
/// </summary>
internal struct CNetExcelOperate
{
    public int handle;

    //border线的类型，取值来自NetOffice.JTXlLineStyle
    public enum JTXlLineStyle
    {
        xlContinuous = (int)NetOffice.JTXlLineStyle.xlContinuous,
        xlDash = (int)NetOffice.JTXlLineStyle.xlDash,
        xlDashDot = (int)NetOffice.JTXlLineStyle.xlDashDot,
        xlDashDotDot = (int)NetOffice.JTXlLineStyle.xlDashDotDot,
        xlDot = (int)NetOffice.JTXlLineStyle.xlDot,
        xlDouble = (int)NetOffice.JTXlLineStyle.xlDouble,
        xlSlantDashDot = (int)NetOffice.JTXlLineStyle.xlSlantDashDot,
        xlLineStyleNone = (int)NetOffice.JTXlLineStyle.xlLineStyleNone
    }

    //border线的宽度，取值来自NetOffice.JTXlBorderWeight
    public enum JTXlBorderWeight
    {
        xlHairline = (int)NetOffice.JTXlBorderWeight.xlHairline,
        xlMedium = (int)NetOffice.JTXlBorderWeight.xlMedium,
        xlThick = (int)NetOffice.JTXlBorderWeight.xlThick,
        xlThin = (int)NetOffice.JTXlBorderWeight.xlThin
    }
}

/// <summary>
/// The native Word object: its first 32 bits hold the GCHandle of the managed
/// NetOffice.IWordOperate (read through WordOperateRoot).
/// </summary>
internal struct CNetWordOperate
{
    public int handle;

    //对齐方式，取值来自NetOffice.WdParagraphAlignment
    public enum WdParagraphAlignment
    {
        wdAlignParagraphLeft = (int)NetOffice.WdParagraphAlignment.wdAlignParagraphLeft,
        wdAlignParagraphCenter = (int)NetOffice.WdParagraphAlignment.wdAlignParagraphCenter,
        wdAlignParagraphRight = (int)NetOffice.WdParagraphAlignment.wdAlignParagraphRight,
        wdAlignParagraphJustify = (int)NetOffice.WdParagraphAlignment.wdAlignParagraphJustify,
        wdAlignParagraphDistribute = (int)NetOffice.WdParagraphAlignment.wdAlignParagraphDistribute,
        wdAlignParagraphJustifyMed = (int)NetOffice.WdParagraphAlignment.wdAlignParagraphJustifyMed,
        wdAlignParagraphJustifyHi = (int)NetOffice.WdParagraphAlignment.wdAlignParagraphJustifyHi,
        wdAlignParagraphJustifyLow = (int)NetOffice.WdParagraphAlignment.wdAlignParagraphJustifyLow,
        wdAlignParagraphThaiJustify = (int)NetOffice.WdParagraphAlignment.wdAlignParagraphThaiJustify
    }
}

/// <summary>The GCHandle slot at the start of a CNetExcelOperate.</summary>
internal struct ExcelOperateRoot
{
    public int handle;
}

/// <summary>The GCHandle slot at the start of a CNetWordOperate.</summary>
internal struct WordOperateRoot
{
    public int handle;
}

/// <summary>A caller's buffer of 260 UTF-16 characters (a Windows path).</summary>
internal unsafe struct WidePathBuffer
{
    public fixed char chars[260];
}
