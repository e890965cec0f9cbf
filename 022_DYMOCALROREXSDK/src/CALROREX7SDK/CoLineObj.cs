/*
 * Adapts a runtime shape object to the SDK line interface; the shape must be a line. Orientation
 * switches the shape type between horizontal and vertical line, and Length maps onto the
 * base-class width or height depending on that type. Thickness converts between a zero code, five
 * thickness codes and the runtime line width. The setter's widths are chosen so that each code
 * reads back as itself.
 */
using DYMO.CALROREX.Runtime;
using System;

namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
    /// <summary>
    /// Interface to a line object on a label.
    /// </summary>
    internal class CoLineObj : CoLabelObject, ISDKLineObj
    {
        private const int ThisObjectType = 4;
        private ShapeObject _shapeObj = null;

        public CoLineObj(DieCutLabel label, ShapeObject obj)
            : base(label, obj)
        {
            this._shapeObj = obj;
            // Rectangles and ellipses are rejected here, so the code below only has to tell
            // horizontal lines from vertical ones.
            if (obj.ShapeType == ShapeType.Rectangle || obj.ShapeType == ShapeType.Ellipse)
                throw new ArgumentException("CoLineObj: runtime shape type does not match");
        }

        public int Length
        {
            get
            {
                // A vertical line's length is its height and a horizontal line's length is its
                // width; any other shape type reads 0 and ignores writes.
                if (_shapeObj.ShapeType == ShapeType.VerticalLine)
                {
                    return Height;
                }
                else if (_shapeObj.ShapeType == ShapeType.HorizontalLine)
                {
                    return Width;
                }
                return 0;
            }
            set
            {
                if (_shapeObj.ShapeType == ShapeType.VerticalLine)
                {
                    Height = value;
                }
                else if (_shapeObj.ShapeType == ShapeType.HorizontalLine)
                {
                    Width = value;
                }
            }
        }

        public int Orientation
        {
            get
            {
                // Any shape type other than a vertical line reports horizontal.
                return _shapeObj.ShapeType == ShapeType.VerticalLine ?
                    DYMO_LINE_ORIENTATION.VERT : DYMO_LINE_ORIENTATION.HORZ;
            }
            set
            {
                // Every value except the horizontal code, including unknown values, makes the line
                // vertical.
                if (value == DYMO_LINE_ORIENTATION.HORZ)
                {
                    _shapeObj.ShapeType = ShapeType.HorizontalLine;
                }
                else
                {
                    _shapeObj.ShapeType = ShapeType.VerticalLine;
                }
            }
        }

        public int Thickness
        {
            get
            {
                int lineWidth = (int)Math.Round(_shapeObj.LineWidth * 15); // 15 to mapp inch units.

                // Example: LineWidth 2 gives 30, which is above 22 and no more than 42, so it
                // reads as THIN_2.
                if (lineWidth <= 0)
                {
                    return DYMO_LINE_THICKNESS.THIN_ZERO;
                }
                else if (lineWidth > 0 && lineWidth <= 22 /* visible */)
                {
                    return DYMO_LINE_THICKNESS.THIN_1;
                }
                else if (lineWidth > 22 && lineWidth <= 42)
                {
                    return DYMO_LINE_THICKNESS.THIN_2;
                }
                else if (lineWidth > 42 && lineWidth <= 62)
                {
                    return DYMO_LINE_THICKNESS.THIN_3;
                }
                else if (lineWidth > 62 && lineWidth <= 97)
                {
                    return DYMO_LINE_THICKNESS.MEDIUM_4;
                }
                else
                {
                    return DYMO_LINE_THICKNESS.THICK_5;
                }
            }
            set
            {
                // Each written width reads back as its own code: 1, 2 and 3 give 15, 30 and 45.
                // 64/12 rounds to 5, giving 75 in the MEDIUM_4 band. 92/12 rounds to 8, giving
                // 120, which is above 97. Unknown codes leave the width unchanged.
                switch (value)
                {
                    case DYMO_LINE_THICKNESS.THIN_ZERO:
                        _shapeObj.LineWidth = 0;
                        break;
                    case DYMO_LINE_THICKNESS.THIN_1:
                        _shapeObj.LineWidth = (int)Math.Round(1.0);
                        break;
                    case DYMO_LINE_THICKNESS.THIN_2:
                        _shapeObj.LineWidth = (int)Math.Round(2.0);
                        break;
                    case DYMO_LINE_THICKNESS.THIN_3:
                        _shapeObj.LineWidth = (int)Math.Round(3.0);
                        break;
                    case DYMO_LINE_THICKNESS.MEDIUM_4:
                        _shapeObj.LineWidth = (int)Math.Round(64.0 / 12.0);
                        break;
                    case DYMO_LINE_THICKNESS.THICK_5:
                        _shapeObj.LineWidth = (int)Math.Round(92.0 / 12.0);
                        break;
                }
            }
        }

        public int LineColor
        {
            get { return ColorToInt32(_shapeObj.ForegroundColor); }
            set { _shapeObj.ForegroundColor = Int32ToColor(value); }
        }

        public override int ObjType
        {
            get { return ThisObjectType; }
        }
    }
}
