/*
 * Pairs one CellFormat with the set of cell positions that share it. The set relies on
 * CellLocation's text-based equality, so a given row and column is held only once. ToString gives
 * a short summary: the cell count, the first and last positions in the set's enumeration order,
 * and then the format text.
 */
using CellFormats;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using SheetCells;

namespace CellSelection
{
    internal class CellSelectionModel
    {
        private CellFormat format;
        private HashSet<CellLocation> cells;

        public CellFormat Format
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.format; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.format = value; }
        }

        public HashSet<CellLocation> Cells
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.cells; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.cells = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool RemoveCell(CellLocation p)
        {
            // Returns false when the position is not in the set. A location with the same row and
            // column but another Sheet still matches and is removed.
            return Cells.Remove(p);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            StringBuilder v = new StringBuilder();
            v.Append(string.Format(
                "!{0}!",
                Cells.Count
                ));
            int tmp = 0;
            foreach (CellLocation p in Cells)
            {
                // Only the first and last enumerated cells are written, and a single cell is
                // written once. HashSet order is not sorted, so these need not be the top-left and
                // bottom-right cells. For example, three cells give "!3!!r-c!!r-c!-" followed by
                // the format text.
                if (tmp == 0 || tmp == Cells.Count - 1)
                {
                    v.Append(string.Format(
                    "!{0}-{1}!",
                    p.Row, p.Column
                    ));
                }
                tmp++;
            }
            return string.Format(
                "" + v.ToString() + "-" + Format.ToString()
                );
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        // コンストラクタ
        public CellSelectionModel()
        {
            this.format = new CellFormat();
            this.cells = new HashSet<CellLocation>();
        }
    }
}
