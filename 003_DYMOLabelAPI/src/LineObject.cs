/*
 * Draws a straight line whose direction is set by LineType, passing the stroke brush, stroke width
 * and dash pattern to the drawing context. LineType controls both the layout's minimum size and
 * whether rotation is offered, so its setter recomputes the minimum and notifies RotationEnabled
 * listeners. Cloning, equality and XML persistence extend BaseShapeObject by adding LineType.
 */
using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI.Interfaces;
using System;
using System.Xml;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Resources.Localization;
using SkiaSharp;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Draws a line defined by a ELineType.  A line can have a thickness (stroke),
    /// a color and a length.  A ShapeObject has X,Y and size properties of type 
    /// LayoutProperties.Adjustments. The object is rendered within this area.
    /// </summary>
    [DYMOLabelObjectExport(typeof(ILabelObject), "LineObject", typeof(ILineObject), typeof(LabelObjectNameLoc), "Line", "line", 50)]
    public class LineObject : BaseShapeObject, ILineObject
    {
        private const string LINE_TYPE = "LineType";
        private ELineType _lineType;

        #region RotationEnabled
        /// <summary>
        /// Returns true if the rotation handle should be shown for this object
        /// </summary>
        public override bool RotationEnabled
        {
            get
            {
                //only enable rotation for forward and backward slash lines
                if (LineType == ELineType.BackwardDiagonal || LineType == ELineType.ForwardDiagonal)
                    return true;
                return false;
            }
        }

        #endregion

        #region ILineObject Properties

        /// <summary>
        /// The type of the line
        /// </summary>
        public virtual ELineType LineType
        {
            get { return _lineType; }
            set
            {
                // Every assignment, even of the same type, recomputes MinSize and raises both
                // notifications. RotationEnabled has no setter, so this is its only change notice.
                _lineType = value;
                SetMinimumSize();
                OnContentChanged(null, LINE_TYPE);
                OnPropertyChanged("RotationEnabled");
            }
        }

        #endregion

        #region ILineObject Methods

        protected void SetMinimumSize()
        {
            // Without a layout there is nothing to constrain, so the step is skipped.
            if (Layout != null)
            {
                float lineSize = 0.1F;
                float width = ObjectLayout.MINIMUMWIDTH;
                float height = ObjectLayout.MINIMUMHEIGHT;
                // Example: Horizontal gives MinSize (MINIMUMWIDTH, 0.1), Vertical gives (0.1,
                // MINIMUMHEIGHT), and the two diagonal types keep both default minimums.
                switch (LineType)
                {
                    case ELineType.Horizontal:
                        height = lineSize;
                        break;
                    case ELineType.Vertical:
                        width = lineSize;
                        break;
                }
                Layout.MinSize = new DYMOSize(width, height);
            }
        }
        
        #endregion

        #region Constructor

        public LineObject()
        {
        }

        internal LineObject(string name, ObjectLayout layout, ELineType lineType)
            : base(name, layout)
        {
            this.LineType = lineType;
            // A line draws no fill. When it is built through LineObjectFactory,
            // BaseObjectFactory's default SetBaseColors runs afterwards and replaces FillBrush
            // with foregroundColor.GetTransparent().
            FillBrush = Brushes.Transparent;
            SetMinimumSize();
        }

        #endregion

        #region BaseShapeObject Overrides

        public override void Render(IDrawingContext dc, DYMOSize size)
        {
            // Any drawing error is logged through DYMOLog and swallowed, so the exception never
            // propagates out of Render.
            try
            {
                base.Render(dc, size);
                LineDrawingParameters ldp = new LineDrawingParameters(LineType, StrokeBrush, StrokeWidth, size, DashPattern);
                dc.DrawLine(ldp);
            }
            catch (Exception ex)
            {
                DYMOLog.Error(ex);
            }
        }

        #endregion

        #region IDYMOCloneable

        public override object Clone()
        {
            // LineType is passed through the constructor, which also sets MinSize, and CloneHelper
            // then copies the base state onto the clone.
            var clone = new LineObject(Name, (ObjectLayout)Layout.Clone(), LineType);
            CloneHelper(clone);
            return clone;
        }

        #endregion

        #region IEquatable

        public override bool Equals(object obj)
        {
            bool result = base.Equals(obj);
            // LineType is compared only when the base comparison has already succeeded.
            if (result && (obj as LineObject).LineType != LineType) result = false;
            return result;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion

        #region IDYMOXMLSerializable

        protected override void WriteProperties(XmlWriter writer)
        {
            base.WriteProperties(writer);
            writer.WriteElementString(LINE_TYPE, LineType.ToString());
        }

        protected override void ReadProperties(XmlReader reader)
        {
            base.ReadProperties(reader);
            // Reading through the setter means a loaded line also gets its MinSize recomputed and
            // raises the rotation notice.
            LineType = (ELineType)Enum.Parse(typeof(ELineType), reader.ReadElementContentAsString());
        }

        #endregion
    }
}
