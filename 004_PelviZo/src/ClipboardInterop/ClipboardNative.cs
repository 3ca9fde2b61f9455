using System.Windows.Forms;

namespace ClipboardInterop
{
    /// <summary>
    /// 剪贴板文本读写
    /// </summary>
    internal static class ClipboardNative
    {
        //Unicode文本格式
        const uint CF_UNICODETEXT = 13;

        public static void SetClipboardText(string text)
        {
            if (string.IsNullOrEmpty(text)) Clipboard.Clear();
            else Clipboard.SetText(text, TextDataFormat.UnicodeText);
        }

        //按格式读取文本，13为Unicode文本，其他为普通文本
        public static string GetClipboardText(uint format)
        {
            return Clipboard.GetText(format == CF_UNICODETEXT ? TextDataFormat.UnicodeText : TextDataFormat.Text);
        }
    }
}
