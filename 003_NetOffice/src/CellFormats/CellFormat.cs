/*
 * Holds one cell's display settings and writes them onto an NPOI ICellStyle through ApplyTo. The
 * settings are the data format index, font, alignment, wrap, rotation, each side's border color
 * and style, and the fill color. The same values also go through text: ToString joins them with
 * '-', ParseSettings reads '-' separated pieces back by position, and Clone uses that round trip.
 * Equals and GetHashCode both compare that text, so formats are matched by their settings rather
 * than by reference. The font lives in a FontSettings object, and ApplyTo does not write it.
 */
using FontStyles;
using NPOI.SS.UserModel;
using System;
using System.Runtime.CompilerServices;

namespace CellFormats
{
    // スタイルだけしか含まれていないのでシートの大きさのような情報は保存できないことに注意
    internal class CellFormat
    {
        // フォント
        private FontSettings fontStyle;
        // データ形式
        private short format;

        // 縦横文字位置
        private VerticalAlignment v;
        private HorizontalAlignment h;

        // 折り返し
        private bool wrapped;
        // 回転
        private short rotation;

        // 境界線の色
        private short bottomc, topc, leftc, rightc;
        // 境界線の種類
        private BorderStyle bottoms, tops, lefts, rights;

        // 背景色
        private short bgColor;

        // 以下コンストラクタ
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CellFormat()
        {
            // A fresh FontSettings is created, so Font is not null on a new object. Format, wrap,
            // rotation and all border colors and styles are left at their zero defaults.
            fontStyle = new FontSettings();
            // ApplyTo treats Black as "no solid fill", so a new format writes no fill pattern
            // until FillForegroundColor is changed.
            FillForegroundColor = IndexedColors.Black.Index;
            VerticalAlignment = VerticalAlignment.Center;
            Alignment = HorizontalAlignment.Center;
        }

        // 以下関数
        // style反映関数
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplyTo(ICellStyle p)
        {
            // A null style is skipped without error, and nothing is written.
            if (p == null) { return; }

            // Only the style's own fields are set here; the font has to be applied separately,
            // through FontSettings.ApplyTo on an IFont.
            p.DataFormat = this.DataFormat; // データ形式（Excelの「書式 > セル > 表示形式」から選べるやつ）
            p.VerticalAlignment = this.VerticalAlignment; // 縦位置揃え
            p.Alignment = this.Alignment; // 横位置揃え
            p.WrapText = this.WrapText; // 条件により折り返す
            p.Rotation = this.Rotation; // 回転

            p.BottomBorderColor = this.BottomBorderColor; // 下境界線の色
            p.TopBorderColor = this.TopBorderColor;
            p.RightBorderColor = this.RightBorderColor;
            p.LeftBorderColor = this.LeftBorderColor;

            p.BorderBottom = this.BorderBottom; // 下境界線の種類
            p.BorderTop = this.BorderTop;
            p.BorderRight = this.BorderRight;
            p.BorderLeft = this.BorderLeft;

            // 背景色
            p.FillForegroundColor = this.FillForegroundColor;
            // 完全な黒色のセルは作らないように保つ
            if( IndexedColors.Black.Index != this.FillForegroundColor )
            {
                // When the fill color is the default Black, FillPattern on p is left untouched and
                // keeps whatever pattern p already had. For example, setting FillForegroundColor
                // to IndexedColors.Yellow.Index gives a solid yellow fill, while leaving it at
                // Black sets only the color.
                p.FillPattern = FillPattern.SolidForeground;
            }
        }

