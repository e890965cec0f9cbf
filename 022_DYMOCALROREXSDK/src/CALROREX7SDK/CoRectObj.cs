/*
 * Exposes a rectangle shape of a die-cut label through the SDK interfaces, mapping border width,
 * border color and fill color onto the runtime ShapeObject. Being filled is modeled as having a
 * non-transparent fill, so the last real fill color is kept apart and put back when filling is
 * switched on again.
 */
using System;
using System.Windows.Media;

using DYMO.CALROREX.Runtime;


namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
    internal class CoRectObj : CoLabelObject, ISDKRectObj, ISDKLabelObject
    {
        /// <summary>
        /// Type code reported through ObjType for rectangle objects.
        /// </summary>
        const int ThisObjectType = 3;
        private ShapeObject _shapeObj;
        private Color _calrorex7fillColor; // needed for transparent colors

        public CoRectObj(DieCutLabel label, ShapeObject obj) : base(label, obj)
        {
            _shapeObj = obj;
            // Ellipses and horizontal or vertical lines are rejected; any other shape type is
            // accepted.
            if (obj.ShapeType == ShapeType.Ellipse || obj.ShapeType == ShapeType.HorizontalLine || obj.ShapeType == ShapeType.VerticalLine)
            {
                throw new ArgumentException("CoRectObj: runtime shape type does not match");
            }
            _calrorex7fillColor = _shapeObj.FillColor;
        }

        #region ISDKRectObj Members

        public bool bFilled
        {
            get
            {
                // Filled exactly when the fill color is not Transparent.
                return _shapeObj.FillColor != Colors.Transparent;
            }
            set
            {
                if (value == true)
                {
                    // With a red fill, setting false makes it transparent and setting true brings
                    // red back; a shape that started transparent stays transparent.
                    _shapeObj.FillColor = _calrorex7fillColor;
                }
                else
                {
                    _shapeObj.FillColor = Colors.Transparent;
                }
            }
        }

        public int Border
        {
            get
            {
                // Convert.ToInt32 rounds the double width to the nearest integer, halves to even,
                // so 2.5 gives 2 and 1.5 gives 2.
                return (Convert.ToInt32(_shapeObj.LineWidth));
            }
            set
            {
                _shapeObj.LineWidth = (double)value;
            }
        }

        public int BorderColor
        {
            get
            {
                return ColorToInt32(_shapeObj.ForegroundColor);
            }
            set
            {
                _shapeObj.ForegroundColor = Int32ToColor(value);
            }
        }

        public int FillColor
        {
            get
            {
                return ColorToInt32(_shapeObj.FillColor);
            }
            set
            {
                _shapeObj.FillColor = Int32ToColor(value);
                // Also updates the remembered color, so a later bFilled = true restores this
                // color.
                _calrorex7fillColor = _shapeObj.FillColor;
            }
        }

        #endregion

        #region ISDKLabelObject members
        public override int ObjType
        {
            get
            {
                return ThisObjectType;
            }
        }
        #endregion
    }
}
