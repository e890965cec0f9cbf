/*
 * Draws a single dashed light-gray line across the label, parsed from a FoldLine element.
 * Endpoints are stored in inches and scaled to pixels at draw time. The context is saved and
 * restored around the drawing, so the rotation applied for portrait die-cut labels does not affect
 * later commands.
 */
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.LabelAPI.Interfaces;
using SkiaSharp;
using System;
using System.Xml;
using System.Xml.Linq;

#pragma warning disable 1591

namespace DYMO.LabelAPI
{
    internal class FoldLineDrawCommand: BaseDrawCommand
    {
        public float X1 { get; private set; }
        public float Y1 { get; private set; }
        public float X2 { get; private set; }
        public float Y2 { get; private set; }

        public FoldLineDrawCommand(XElement element)
        {
            if (!element.Name.LocalName.Equals("FoldLine"))
                throw new XmlException("Reader does not contain a FoldLineDrawCommand");

            // Attributes are read transposed (X1 from Y1, and so on) and converted from twips to
            // inches, matching the other commands.
            X1 = float.Parse(element.Attribute("Y1").Value).TwipsToInches();
            Y1 = float.Parse(element.Attribute("X1").Value).TwipsToInches();
            X2 = float.Parse(element.Attribute("Y2").Value).TwipsToInches();
            Y2 = float.Parse(element.Attribute("X2").Value).TwipsToInches();
        }

        public override void Draw(IDrawingContext drawingContext, IDYMOBrush fillBrush, ILabel<ILayoutManager> label)
        {
            float x1 = X1 * drawingContext.Resolution.DPI;
            float y1 = Y1 * drawingContext.Resolution.DPI;
            float x2 = X2 * drawingContext.Resolution.DPI;
            float y2 = Y2 * drawingContext.Resolution.DPI;

            SKPath p = new SKPath();
            p.MoveTo(x1, y1);
            p.LineTo(x2, y2);

            // The shape parameters get the whole label size in pixels, not the line's bounds.
            DYMOSize labelSize = ResolutionHelper.ToPixelFromInches(label.LabelSize, drawingContext.Resolution);

            CustomShapeDrawingParameters shapeDrawingParameters = new CustomShapeDrawingParameters(p, Brushes.LightGray, Brushes.LightGray,
                                                        1, labelSize, EDashPattern.ShortDashes);

            drawingContext.Save();
            // Example with a label 600 pixels wide and 300 high: after the 90-degree rotation the
            // origin moves by (0, 600) and then by (-150, 150).
            if (label.LabelInfo is IDieCutLabelInfo && label.Orientation == ELabelOrientation.Portrait)
            {
                drawingContext.Rotate(ERotation.Rotation90, labelSize.Height, labelSize.Width);
                drawingContext.Translate(0, labelSize.Width);
                drawingContext.Translate(                    
                    labelSize.Height / 2f - labelSize.Width / 2f,
                    labelSize.Width / 2f - labelSize.Height / 2f);
            }
            drawingContext.DrawShape(shapeDrawingParameters);
            // Restore undoes the rotation and both translations, so later commands draw in the
            // unrotated space.
            drawingContext.Restore();
        }
    }
}
