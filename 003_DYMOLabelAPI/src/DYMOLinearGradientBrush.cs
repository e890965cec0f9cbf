/*
 * Describes a linear gradient brush as a start point, an end point and an ordered list of colour
 * stops, registered under the name LinearGradientBrush through its export attribute. The smaller
 * constructors pass their arguments on to the four-argument one, which turns a list of colours
 * into stops. Serialization nests the two points and then the stops in that fixed order, and
 * Deserialize must read them back in the same order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    [DYMOBrushExportAttribute(typeof(IDYMOBrush), "LinearGradientBrush", typeof(DYMOLinearGradientBrush))]
    public sealed class DYMOLinearGradientBrush : DYMOBrush
    {
        private const string ROOT_NAME = "LinearGradientBrush";
        private const string START_POINT = "StartPoint";
        private const string END_POINT = "EndPoint";
        private const string GRADIENT_STOPS = "GradientStops";

        /// <summary>
        /// The list is created in the constructor and never replaced, so Deserialize clears and
        /// refills this same list, and code holding a reference to it sees the new stops.
        /// </summary>
        public IList<DYMOGradientStop> GradientStops { get; private set; }
        public DYMOPoint StartPoint { get; set; }
        public DYMOPoint EndPoint { get; set; }

        /// <summary>
        /// Defaults to a horizontal gradient from (0,0) to (1,0) in solid black.
        /// </summary>
        public DYMOLinearGradientBrush() : this(new DYMOPoint(0, 0), new DYMOPoint(1, 0))
        {

        }

        public DYMOLinearGradientBrush(DYMOPoint startPoint, DYMOPoint endPoint) :
            this(startPoint, endPoint, new[] { DYMOColor.Black })
        {

        }

        public DYMOLinearGradientBrush(params DYMOColor[] colors) :
            this(new DYMOPoint(0, 0), new DYMOPoint(1, 0), colors)
        {

        }

        public DYMOLinearGradientBrush(DYMOPoint startPoint, DYMOPoint endPoint, params DYMOColor[] colors)
        {
            // At least one colour is required because the stop list is derived from the colours.
            if (colors.Length == 0)
            {
                throw new ArgumentException("No colors specified!! LineargradientBrush must have at least 1 color");
            }

            StartPoint = startPoint;
            EndPoint = endPoint;

            GradientStops = new List<DYMOGradientStop>();

            // A single colour still yields two stops, at 0 and 1, so the gradient spans the full
            // range in a constant colour.
            if (colors.Length == 1)
            {
                // add a two stop lineargradient with the first color.
                GradientStops.Add(new DYMOGradientStop(colors[0], 0));
                GradientStops.Add(new DYMOGradientStop(colors[0], 1));
            }
            else
            {
                // distribute the supplied colors evenly over the gradient.
                float offset = 0f;
                foreach (DYMOColor color in colors)
                {
                    GradientStops.Add(new DYMOGradientStop(color, offset));
                    // The step is 1/(n-1): for three colours it is 0.5, giving offsets 0, 0.5 and
                    // 1. Offsets accumulate in float, so the last one can differ from 1 by
                    // rounding.
                    offset += (1F / (colors.Length - 1));
                }
            }
        }

        #region Serialization
        public override void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(ROOT_NAME);

            writer.WriteStartElement(START_POINT);
            StartPoint.Serialize(writer);
            writer.WriteEndElement();

            writer.WriteStartElement(END_POINT);
            EndPoint.Serialize(writer);
            writer.WriteEndElement();

            writer.WriteStartElement(GRADIENT_STOPS);
            foreach (var gradientStop in GradientStops)
            {
                gradientStop.Serialize(writer);
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        public override void Deserialize(XmlReader reader)
        {
            reader.ReadStartElement(ROOT_NAME);

            //Start Point
            reader.ReadStartElement(START_POINT);
            StartPoint = new DYMOPoint();
            StartPoint.Deserialize(reader);
            reader.ReadEndElement();

            //End Point
            reader.ReadStartElement(END_POINT);
            EndPoint = new DYMOPoint();
            EndPoint.Deserialize(reader);
            reader.ReadEndElement();

            GradientStops.Clear();
            reader.ReadStartElement(GRADIENT_STOPS);
            // Each stop's Deserialize consumes its whole element and leaves the reader on the next
            // sibling. The loop ends at the closing GradientStops tag, whose name differs.
            while (reader.Name.Equals("GradientStop"))
            {
                var gradientStop = new DYMOGradientStop();
                gradientStop.Deserialize(reader);
                GradientStops.Add(gradientStop);
            }
            reader.ReadEndElement();

            reader.ReadEndElement();
        }
        #endregion Serialization
    }
}
