using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ClipboardTable
{
    internal class ClipboardReader
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string[,] ReadClipboard()
        {
            try
            {
                // タブ区切りのテキストのみ受付
                string p = Clipboard.GetText();
                // Only plain text is read. An empty clipboard gives null rather than an empty
                // table.
                if (string.IsNullOrEmpty(p)) { return null; }

                // Only the line breaks at the end of the block are dropped: a trailing newline
                // would otherwise add an empty last row, and tabs of empty edge cells stay.
                string[] s = p.TrimEnd('\r', '\n').Split('\n'); // Enter区切り取得
                string[] k = CleanLine(s[0]).Split('\t'); // 1行目のタブ区切りを全て取る

                // The width comes from the first row alone. Extra fields in later rows are
                // ignored, and a row with fewer fields gets empty cells at its end.
                int e, b;
                e = s.Length; b = k.Length; // 縦と横のセルの大きさ取得
                string[,] T = new string[e, b];
                for (int i = 0; i < e; i++)
                {
                    string[] o = CleanLine(s[i]).Split('\t');
                    for (int j = 0; j < b; j++)
                    {
                        T[i, j] = j < o.Length ? o[j] : "";
                    }
                }
                return T;
            }
            catch (SystemException) // エラーはここ
            {
                return null;
            }
        }

        // 改行を除く。連続するタブはその間の空のセルとして残す
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string CleanLine(string m)
        {
            bool flag;
            string tmp;
            int i;
            char c;

            // Every tab is kept, so an empty cell between two tabs stays in its column. For
            // example, "a\t\tb" gives "a", "" and "b".
            flag = false; tmp = "";

            for (i = 0; i < m.Length; i++)
            {
                c = m[i];
                if (c == '\r') { continue; }
                if (c == '\t')
                {
                    flag = true;
                }
                else
                {
                    flag = false;
                }
                tmp += c.ToString();
            }

            // A single trailing tab is removed so it does not produce an extra empty column.
            if (tmp.Length > 0 && tmp[tmp.Length - 1] == '\t')
            {
                tmp = tmp.Substring(0, tmp.Length - 1);
            }

            return tmp;
        }
    }
}
