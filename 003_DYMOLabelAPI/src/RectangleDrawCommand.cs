/*
 * A rectangle that serves both as a top-level draw command and as a path element. Position and
 * size are stored in inches; Draw wraps a copy in a service-located IPath and lets the context
 * draw it as a label shape with the fill brush.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using DYMO.LabelAPI.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Common.Helpers;

#pragma warning disable 1591

namespace DYMO.LabelAPI
{
    internal class RectangleDrawCommand : BaseDrawCommand, IPathElement
    {
        public float X { get; private set; }
        public float Y { get; private set; }
        public float Width { get; private set; }
        public float Height { get; private set; }

        /// <summary>
        /// For subclasses, which check their own element name and call ReadAttributes themselves.
        /// </summary>
        protected RectangleDrawCommand()
        { }

        public RectangleDrawCommand(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public RectangleDrawCommand(XElement element)
        {
            if(!element.Name.LocalName.Equals("Rectangle"))
                throw new XmlException("Reader does not contain a RectangleDrawCommand");

            ReadAttributes(element);
        }

        public override void Draw(IDrawingContext drawingContext, IDYMOBrush fillBrush, ILabel<ILayoutManager> label)
        {
            IPath path = ServiceLocator.Instance.CreateTypeFromInterface<IPath>();
            // A new plain RectangleDrawCommand is added, so the path receives a rectangle with
            // these values even when this instance is a subclass.
            IPathElement element = new RectangleDrawCommand(X, Y, Width, Height);
            path.AddElement(element, drawingContext.Resolution);

            drawingContext.DrawLabelShapePath(path, fillBrush, label);
        }

        protected virtual void ReadAttributes(XElement element)
        {
            // Virtual so RoundRectangle can add radii. Axes are transposed: X from Y, Width from
            // Height and the reverse; all four are converted from twips to inches.
            X = float.Parse(element.Attribute("Y").Value).TwipsToInches();
            Y = float.Parse(element.Attribute("X").Value).TwipsToInches();
            Width = float.Parse(element.Attribute("Height").Value).TwipsToInches();
            Height = float.Parse(element.Attribute("Width").Value).TwipsToInches();
        }
    }
}
