using System;
using System.Xml;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.Helpers;
using System.Xml.Serialization;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Describes a label objects layout - i.e., the position and size of the label object
    /// </summary>
    public class ObjectLayout
    {
        /// <summary>
        /// Floors in inches; the defaults used when no minimum is passed.
        /// </summary>
        internal static float MINIMUMHEIGHT = (float)0.125;
        internal static float MINIMUMWIDTH = (float)0.125;

        const string OBJECT_LAYOUT = "ObjectLayout", TYPE = "Type";

        private DYMOPoint _originLocation;
        private DYMOSize _size;
        private DYMOSize _minSize;

        /// <summary>
        /// Create a new object layout
        /// </summary>
        internal ObjectLayout(DYMOPoint location, DYMOSize size, DYMOSize minSize = null)
        {
            // Events are suppressed while the layout is being built, so the constructor raises
            // nothing.
            DontFireEvents = true;

            if (minSize == null)
            {
                // The minimum is set before the size so the size check has a floor to compare
                // with.
                MinSize = new DYMOSize(ObjectLayout.MINIMUMWIDTH, ObjectLayout.MINIMUMHEIGHT);
            }
            else
            {
                MinSize = minSize;
            }

            // The size is assigned to the field, bypassing the clamp; it only takes effect through
            // the MinSize set above if the size is already present.
            _size = size;

            OriginLocation = location;

            DontFireEvents = false;
        }

        internal ObjectLayout(DYMORect rect, DYMOSize minSize) : this(rect.Location, rect.Size, minSize)
        {

        }
        /// <summary>
        /// Create a new default object layout
        /// </summary>
        internal ObjectLayout()
        {

        }

        /// <summary>
        /// Only fire events when not set to true in the constructor
        /// </summary>
        protected bool DontFireEvents
        {
            get;
            set;
        }

        /// <summary>
        /// Raised when the objects size has changed
        /// </summary>
        public event EventHandler<ObjectLayoutChangedEventArgs> OnSizeChanged;

        /// <summary>
        /// Raised when the objects location has changed
        /// </summary>
        public event EventHandler<ObjectLayoutChangedEventArgs> OnLocationChanged;

        /// <summary>
        /// The top left corner of the label object
        /// Note - this is an internal setter only, label objects location should be changed using the layout manager
        /// </summary>
        public virtual DYMOPoint OriginLocation {
            get
            {
                return _originLocation;
            }
            internal set
            {
                // Setting an equal point raises no event.
                if (!value.Equals(this._originLocation))
                {
                    this._originLocation = value;
                    FireLocationChanged ();
                }
            }
        }

        /// <summary>
        /// DYMORect composed of OriginLocation and Size
        /// </summary>
        public DYMORect Rect
        {
            get
            {
                return new DYMORect(this.OriginLocation, Size);
            }
        }

        private void FireLocationChanged(EObjectLayoutChange change = EObjectLayoutChange.Location)
        {
            if (!DontFireEvents && OnLocationChanged != null)
            {
                OnLocationChanged(this, new ObjectLayoutChangedEventArgs(change, this));
            }
        }

        /// <summary>
        /// The (inch) size of the label object
        /// Note - this is an internal setter only, label objects size should be changed using the layout manager
        /// </summary>
        public virtual DYMOSize Size {
            get
            {
                return this._size;
            }
            internal set
            {
                if (!value.Equals(this._size))
                {
                    this._size = value;
                    // Clamping sets Size again; that inner set finds the value unchanged once
                    // clamped, so the recursion stops after one step.
                    this.CheckSizeAgainstMins();
                    this.FireSizeChanged();
                }
            }
        }

        private void CheckSizeAgainstMins()
        {
            if (Size != null)
            {
                float width = Size.Width;
                if (MinSize != null && width < MinSize.Width)
                {
                    width = this.MinSize.Width;
                }

                float height = Size.Height;
                if (MinSize != null && height < MinSize.Height)
                {
                    height = this.MinSize.Height;
                }

                // This set also raises a size event when the value was clamped, in addition to the
                // one from the outer set.
                this.Size = new DYMOSize(width, height);
            }
        }

        private void FireSizeChanged(EObjectLayoutChange change = EObjectLayoutChange.Size)
        {
            if (!DontFireEvents && OnSizeChanged != null)
            {
                OnSizeChanged(this,  new ObjectLayoutChangedEventArgs(change, this));
            }
        }

        /// <summary>
        /// The smallest size allowed
        /// </summary>
        public DYMOSize MinSize {
            get
            {
                return _minSize;
            }
            set
            {
                _minSize = value;
                // Lowering or raising the minimum immediately re-clamps the current size.
                CheckSizeAgainstMins();
            }
        }

        /// <summary>
        /// clone helper
        /// </summary>
        /// <param name="other"></param>
        protected void CloneHelper(ObjectLayout other)
        {
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The clone gets new event lists, so subscribers are not carried over.
            return new ObjectLayout(this.Rect, this.MinSize);
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            bool retVal = false;

            ObjectLayout other = obj as ObjectLayout;
            // MinSize is not part of equality; a null Size is never equal to anything.
            if (other != null && Size != null && Size.Equals(other.Size) && OriginLocation.Equals(other.OriginLocation))
            {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// GetHashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // This hash is per reference, so equal layouts can hash differently in a dictionary.
            return base.GetHashCode();
        }

        /// <summary>
        /// Write the xml
        /// </summary>
        /// <param name="writer"></param>
        public void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(OBJECT_LAYOUT);

            OriginLocation.Serialize(writer);
            Size.Serialize(writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Read the xml
        /// </summary>
        /// <param name="reader"></param>
        public void Deserialize(XmlReader reader)
        {
            // The expected element order is the origin first, then the size.
            reader.ReadStartElement(OBJECT_LAYOUT);

            this.OriginLocation = new DYMOPoint();
            this.OriginLocation.Deserialize(reader);

            // The size is written to the field, so reading skips both the MinSize clamp and the
            // size event.
            this._size = new DYMOSize();
            this._size.Deserialize(reader);

            reader.ReadEndElement();
        }
    }
}
