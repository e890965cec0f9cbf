/*
 * Bundles a label object with two rectangles, one for the object's bounds and one for its
 * container's. It is an immutable record, filled once by the constructor and exposed through
 * read-only properties.
 */
namespace DYMO.CALROREX.Runtime
{
    using DYMO.Common;
    using System.Windows;

    [NoCoverage]
    public class LayoutInfo
    {
        readonly LabelObject _labelObject;
        readonly Rect _objectBounds;
        readonly Rect _containerBounds;

        public LabelObject LabelObject
        {
            get
            {
                return _labelObject;
            }
        }

        public Rect ObjectBounds
        {
            get
            {
                return _objectBounds;
            }
        }

        public Rect ContainerBounds
        {
            get
            {
                return _containerBounds;
            }
        }

        /// <summary>
        /// No argument is checked, so a null labelObject is stored as given.
        /// </summary>
        public LayoutInfo(LabelObject labelObject, Rect objectBounds, Rect containerBounds)
        {
            _labelObject = labelObject;
            _objectBounds = objectBounds;
            _containerBounds = containerBounds;
        }
    }
}
