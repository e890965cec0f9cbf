/*
 * Framework-side object and value types: LabelObject keeps the runtime object it wraps and reads
 * Name from it, while Color and Rect are value holders set only in their constructors (private
 * setters). Both value types convert to and from the WPF System.Windows.Media.Color and
 * System.Windows.Rect types through internal members.
 */
using System.Runtime.InteropServices;

namespace DYMO.Label.Framework
{
    /// <summary>
    /// Base of the label objects: the framework face of a runtime label object. Objects with no
    /// wrapper of their own (address, barcode, circular text...) are wrapped by this class.
    /// </summary>
    [WrappedType(typeof(CALROREX.Runtime.LabelObject))]
    public class LabelObject : ILabelObject
    {
        /// <summary>
        /// Readonly, so a wrapper stays bound to one runtime object; Name is read from it on every
        /// call.
        /// </summary>
        private readonly CALROREX.Runtime.LabelObject _runtimeObject;

        internal CALROREX.Runtime.LabelObject RuntimeObject { get { return _runtimeObject; } }

        /// <summary>
        /// Internal, so only this assembly creates wrappers around runtime objects.
        /// </summary>
        internal LabelObject(CALROREX.Runtime.LabelObject runtimeObject)
        {
            _runtimeObject = runtimeObject;
        }

        public string Name { get { return _runtimeObject.Name; } }
    }

    [Guid("0F3C6A2E-5B7D-4E1A-9C84-2D6E8B1F4A37"), ComVisible(true), ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class Color : IColor
    {
        /// <summary>
        /// The three-byte form makes an opaque color: Color(255, 0, 0) gives A = 255, R = 255, G =
        /// 0, B = 0.
        /// </summary>
        public Color(byte r, byte g, byte b)
            : this(255, r, g, b)
        {
        }

        public Color(byte a, byte r, byte g, byte b)
        {
            A = a;
            R = r;
            G = g;
            B = b;
        }

        internal Color(System.Windows.Media.Color color)
            : this(color.A, color.R, color.G, color.B)
        {
        }

        /// <summary>
        /// Accepts any IColor, not only this class.
        /// </summary>
        internal static System.Windows.Media.Color ToColor(IColor color)
        {
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        public byte A { get; private set; }
        public byte R { get; private set; }
        public byte G { get; private set; }
        public byte B { get; private set; }
    }

    [Guid("7D2B9E41-3A6C-4F58-B0D2-91E4C7A35F62"), ComVisible(true), ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class Rect : IRect
    {
        public Rect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        internal Rect(System.Windows.Rect rect)
            : this(rect.X, rect.Y, rect.Width, rect.Height)
        {
        }

        /// <summary>
        /// System.Windows.Rect throws ArgumentException for a negative width or height, so ToRect
        /// does too.
        /// </summary>
        internal static System.Windows.Rect ToRect(IRect rect)
        {
            return new System.Windows.Rect(rect.X, rect.Y, rect.Width, rect.Height);
        }

        public double X { get; private set; }
        public double Y { get; private set; }
        public double Width { get; private set; }
        public double Height { get; private set; }
    }
}
