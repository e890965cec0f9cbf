using System;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Resources.Localization;
using System.Xml;

namespace DYMO.LabelAPI
{
    /*
    Represents shape label object which can be drawn on the label.
    */
    [DYMOLabelObjectExport(typeof(ILabelObject), SHAPE_OBJECT, typeof(IShapeObject), typeof(LabelObjectNameLoc), "Shape", "shape", 40)]
    public class ShapeObject : BaseShapeObject, IShapeObject
    {
        #region const
        /// <summary>
        /// The export attribute uses this name, and it is also the element name when saving.
        /// </summary>
        private const string SHAPE_OBJECT = "ShapeObject";
        private const string SHAPE_TYPE = "ShapeType";
        #endregion

        #region internal_variables
        /// <summary>
        /// Shape type delegate
        /// </summary>
        private EShapeType _shapeType;
        #endregion

        #region Ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeObject"/> class.
        /// </summary>
        public ShapeObject()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeObject"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="layout">The layout.</param>
        /// <param name="shapeType">Type of the shape.</param>
        internal ShapeObject(string name, ObjectLayout layout, EShapeType shapeType)
            : base(name, layout)
        {
            ShapeType = shapeType;
            // Shapes made by this constructor start unfilled, so only the stroke shows until a
            // fill is set.
            FillBrush = Brushes.Transparent;
        }
        #endregion

        #region OVERRIDES

        /// <summary>
        /// Determines whether the rotation property is supported.
        /// </summary>
        /// <value></value>
        public override bool RotationEnabled
        {
            get
            {
                // Rotation is offered only for the triangle shapes. Every other shape type reports
                // false.
                if (ShapeType == EShapeType.Triangle || ShapeType == EShapeType.RightTriangle)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets or sets the type of the shape.
        /// </summary>
        /// <value>The type of the shape.</value>
        public virtual EShapeType ShapeType
        {
            get { return _shapeType; }
            set
            {
                // Setting the same type raises no change events.
                if (!_shapeType.Equals(value))
                {
                    _shapeType = value;
                    OnContentChanged(null, SHAPE_TYPE);
                    // RotationEnabled depends on the shape type, so bindings to it are refreshed
                    // here too.
                    OnPropertyChanged("RotationEnabled");
                }
            }
        }

        /// <summary>
        /// Renders the specified DC.
        /// </summary>
        /// <param name="dc">The DC.</param>
        /// <param name="size">The size.</param>
        public override void Render(IDrawingContext dc, DYMOSize size)
        {
            base.Render(dc, size);
            // The shape's style is handed over as is, and it is drawn at the full size passed in.
            ShapeDrawingParameters options = new ShapeDrawingParameters(ShapeType, FillBrush, StrokeBrush, StrokeWidth, size, DashPattern);
            dc.DrawShape(options);
        }

        /// <summary>
        /// Returns new instance of the given label object.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            ShapeObject shapeObject = new ShapeObject(Name, (ObjectLayout)Layout.Clone(), ShapeType);
            // The shape type is already passed to the constructor. CloneHelper copies the rest of
            // the base state, such as the brushes that the constructor's default overwrote.
            CloneHelper(shapeObject);
            return shapeObject;
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            bool result = base.Equals(obj);

            // This cast is only reached when base equality holds, and that is assumed to mean obj
            // is a ShapeObject. If it is not, the cast gives null and throws.
            if (result && (obj as ShapeObject).ShapeType != ShapeType)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Only base state feeds the hash, so shapes that differ just in type can share a hash,
            // while equal shapes still hash alike.
            return base.GetHashCode();
        }
        #endregion

        #region XML_SERIALIZATION

        /// <summary>
        /// Writes the properties.
        /// </summary>
        /// <param name="writer">The writer.</param>
        protected override void WriteProperties(XmlWriter writer)
        {
            base.WriteProperties(writer);
            writer.WriteElementString(SHAPE_TYPE, ShapeType.ToString());
        }

        /// <summary>
        /// Reads the properties.
        /// </summary>
        /// <param name="reader">The reader.</param>
        protected override void ReadProperties(XmlReader reader)
        {
            base.ReadProperties(reader);
            // It must be read in the same position that WriteProperties wrote it. A name that is
            // not an enum member throws.
            ShapeType = (EShapeType)Enum.Parse(typeof(EShapeType), reader.ReadElementContentAsString());
        }
        #endregion
    }
}