        // アクセサ
        // DataFormat
        public short DataFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.format; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.format = value; }
        }

        // フォントスタイル
        public FontSettings Font
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return fontStyle; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.fontStyle = value; }
        }

        // 縦中央寄せなどの縦位置
        public VerticalAlignment VerticalAlignment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.v; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.v = value; }
        }

        // 横の字の並び方
        public HorizontalAlignment Alignment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.h; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.h = value; }
        }

        // 折り返し
        public bool WrapText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.wrapped; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.wrapped = value; }
        }

        // 角度
        public short Rotation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.rotation; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.rotation = value; }
        }

        // 以下４つは各境界線ごとの色を決めることができる
        public short BottomBorderColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.bottomc; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.bottomc = value; }
        }

        // こちらはセルの上側の色を決める
        public short TopBorderColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.topc; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.topc = value; }
        }

        public short RightBorderColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.rightc; } // 右
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.rightc = value; }
        }

        public short LeftBorderColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.leftc; } // 左
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.leftc = value; }
        }

        // 以下４つは各境界線の種類を決める
        // NPOI.SS.UserModel.BorderStyleの項目を見てね
        public BorderStyle BorderBottom
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.bottoms; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.bottoms = value; }
        }

        public BorderStyle BorderTop
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.tops; } // 上
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.tops = value; }
        }

        public BorderStyle BorderRight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.rights; } // 右
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.rights = value; }
        }

        public BorderStyle BorderLeft
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.lefts; } // 左
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.lefts = value; }
        }

        // 背景色のindex
        // 色のindexはNPOI.SS.UserModel.IndexedColorsで定められているのです
        public short FillForegroundColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.bgColor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.bgColor = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CellFormat Clone()
        {
            CellFormat p = new CellFormat();
            // The copy is made by writing this object out with ToString and reading it back into a
            // default CellFormat. Anything ParseSettings does not take from that text keeps the
            // constructor default.
            p.ParseSettings(ToString());
            return p;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ParseSettings(string s)
        {
            // Pieces are positional: 0 is the data format and 1 the font text. 2 and 3 are
            // vertical and horizontal alignment, 4 is wrap and 5 is rotation. 6 to 9 are the
            // border colors in the order bottom, top, right, left, 10 to 13 are the border styles
            // in the same order, and 14 is the fill color.
            string[] k = s.Split('-');
            // Any other count leaves every property unchanged, so a wrongly shaped string is
            // ignored rather than partly applied. Because '-' is the separator, a value whose own
            // text contains '-' adds pieces and changes the count.
            if (k.Length != 15) { return; }

            // Convert.ToInt16 throws on text that is not a number or is outside the short range.
            // Nothing here catches that, so properties set before the failing piece keep their new
            // values.
            DataFormat = Convert.ToInt16(k[0]);
            Font.ParseSettings(k[1]);
            // Enums are cast from their numeric text, matching the (int) casts in ToString, so
            // they are stored by number, not by name.
            VerticalAlignment = (VerticalAlignment)Convert.ToInt16(k[2]);
            Alignment = (HorizontalAlignment)Convert.ToInt16(k[3]);
            // Convert.ToBoolean accepts "True" or "False" in any letter case, which covers how
            // ToString prints a bool.
            WrapText = Convert.ToBoolean(k[4]);

            Rotation = Convert.ToInt16(k[5]);
            BottomBorderColor = Convert.ToInt16(k[6]);
            TopBorderColor = Convert.ToInt16(k[7]);
            RightBorderColor = Convert.ToInt16(k[8]);
            LeftBorderColor = Convert.ToInt16(k[9]);

            // Border styles are read as Int32 while the other fields use Int16. Either way, the
            // cast yields the enum member with that number.
            BorderBottom = (BorderStyle)Convert.ToInt32(k[10]);
            BorderTop = (BorderStyle)Convert.ToInt32(k[11]);
            BorderRight = (BorderStyle)Convert.ToInt32(k[12]);
            BorderLeft = (BorderStyle)Convert.ToInt32(k[13]);

            FillForegroundColor = Convert.ToInt16(k[14]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Writes the values in the order ParseSettings reads them, with the font inserted
            // through its own ToString. Enums are written as numbers and bools as True or False.
            return string.Format(string.Format(
                "{0}-{1}-{2}-{3}-",
                DataFormat, Font,
                (int)VerticalAlignment, (int)Alignment
                ) + string.Format(
                "{0}-{1}-",
                WrapText, Rotation
                ) + string.Format(
                "{0}-{1}-{2}-{3}-",
                BottomBorderColor, TopBorderColor, RightBorderColor, LeftBorderColor
                ) + string.Format(
                "{0}-{1}-{2}-{3}-",
                (int)BorderBottom, (int)BorderTop, (int)BorderRight, (int)BorderLeft
                ) + string.Format(
                "{0}",
                FillForegroundColor
                )
                );
        }
        public override bool Equals(object o)
        {
            if (o == null) { return false; }
            // Any object whose ToString text matches counts as equal, even one of another type.
            // ToString has to cover every setting for equality to be exact.
            return o.ToString().Equals(this.ToString());
        }

        public override int GetHashCode()
        {
            // Hashing the same text keeps GetHashCode consistent with Equals: two formats that
            // compare equal give the same hash, which HashSet and Dictionary rely on.
            return ToString().GetHashCode();
        }
    }
}
