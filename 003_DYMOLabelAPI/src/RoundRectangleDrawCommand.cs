/*
 * A rectangle with corner radii, parsed from a RoundRectangle element and usable both as a
 * top-level draw command and as a path element. ReadAttributes extends the rectangle parsing with
 * the radii, and Draw wraps a copy in a SkiaPath.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using DYMO.LabelAPI.Interfaces;
using DYMO.CrossPlatform.Common.Helpers;

#pragma warning disable 1591

namespace DYMO.LabelAPI
{
    internal class RoundRectangleDrawCommand : RectangleDrawCommand
    {
        public float Rx { get; private set; }
        public float Ry { get; private set; }

        /// <summary>
        /// Used by CutoutShapeDrawCommand, which parses its own element through ReadAttributes.
        /// </summary>
        public RoundRectangleDrawCommand()
            : base()
        { }

        public RoundRectangleDrawCommand(float x, float y, float width, float height, float rx, float ry)
            : base(x, y, width, height)
        {
            Rx = rx;
            Ry = ry;
        }

        public RoundRectangleDrawCommand(XElement element)
        {
            if(!element.Name.LocalName.Equals("RoundRectangle"))
                throw new XmlException("Reader does not contain a RoundRectangleDrawCommand");

            ReadAttributes(element);
        }

        protected override void ReadAttributes(XElement element)
        {
            // Base fills position and size first; the radii follow the same transposition, Rx from
            // Ry and Ry from Rx, converted from twips to inches.
            base.ReadAttributes(element);
            Rx = float.Parse(element.Attribute("Ry").Value).TwipsToInches();
            Ry = float.Parse(element.Attribute("Rx").Value).TwipsToInches();
        }

        public override void Draw(IDrawingContext drawingContext, IDYMOBrush fillBrush, ILabel<ILayoutManager> label)
        {
            // Creates the SkiaPath directly, unlike RectangleDrawCommand, which resolves IPath
            // through the service locator.
            IPath path = new SkiaPath();
            // Rx and Ry are passed as the horizontal and vertical radii.
            IPathElement element = new RoundRectangleDrawCommand(
                X, Y, Width, Height, Rx, Ry);
            path.AddElement(element, drawingContext.Resolution);

            drawingContext.DrawLabelShapePath(path, fillBrush, label);
        }
    }
}
