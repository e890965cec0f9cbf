/*
 * Holds one arc parsed from a label shape's XML so a path can consume it as an element; it has no
 * drawing logic of its own.
 */
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.LabelAPI.Interfaces;
using System;
using System.Xml;
using System.Xml.Linq;

#pragma warning disable 1591

namespace DYMO.LabelAPI
{
    internal class ArcDrawCommand : IPathElement
    {
        public float CenterX { get; private set; }
        public float CenterY { get; private set; }
        public float Radius { get; private set; }
        public float StartAngle { get; private set; }
        public float EndAngle { get; private set; }

        public ArcDrawCommand(XElement element)
        {
            if(!element.Name.LocalName.Equals("Arc"))
                throw new XmlException("Reader does not contain a ArcDrawCommand");

            // Coordinates are read transposed (CenterX from the CenterY attribute) and converted
            // from twips to inches, as in the other commands here; the angles are kept as given. A
            // missing attribute throws NullReferenceException, and float.Parse uses the current
            // culture.
            CenterX = float.Parse(element.Attribute("CenterY").Value).TwipsToInches();
            CenterY = float.Parse(element.Attribute("CenterX").Value).TwipsToInches();
            Radius = float.Parse(element.Attribute("Radius").Value).TwipsToInches();
            StartAngle = float.Parse(element.Attribute("StartAngle").Value);
            EndAngle = float.Parse(element.Attribute("EndAngle").Value);
        }
    }
}
