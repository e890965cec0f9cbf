using System;
using System.Xml;
using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI.Interfaces;




namespace DYMO.LabelAPI
{
    /// <summary>
    ///  Abstraction for shape objects (like lines, rectangles and ellipses).
    /// </summary>
    public abstract class BaseShapeObject: BaseLabelObject, IBaseShapeObject
    {
        private const string STROKE_WIDTH = "StrokeWidth";
        private const string DASH_PATTERN = "DashPattern";
        /// <summary>
        /// The stroke width defaults to 1. Zero is accepted; negative values are not.
        /// </summary>
        private float _strokeWidth = 1;
        private EDashPattern _dashPattern;

        public BaseShapeObject() { }

        public BaseShapeObject(string name, ObjectLayout layout)
        {
            Name = name;
            Layout = layout;
        }

        public abstract override object Clone();

        /// <summary>
        ///  Gets or sets the line width for this object.
        /// </summary>
        public virtual float StrokeWidth
        {
            get
            {
                return _strokeWidth;
            }

            set
            {
                // Validated before the equality check, so a negative value always throws,
                // including one read from XML.
                if (value < 0)
                {
                    throw new ArgumentException("StrokeWidth cannot be a negative value");
                }

                if (value != _strokeWidth)
                {
                    _strokeWidth = value;
                    OnContentChanged(null, STROKE_WIDTH);
                }
            }
        }

        /// <summary>
        ///  Gets or sets the dash pattern for this object.
        /// </summary>
        public virtual EDashPattern DashPattern
        {
            get
            {
                return _dashPattern;
            }

            set
            {
                if (value != _dashPattern)
                {
                    _dashPattern = value;
                    OnContentChanged(null, DASH_PATTERN);
                }
            }
        }

        /// <summary>
        ///  Implements the cloning for part of this branch of the class tree.
        /// </summary>
        /// <param name="other"></param>
        protected override void CloneHelper(BaseLabelObject other)
        {
            base.CloneHelper(other);

            // Throws InvalidCastException if other is not a BaseShapeObject.
            BaseShapeObject b = (BaseShapeObject)other;
            b.StrokeWidth = StrokeWidth;
            b.DashPattern = DashPattern;
        }

        /// <summary>
        /// Tests another object to see if it is equal to this object by comparing their data.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            BaseShapeObject otherlabelobject = obj as BaseShapeObject;
            // When obj is not a BaseShapeObject, the base comparison alone decides.
            bool isEqual = base.Equals(obj);

            if (otherlabelobject != null)
            {
                if (isEqual)
                {
                    if (!StrokeWidth.Equals(otherlabelobject.StrokeWidth) ||
                        !DashPattern.Equals(otherlabelobject.DashPattern))
                    {
                        isEqual = false;
                    }
                }
            }

            return isEqual;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region XmlSerialization

        protected override void WriteProperties(XmlWriter writer)
        {
            base.WriteProperties(writer);
            // Written after all base properties. ReadProperties reads them back in the same order.
            writer.WriteElementString(STROKE_WIDTH, XmlConvert.ToString(StrokeWidth));
            writer.WriteElementString(DASH_PATTERN, DashPattern.ToString());
        }

        protected override void ReadProperties(XmlReader reader)
        {
            base.ReadProperties(reader);
            StrokeWidth = reader.ReadElementContentAsFloat();
            DashPattern = (EDashPattern)Enum.Parse(typeof(EDashPattern), reader.ReadElementContentAsString());
        }

        #endregion
    }
}
