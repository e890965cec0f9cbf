/*
 * Holds four edge widths (left, top, right and bottom) that raise property-change notifications
 * through BasePropertyNotify only when a value actually changes. Constructors take one value for
 * all sides, a horizontal and vertical pair, or all four. XML round-trips through one element
 * carrying four attributes. Equals compares exact float values.
 */
using System;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.MVVM;

namespace DYMO.LabelAPI
{
    public class DYMOThickness : BasePropertyNotify, IDYMOCloneable, IDYMOXMLSerializable
    {
        private const String XML_ROOT = "DYMOThickness";
        private const string XML_LEFT = "Left";
        private const string XML_TOP = "Top";
        private const string XML_RIGHT = "Right";
        private const string XML_BOTTOM = "Bottom";

        private float _left;
        private float _top;
        private float _right;
        private float _bottom;

        #region Properties & Variables
        public float Left
        {
            get { return _left; }
            set
            {
                // The inequality check stops notifications when the new value equals the old one.
                // The XML constant doubles as the property name because both read Left, and the
                // other three setters follow the same pattern.
                if (_left != value)
                {
                    _left = value;
                    OnPropertyChanged(DYMOThickness.XML_LEFT);
                }
            }
        }

        public float Top
        {
            get { return _top; }
            set
            {
                if (_top != value)
                {
                    _top = value;
                    OnPropertyChanged(DYMOThickness.XML_TOP);
                }
            }
        }

        public float Right
        {
            get { return _right; }
            set
            {
                if (_right != value)
                {
                    _right = value;
                    OnPropertyChanged(DYMOThickness.XML_RIGHT);
                }
            }
        }

        public float Bottom
        {
            get { return _bottom; }
            set
            {
                if (_bottom != value)
                {
                    _bottom = value;
                    OnPropertyChanged(DYMOThickness.XML_BOTTOM);
                }
            }
        }
        #endregion Properties & Variables

        public DYMOThickness()
            : this(0)
        {
        }

        public DYMOThickness(float allSides)
            : this(allSides, allSides)
        {
        }

        /// <summary>
        /// Left and right share the first value, and top and bottom share the second, so (2, 5)
        /// gives 2, 5, 2, 5.
        /// </summary>
        public DYMOThickness(float leftRight, float topBottom)
            : this(leftRight, topBottom, leftRight, topBottom)
        {
        }

        public DYMOThickness(float left, float top, float right, float bottom)
        {
            // Values are assigned through the setters, so a non-zero side raises a notification
            // during construction. A zero side matches the field default and raises none.
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var other = obj as DYMOThickness;
            if (other == null)
            {
                return false;
            }

            // The comparison is exact, with no tolerance unlike the point and size types, so
            // values that differ only by rounding are unequal.
            var isEqual = this.Left == other.Left && this.Top == other.Top && this.Right == other.Right &&
                          this.Bottom == other.Bottom;

            return isEqual;
        }

        #region ICloneable Members

        public object Clone()
        {
            DYMOThickness clone = new DYMOThickness(Left, Top, Right, Bottom);
            return clone;
        }

        #endregion

        #region Serialization
        /// <summary>
        /// Written as one empty element carrying four attributes, in the invariant XML number
        /// format.
        /// </summary>
        public void Serialize(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement(XML_ROOT);
            writer.WriteAttributeString(DYMOThickness.XML_LEFT, System.Xml.XmlConvert.ToString(Left));
            writer.WriteAttributeString(DYMOThickness.XML_TOP, System.Xml.XmlConvert.ToString(Top));
            writer.WriteAttributeString(DYMOThickness.XML_RIGHT, System.Xml.XmlConvert.ToString(Right));
            writer.WriteAttributeString(DYMOThickness.XML_BOTTOM, System.Xml.XmlConvert.ToString(Bottom));
            writer.WriteEndElement();
        }

        public void Deserialize(System.Xml.XmlReader reader)
        {
            // All four attributes are read from the current start element before the reader moves.
            // A missing attribute makes Single.Parse throw, and the text is parsed with the
            // current culture.
            Left = Single.Parse(reader.GetAttribute(DYMOThickness.XML_LEFT));
            Top = Single.Parse(reader.GetAttribute(DYMOThickness.XML_TOP));
            Right = Single.Parse(reader.GetAttribute(DYMOThickness.XML_RIGHT));
            Bottom = Single.Parse(reader.GetAttribute(DYMOThickness.XML_BOTTOM));
            // Read moves the reader past the empty element, so the caller continues at the next
            // node.
            reader.Read();
        }
        #endregion Serialization
    }
}
