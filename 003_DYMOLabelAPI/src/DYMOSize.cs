/*
 * Pairs a float width and height with scaling and offset operators, tolerant equality,
 * aspect-ratio fitting, an in-place swap of the two dimensions, and XML round-tripping. Outside
 * code sets the dimensions only at construction. SwitchCoords and Deserialize change an existing
 * instance, and the protected fields also let subclasses change it. The operators return new
 * sizes.
 */
using System;
using System.Xml;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// A Size Object representing an X and Y Value
    /// </summary>
    public class DYMOSize : IDYMOCloneable, IDYMOXMLSerializable
    {
        private const string SIZE = "Size";

        private const String WIDTH = "Width";
        private const String HEIGHT = "Height";

        protected float _width;
        protected float _height;

        #region Constructors
        public DYMOSize()
            : this(0, 0)
        {
        }

        public DYMOSize(float width, float height)
        {
            _width = width;
            _height = height;
        }
        #endregion Constructors

        #region Properties & Variables

        public float Width
        {
            get { return _width; }
            private set { _width = value; }
        }

        public float Height
        {
            get { return _height; }
            private set { _height = value; }
        }

        public override string ToString()
        {
            return String.Format("DYMOSize Width:{0}" +
                                 " Height:{1}",
                                 Width, Height);
        }

        public override bool Equals(object obj)
        {
            var isEqual = false;
            var other = obj as DYMOSize;
            if(other != null)
            {
                var range = 0.01f;
                if (Width.CloseEnough(other.Width, range) && Height.CloseEnough(other.Height, range))
                    isEqual = true;

            }

            return isEqual;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns the largest size with the aspect ratio of the size parameter that fits inside this size
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        public DYMOSize ScaleSizeToFit(DYMOSize size)
        {
            // Compares how much the candidate must shrink along each axis, and the axis with the
            // larger ratio limits the fit. For this 4x2 and a size of 8x2, 8/4 = 2 exceeds 2/2 =
            // 1, so the width stays 4 and the height becomes 2*4/8 = 1, giving 4x1.
            if (size.Width / Width > size.Height / Height)
            {
                // bounds is wider than the Image
                return new DYMOSize(Width, size.Height * Width / size.Width);
            }
            
            // bounds is taller than the image
            return new DYMOSize(size.Width * Height / size.Height, Height);
        }

        /// <summary>
        /// Switches this dimensions into a orientation (if this width and height are the reverse of our width and height.)
        /// </summary>
        public void SwitchCoords()
        {
            // Swaps width and height in place, so 3x5 becomes 5x3. A temporary keeps the old width
            // so it is not lost when Width is overwritten.
            var screenWidth = this.Width;
            var rawHeight = this.Height;
            this.Width = rawHeight;
            this.Height = screenWidth;
        }
        #endregion Properties & Variables

        #region Operator Overloads
        public static DYMOSize operator *(DYMOSize size, float factor)
        {
            return new DYMOSize(size.Width*factor, size.Height*factor);
        }

        /// <summary>
        /// Adds the same delta to both dimensions, so 4x2 + 1 gives 5x3. The minus overload
        /// subtracts in the same way, with no floor at zero.
        /// </summary>
        public static DYMOSize operator +(DYMOSize size, float delta)
        {
            return new DYMOSize(size.Width + delta, size.Height + delta);
        }

        public static DYMOSize operator -(DYMOSize size, float delta)
        {
            return new DYMOSize(size.Width - delta, size.Height - delta);
        }

        /// <summary>
        /// Treats the point as a per-axis offset: X is added to the width and Y to the height.
        /// </summary>
        public static DYMOSize operator +(DYMOSize size, DYMOPoint offset)
        {
            return new DYMOSize(size.Width + offset.X, size.Height + offset.Y);
        }

        public static DYMOSize operator -(DYMOSize size, DYMOPoint offset)
        {
            return new DYMOSize(size.Width - offset.X, size.Height - offset.Y);
        }

        #endregion Operator Overloads

        #region ICloneable
        public object Clone()
        {
            return new DYMOSize(Width, Height);
        }
        #endregion ICloneable

        #region Serialization

        public void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(SIZE);
            // Written in the invariant XML number format so Deserialize can read it in any
            // culture.
            writer.WriteElementString(WIDTH, XmlConvert.ToString(Width));
            writer.WriteElementString(HEIGHT, XmlConvert.ToString(Height));
            writer.WriteEndElement();
        }

        public void Deserialize(XmlReader reader)
        {
            reader.ReadStartElement(SIZE);
            // Read by position, width first, matching the order Serialize writes.
            Width = reader.ReadElementContentAsFloat();
            Height = reader.ReadElementContentAsFloat();
            reader.ReadEndElement();
        }

        #endregion Serialization
    }
}
