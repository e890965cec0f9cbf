/*
 * Holds one line segment parsed from a Line element for use inside a path; IPath.AddElement
 * consumes it and it has no drawing method.
 */
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.LabelAPI.Interfaces;
using System;
using System.Xml;
using System.Xml.Linq;

#pragma warning disable 1591

namespace DYMO.LabelAPI
{
    internal class LineDrawCommand : IPathElement
    {
        public float X1 { get; private set; }
        public float Y1 { get; private set; }
        public float X2 { get; private set; }
        public float Y2 { get; private set; }

        public LineDrawCommand(XElement element)
        {
            if(!element.Name.LocalName.Equals("Line"))
                throw new XmlException("Reader does not contain a LineDrawCommand");

            // Endpoints are read transposed (X1 from Y1, Y1 from X1) and converted from twips to
            // inches.
            X1 = float.Parse(element.Attribute("Y1").Value).TwipsToInches();
            Y1 = float.Parse(element.Attribute("X1").Value).TwipsToInches();
            X2 = float.Parse(element.Attribute("Y2").Value).TwipsToInches();
            Y2 = float.Parse(element.Attribute("X2").Value).TwipsToInches();
        }
    }
}
