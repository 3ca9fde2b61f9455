/*
 * Holds a font's name, height, color index and bold flag, and copies them onto an NPOI IFont in
 * ApplyTo. ToString joins the four values with '-'. Equals and GetHashCode compare that text, so
 * fonts with the same settings match. ParseSettings reads '-' separated text back by position into
 * the same four values.
 */
using NPOI.SS.UserModel;
using System;
using System.Runtime.CompilerServices;

namespace FontStyles
{
    internal class FontSettings
    {
        // スタイル
        private string fontStyle;
        private double fontSize;
        private short fontHColor;
        private bool bolded;

        // 以下コンストラクタ
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FontSettings()
        {
            this.FontName = "ＭＳ Ｐゴシック";
            // 15 * 16 = 240. NPOI's IFont.FontHeight counts twentieths of a point, so ApplyTo
            // writes a 12-point font by default.
            this.FontHeight = 15 * 16;
            this.Color = IndexedColors.Black.Index;
            this.IsBold = false;
        }

        // 以下関数
        // フォント適応
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplyTo(IFont p)
        {
            // A null font is skipped without error, and nothing is written.
            if (p == null) { return; }
            p.FontName = this.FontName;
            p.FontHeight = this.FontHeight;
            p.Color = this.Color;
            p.IsBold = this.IsBold;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ParseSettings(string s)
        {
            string[] k = s.Split('-');
            // Text is read only when it splits into exactly 15 pieces, and any other count leaves
            // all four values as they were. Only pieces 0 to 3 are used, in the order name,
            // height, color, bold.
            if( k.Length != 15 ) { return; } // ペーストされた文章がおかしい
            FontName = k[0];
            FontHeight = Convert.ToDouble( k[1] );
            Color = Convert.ToInt16( k[2] );
            IsBold = Convert.ToBoolean( k[3] );
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return string.Format( string.Format(
                "{0}-{1}-{2}-{3}",
                FontName, FontHeight,
                Color, IsBold
                )
                );
        }

        public override bool Equals(object o)
        {
            if (o == null) { return false; }
            // Any object whose ToString text matches counts as equal, regardless of its type.
            return o.ToString().Equals(this.ToString());
        }

        public override int GetHashCode()
        {
            // Hashes the same text that Equals compares, so fonts that compare equal get the same
            // hash.
            return ToString().GetHashCode();
        }

        // アクセサ
        public string FontName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.fontStyle; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.fontStyle = value; }
        }

        public double FontHeight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.fontSize; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.fontSize = value; }
        }

        // 文字色
        public short Color
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.fontHColor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.fontHColor = value; }
        }

        // 太字かどうか
        public bool IsBold
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.bolded; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.bolded = value; }
        }
    }
}
