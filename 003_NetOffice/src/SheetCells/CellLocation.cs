/*
 * A sheet position given by row and column. Equality and hashing both use the text "Row-Column-",
 * so two locations on different sheets but with the same row and column are equal.
 */
using System.Runtime.CompilerServices;
using NPOI.SS.UserModel;

namespace SheetCells
{
    internal struct CellLocation
    {
        public int Row;
        public int Column;
        public ISheet Sheet;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CellLocation(int value1, int value2, ISheet value3)
        {
            // Arguments are row, column, then sheet.
            this.Row = value1; this.Column = value2; this.Sheet = value3;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return string.Format(
                "{0}-{1}-",
                Row, Column
                );
        }
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }
        public override bool Equals(object o)
        {
            if (o == null) { return false; }
            return o.ToString().Equals(this.ToString());
        }
    }
}
