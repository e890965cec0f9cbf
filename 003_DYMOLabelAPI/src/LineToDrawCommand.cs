/*
 * Holds the target point of a LineTo element inside a path, read transposed (X from the Y
 * attribute) and converted from twips to inches; it has no drawing method.
 */
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.LabelAPI.Interfaces;
using System;
using System.Xml;
using System.Xml.Linq;

#pragma warning disable 1591

namespace DYMO.LabelAPI
{
    internal class LineToDrawCommand : IPathElement
    {
        public float X { get; private set; }
        public float Y { get; private set; }

        public LineToDrawCommand(XElement element)
        {
            if(!element.Name.LocalName.Equals("LineTo"))
                throw new XmlException("Reader does not contain a LineToDrawCommand");

            X = float.Parse(element.Attribute("Y").Value).TwipsToInches();
            Y = float.Parse(element.Attribute("X").Value).TwipsToInches();
        }
    }
}
