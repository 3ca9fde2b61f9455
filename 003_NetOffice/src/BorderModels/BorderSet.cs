/*
 * Holds the four edge flags of a cell border, compared by value, so AddBorderedRange can use them
 * as a dictionary key. Equals and GetHashCode both work on the ToString output, which keeps them
 * consistent.
 */
using System;

namespace BorderModels
{
    internal class BorderSet
    {
        public bool Left;
        public bool Top;
        public bool Right;
        public bool Bottom;

        public bool IsSameAs(BorderSet o)
        {
            if (o.Left == this.Left
            && o.Top == this.Top
            && o.Right == this.Right
            && o.Bottom == this.Bottom)
                return true;
            return false;
        }

        public override bool Equals(object o)
        {
            if (o == null) return false;

            // Any object whose string form matches counts as equal, whatever its type.
            return o.ToString().Equals(this.ToString());
        }

        public override string ToString()
        {
            return string.Format
                (Q9G4CnsSl2tKJ0atx1.ResourceLookup.CfT2MmjOUo(106),
                Left, Top, Right, Bottom);
        }

        public override int GetHashCode()
        {
            return this.ToString().GetHashCode();
        }
    }
}
