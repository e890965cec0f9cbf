/*
 * Maps an XML element's local name to the command class that parses it. CreateDrawCommand builds
 * top-level shape commands, while CreatePathCommand builds the pieces PathDrawCommand collects;
 * names are compared case-sensitively and namespaces are ignored.
 */
using System;
using System.Xml.Linq;
using DYMO.LabelAPI.Interfaces;

#pragma warning disable 1591

namespace DYMO.LabelAPI
{
    internal static class DrawCommandFactory
    {
        public static IDrawCommand CreateDrawCommand(XElement element)
        {
            // Each constructor re-checks the name and parses its own attributes. An unrecognised
            // name throws ArgumentException.
            if (element.Name.LocalName.Equals("RoundRectangle"))
                return new RoundRectangleDrawCommand(element);
            else if (element.Name.LocalName.Equals("Rectangle"))
                return new RectangleDrawCommand(element);
            else if (element.Name.LocalName.Equals("CutoutShape"))
                return new CutoutShapeDrawCommand(element);
            else if (element.Name.LocalName.Equals("Path"))
                return new PathDrawCommand(element);
            else if (element.Name.LocalName.Equals("FoldLine"))
                return new FoldLineDrawCommand(element);
            else
                throw new ArgumentException("Specified XElement is not a DrawCommand");
        }

        public static IPathElement CreatePathCommand(XElement element)
        {
            // RoundRectangle is accepted both here and at top level; Rectangle, CutoutShape and
            // FoldLine are not accepted inside a path, and any unknown child throws
            // ArgumentException.
            if (element.Name.LocalName.Equals("RoundRectangle"))
                return new RoundRectangleDrawCommand(element);
            else if (element.Name.LocalName.Equals("Line"))
                return new LineDrawCommand(element);
            else if (element.Name.LocalName.Equals("LineTo"))
                return new LineToDrawCommand(element);
            else if (element.Name.LocalName.Equals("Arc"))
                return new ArcDrawCommand(element);
            else
                throw new ArgumentException("Specified XElement is not a PathCommand");
        }
    }
}
