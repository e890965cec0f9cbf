/*
 * Pairs two float coordinates with arithmetic operators, a tolerant equality test, an ordering by
 * distance from the origin, and XML round-tripping. The coordinates are read-only from outside and
 * change only through the constructor and Deserialize. The arithmetic operators return new points
 * rather than altering their operands.
 */
using System;
using System.Xml;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// A Point Object Representing an X and Y Value
    /// </summary>
    public class DYMOPoint : IDYMOCloneable, IDYMOXMLSerializable
    {
        private const string ROOT_NAME = "DYMOPoint";
        private const string POINT_X = "X";
        private const string POINT_Y = "Y";

        #region Properties & Variables

        private float _x;
        private float _y;
        #endregion Properties & Variables

        #region Constructor
        public DYMOPoint()
            : this(0, 0)
        {

        }

        public DYMOPoint(float x, float y)
        {
            _x = x;
            _y = y;
        }    
       
        #endregion Constructor

        #region Operator Overloads

        public static DYMOPoint operator +(DYMOPoint pointA, DYMOPoint pointB)
        {
            return new DYMOPoint(pointA.X + pointB.X,
                               pointA.Y + pointB.Y);
        }

        public static DYMOPoint operator -(DYMOPoint pointA, DYMOPoint pointB)
        {
            return new DYMOPoint(pointA.X - pointB.X,
                               pointA.Y - pointB.Y);
        }

        public static DYMOPoint operator *(DYMOPoint point, float factor)
        {
            return new DYMOPoint(point.X*factor, point.Y*factor);
        }

        public static DYMOPoint operator *(DYMOPoint point, double factor)
        {
            // The double factor is narrowed to float before multiplying, so any precision beyond
            // float is lost.
            return new DYMOPoint(point.X * (float)factor, point.Y * (float)factor);
        }

        /// <summary>
        /// Checks if the hypotenous of the first point is greater than the
        /// hypotenous of the 2cnd point]
        /// </summary>
        /// <param name="pointA"></param>
        /// <param name="pointB"></param>
        /// <returns></returns>
        public static bool operator >(DYMOPoint pointA, DYMOPoint pointB)
        {
            // Points within the equality tolerance are never greater than one another, even if
            // their squared distances differ slightly.
            if (pointA.Equals(pointB)) // equal return false
            {
                return false;
            }

            // Squared distances are compared directly, since skipping the square root leaves the
            // order unchanged. For (3,4) against (1,1), 25 > 2, so the first point is greater.
            var distance1 = (pointA.X*pointA.X) + (pointA.Y * pointA.Y);
            var distance2 = (pointB.X * pointB.X) + (pointB.Y * pointB.Y);

            return distance1 > distance2;
        }

        /// <summary>
        /// checks of the first point is smaller than the 2cnd point
        /// </summary>
        /// <param name="pointA"></param>
        /// <param name="pointB"></param>
        /// <returns></returns>
        public static bool operator <(DYMOPoint pointA, DYMOPoint pointB)
        {
            if (pointA.Equals(pointB)) // equal return false
            {
                return false;
            }

            // A point is smaller when it is neither equal to nor greater than pointB, using the
            // same squared-distance test.
            return !(pointA > pointB);
        }

        #endregion

        public float X { get { return _x; } }
        public float Y { get { return _y; } }

        public override bool Equals(object obj)
        {
            var other = obj as DYMOPoint;
            var isEqual = false;
            if(other != null)
            {
                // Each coordinate pair must pass CloseEnough within a range of 0.01 for the points
                // to count as equal.
                var range = 0.01f;
                if (X.CloseEnough(other.X, range) && Y.CloseEnough(other.Y, range))
                    isEqual = true;

            }

            return isEqual;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public object Clone()
        {
            return new DYMOPoint(X, Y);
        }

        #region Serialization

        public void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(ROOT_NAME);
            // XmlConvert writes the culture-invariant form, which ReadElementContentAsFloat reads
            // back.
            writer.WriteElementString(POINT_X, XmlConvert.ToString(X));
            writer.WriteElementString(POINT_Y, XmlConvert.ToString(Y));
            writer.WriteEndElement();
        }

        public void Deserialize(XmlReader reader)
        {
            reader.ReadStartElement(ROOT_NAME);
            // The child elements are read by position, X then Y, without checking their names, so
            // the order Serialize writes must be kept.
            _x = reader.ReadElementContentAsFloat();
            _y = reader.ReadElementContentAsFloat();
            reader.ReadEndElement();
        }
        #endregion Serialization
    }
}
