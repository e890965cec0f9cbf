/*
 * Draws a cutout outline: a rounded rectangle parsed like RoundRectangle but stroked in light gray
 * short dashes with a transparent fill, instead of being filled with the label brush.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using DYMO.LabelAPI.Interfaces;
using DYMO.CrossPlatform.Common.Helpers;

#pragma warning disable 1591

namespace DYMO.LabelAPI
{
    internal class CutoutShapeDrawCommand : RoundRectangleDrawCommand
    {
        public CutoutShapeDrawCommand(XElement element)
        {
            if(!element.Name.LocalName.Equals("CutoutShape"))
                throw new XmlException("Reader does not contain a RoundRectangleDrawCommand");

            // Calls the RoundRectangle override, so position, size and both radii are read with
            // the same transposed attribute mapping.
            ReadAttributes(element);
        }

        public override void Draw(IDrawingContext drawingContext, IDYMOBrush fillBrush, ILabel<ILayoutManager> label)
        {
            // Inches to pixels; e.g. X of 0.5 at 300 DPI gives left 150. Only Rx is passed on as
            // the corner radius.
            float left = X * drawingContext.Resolution.DPI;
            float top = Y * drawingContext.Resolution.DPI;
            float w = Width * drawingContext.Resolution.DPI;
            float h = Height * drawingContext.Resolution.DPI;
            float r = Rx * drawingContext.Resolution.DPI;

            DYMOSize size = new DYMOSize(w, h);

            // The shape is drawn at the origin, so the context is moved to its corner first and
            // moved back by the same amounts afterwards, leaving later drawing unshifted.
            drawingContext.Translate(left, top);

            ShapeDrawingParameters shapeDrawingParameters = new ShapeDrawingParameters(EShapeType.RoundedRectangle, Brushes.Transparent,
                                                                                        Brushes.LightGray, 1, size, 
                                                                                        EDashPattern.ShortDashes, r);
            drawingContext.DrawShape(shapeDrawingParameters);

            drawingContext.Translate(-left, -top);

        }
    }
}
