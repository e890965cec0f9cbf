/*
 * Models an axis-aligned rectangle as a location point plus a size, with derived edges, corners
 * and midpoints, containment tests, scaling and offset operators, and XML round-tripping. Location
 * and Size are the only stored state, and every edge, corner and center is recomputed from them on
 * each read. Their setters raise PropertyChanged, but only when the new value differs from the
 * current one. Serialize writes a DYMORect element holding the location and then the size, and
 * Deserialize expects that same order.
 */
using System;
using System.ComponentModel;
using System.Xml;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.LabelAPI
{
    public class DYMORect : IDYMOCloneable, INotifyPropertyChanged, IDYMOXMLSerializable
    {
        private const string ROOT = "DYMORect";

        private DYMOPoint _location;
        private DYMOSize _size;

        public DYMORect(DYMOPoint dPoint, DYMOSize dSize)
        {
            Location = dPoint;
            Size = dSize;
        }

        public DYMORect(float x, float y, float width, float height)
        {
            Location = new DYMOPoint(x, y);
            Size = new DYMOSize(width, height);
        }

        public DYMORect(DYMOSize dSize) : this(new DYMOPoint(), dSize)
        {
        }

        /// <summary>
        /// Accepts two opposite corners in any order: for example, (5,1) and (2,4) give a location
        /// of (2,1) and a size of 3 by 3.
        /// </summary>
        public DYMORect(DYMOPoint point1, DYMOPoint point2)
        {
            var topLeft = new DYMOPoint(Math.Min(point1.X, point2.X), Math.Min(point1.Y, point2.Y));
            var bottomRight = new DYMOPoint(Math.Max(point1.X, point2.X), Math.Max(point1.Y, point2.Y));
            Location = topLeft;
            // The corner difference is a point, so its X and Y become the width and height.
            var scaledSize = bottomRight - topLeft;
            Size = new DYMOSize(scaledSize.X, scaledSize.Y);
        }

        /// <summary>
        /// Leaves location and size at their defaults and raises no change events.
        /// </summary>
        public DYMORect()
        {
        }

        public DYMOPoint Location
        {
            get => _location;
            set
            {
                // Skipping equal values keeps listeners from being notified when nothing changed.
                if (value != _location)
                {
                    _location = value;
                    OnPropertyChanged("Location");
                }
            }
        }

        public DYMOPoint Center
        {
            get
            {
                // With left 2 and width 6, the center X is 2 + 3 = 5.
                var newX = Left + Size.Width / 2.0f;
                var newY = Top + Size.Height / 2.0f;
                return new DYMOPoint(newX, newY);
            }
        }

        public DYMOSize Size
        {
            get => _size;
            set
            {
                if (Size != value)
                {
                    _size = value;
                    OnPropertyChanged("Size");
                }
            }
        }

        public DYMOPoint TopRight => new DYMOPoint(Right, Top);

        public DYMOPoint TopLeft => new DYMOPoint(Left, Top);

        public DYMOPoint BottomLeft => new DYMOPoint(Left, Bottom);

        public DYMOPoint BottomRight => new DYMOPoint(Right, Bottom);

        public DYMOPoint TopCenter => new DYMOPoint(Center.X, Top);

        public DYMOPoint BottomCenter => new DYMOPoint(Center.X, Bottom);

        public DYMOPoint LeftCenter => new DYMOPoint(Left, Center.Y);

        public DYMOPoint RightCenter => new DYMOPoint(Right, Center.Y);

        public float X
        {
            get => Location.X;
            private set => Location = new DYMOPoint(value, Location.Y);
        }

        public float Y
        {
            get => Location.Y;
            private set => Location = new DYMOPoint(Location.X, value);
        }

        public float Top
        {
            get => Y;
            private set => Y = value;
        }

        /// <summary>
        /// Bottom and Right come from the size, so setting Bottom changes only the height and keeps
        /// Top fixed: with Y 2 and Bottom 7, the height becomes 5.
        /// </summary>
        public float Bottom
        {
            get => Y + Size.Height;
            private set => Size = new DYMOSize(Size.Width, value - Y);
        }

        public float Left
        {
            get => X;
            private set => X = value;
        }

        public float Right
        {
            get => X + Size.Width;
            private set => Size = new DYMOSize(value - X, Size.Height);
        }

        /// <summary>
        /// Compares location and size; null or another type yields false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var rect = obj as DYMORect;
            var equals = false;

            if (rect != null)
            {
                if (Location.Equals(rect.Location) && Size.Equals(rect.Size))
                {
                    equals = true;
                }
            }

            return equals;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return "Left: " + Left + " Right: " + Right + " Top: " + Top + " Bottom: " + Bottom;
        }

        /// <summary>
        /// Rounding to four decimals keeps float error from rejecting a rectangle that shares an
        /// edge: 0.99999994 and 1.0 both round to 1.
        /// </summary>
        public bool Contains(DYMORect other)
        {
            var round = Math.Round(Left, 4) <= Math.Round(other.Left, 4) &&
                        Math.Round(Right, 4) >= Math.Round(other.Right, 4) &&
                        Math.Round(Top, 4) <= Math.Round(other.Top, 4) && Math.Round(Bottom, 4) >= Math.Round(other.Bottom, 4);
            return round;
        }

        /// <summary>
        /// True when any of the other rectangle's four corners lies inside or on this one. Two
        /// rectangles that overlap in a cross shape, with no corner inside, give false.
        /// </summary>
        public bool ContainsCorner(DYMORect other)
        {
            if (Contains(other.TopLeft) || Contains(other.TopRight) || Contains(other.BottomLeft) || Contains(other.BottomRight))
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Points on an edge count as inside, and unlike the rectangle overload, no rounding is
        /// applied.
        /// </summary>
        public bool Contains(DYMOPoint point)
        {
            return Left <= point.X && Right >= point.X && Top <= point.Y && Bottom >= point.Y;
        }

        /// <summary>
        /// A zero or negative width or height makes the rectangle invalid.
        /// </summary>
        public bool IsValid => Right > Left && Bottom > Top;

        /// <summary>
        /// Scales the location as well as the size, so the rectangle moves relative to the origin
        /// as it grows.
        /// </summary>
        public static DYMORect operator *(DYMORect rect, float factor)
        {
            return new DYMORect(rect.Location * factor, rect.Size * factor);
        }

        /// <summary>
        /// Translates only; the size is unchanged.
        /// </summary>
        public static DYMORect operator +(DYMORect rect, DYMOPoint offset)
        {
            return new DYMORect(rect.Location + offset, rect.Size);
        }

        /// <summary>
        /// Builds a new rectangle from the same location and size; event subscribers on this
        /// instance are not carried over.
        /// </summary>
        public object Clone()
        {
            return new DYMORect(Location, Size);
        }

        #region IDYMOXMLSerializable Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(ROOT);
            Location.Serialize(writer);
            Size.Serialize(writer);
            writer.WriteEndElement();
        }


        /// <summary>
        /// The reader must be on the DYMORect start element, and assigning each property can raise
        /// its change event.
        /// </summary>
        public void Deserialize(XmlReader reader)
        {
            reader.ReadStartElement(ROOT);

            Location = new DYMOPoint();
            Location.Deserialize(reader);
            Size = new DYMOSize();
            Size.Deserialize(reader);
            reader.ReadEndElement();
        }

        #endregion
    }
}
