/*
 * A value type holding four edge widths as doubles, with constructors for separate edges or one
 * uniform value. Equality compares all four edges with exact double comparison, and Equals reuses
 * the == operator.
 */
namespace DYMO.CALROREX.Runtime
{
    public struct Thickness
    {
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }

        public Thickness(double left, double top, double right, double bottom)
            : this()
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public Thickness(double value)
            : this()
        {
            Left = value;
            Top = value;
            Right = value;
            Bottom = value;
        }

        public static bool operator ==(Thickness t1, Thickness t2)
        {
            return (t1.Left == t2.Left) && (t1.Top == t2.Top) && (t1.Right == t2.Right) && (t1.Bottom == t2.Bottom);
        }

        public static bool operator !=(Thickness t1, Thickness t2)
        {
            return !(t1 == t2);
        }

        public override bool Equals(object other)
        {
            // Anything that is not a Thickness, including null, compares unequal.
            return (other is Thickness) && (this == (Thickness)other);
        }

        public override int GetHashCode()
        {
            // XOR of the four edge hashes: equal thicknesses have equal edges, so they get equal
            // hashes.
            return Left.GetHashCode() ^ Top.GetHashCode() ^ Right.GetHashCode() ^ Bottom.GetHashCode();
        }
    }
}
