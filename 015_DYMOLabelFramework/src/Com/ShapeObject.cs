/*
 * Wraps a framework shape object for COM clients, forwarding shape type, line width and fill and
 * stroke colors to it. The internal constructor wraps an existing framework shape, and the public
 * parameterless one creates a new one. In both cases the same instance is passed to the base
 * LabelObject constructor.
 */
using System;
using System.Runtime.InteropServices;

namespace DYMO.Label.Framework.Com
{
    [ComVisible(true)]
    [WrappedType(typeof(DYMO.Label.Framework.ShapeObject))]
    [Guid("350C51FF-2CE0-41e1-9F3F-F217DF3DA8C7")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class ShapeObject : LabelObject, IShapeObject
    {
        private readonly DYMO.Label.Framework.ShapeObject _wrappedShape;

        internal ShapeObject(DYMO.Label.Framework.ShapeObject wrappedShape)
            : base(wrappedShape)
        {
            _wrappedShape = wrappedShape;
        }

        /// <summary>
        /// Parameterless for COM creation; the typed field comes back from FrameworkObject with as,
        /// so it is null if that object is not a framework ShapeObject.
        /// </summary>
        public ShapeObject()
            : base(new DYMO.Label.Framework.ShapeObject())
        {
            _wrappedShape = FrameworkObject as DYMO.Label.Framework.ShapeObject;
        }

        public ShapeType ShapeType
        {
            get { return _wrappedShape.ShapeType; }
            set { _wrappedShape.ShapeType = value; }
        }

        /// <summary>
        /// Forwarded unchanged; this wrapper does not reject zero or negative widths.
        /// </summary>
        public double LineWidth
        {
            get { return _wrappedShape.LineWidth; }
            set { _wrappedShape.LineWidth = value; }
        }

        public IColor FillColor
        {
            get { return _wrappedShape.FillColor; }
            set { _wrappedShape.FillColor = value; }
        }

        public IColor StrokeColor
        {
            get { return _wrappedShape.StrokeColor; }
            set { _wrappedShape.StrokeColor = value; }
        }
    }
}
