/// <summary>
/// The native Excel object handed to the host: its first 32 bits hold the GCHandle of the managed
/// NetOffice.IExcelOperate (read through ExcelOperateRoot).
/// </summary>
internal struct CNetExcelOperate
{
    public int handle;

    //border线的类型，取值同NetOffice.JTXlLineStyle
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

    //border线的宽度，取值同NetOffice.JTXlBorderWeight
    public enum JTXlBorderWeight
    {
        xlHairline = 1,
        xlMedium = -4138,
        xlThick = 4,
        xlThin = 2
    }
}

/// <summary>
/// The native Word object: its first 32 bits hold the GCHandle of the managed
/// NetOffice.IWordOperate (read through WordOperateRoot).
/// </summary>
internal struct CNetWordOperate
{
    public int handle;

    //对齐方式，取值同NetOffice.WdParagraphAlignment
    public enum WdParagraphAlignment
    {
        wdAlignParagraphLeft = 0,
        wdAlignParagraphCenter = 1,
        wdAlignParagraphRight = 2,
        wdAlignParagraphJustify = 3,
        wdAlignParagraphDistribute = 4,
        wdAlignParagraphJustifyMed = 5,
        wdAlignParagraphJustifyHi = 7,
        wdAlignParagraphJustifyLow = 8,
        wdAlignParagraphThaiJustify = 9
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
