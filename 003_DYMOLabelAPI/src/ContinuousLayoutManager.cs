using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// A Layout Manager that sets all label objects in a continuous layout line
    /// </summary>
    [DYMOLayoutManagerExport(typeof(ILayoutManager), "ContinuousLayoutManager", typeof(IContinuousLayoutManager))]
    internal class ContinuousLayoutManager : BaseLayoutManager, IDYMOCloneable, IContinuousLayoutManager
    {
        /// <summary>
        /// Create a new continuous layout manager
        /// </summary>
        public ContinuousLayoutManager() : base()
        {
            // Objects are laid end to end, so the label length follows its content.
            LengthBehavior = ELabelLengthBehavior.VariableLength;
            // Rotating the label clears its objects rather than trying to re-lay them.
            RotationBehavior = ELabelRotationBehavior.ClearObjects;
        }

        /// <summary>
        /// Change layout so that the two label objects have switched positions
        /// </summary>
        /// <param name="labelObj1"></param>
        /// <param name="labelObj2"></param>
        public void SwapObjectPositions(ILabelObject labelObj1, ILabelObject labelObj2)
        {
            // remember the origin locations before layout replacement changes them
            DYMOPoint labelObj2LastOriginLocation = (DYMOPoint)labelObj2.Layout.OriginLocation.Clone();
            // Both origins are cloned before either layout is replaced, since replacing the first
            // would otherwise move the point the second one needs.
            DYMOPoint labelObj1LastOriginLocation = (DYMOPoint)labelObj1.Layout.OriginLocation.Clone();

            // trade objects origins with consideration on the new objects sizes
            ObjectLayout labelObj1NewLayout = LayoutFactory(labelObj2LastOriginLocation, labelObj1.Layout.Size);
            // Each object keeps its own size but takes the other's origin, so objects of different
            // sizes can overlap until the locations are reset.
            ObjectLayout labelObj2NewLayout = LayoutFactory(labelObj1LastOriginLocation, labelObj2.Layout.Size);
            ReplaceLayout(labelObj1, labelObj1NewLayout);
            ReplaceLayout(labelObj2, labelObj2NewLayout);

            // resolve all possible overlaps
            ResetObjectLocations();

            // The event arguments are built but never raised.
            ObjectLayoutChangedEventArgs updateEvent = new ObjectLayoutChangedEventArgs(EObjectLayoutChange.ObjectSwap, labelObj1NewLayout);
        }

        /// <summary>
        /// Internal method that allows object location changes
        /// </summary>
        /// <param name="labelObject">the label object that changed</param>
        /// <param name="newLocation">x, y inches integer valued.</param>
        internal void UpdateLocation(ILabelObject labelObject, DYMOPoint newLocation)
        {
            // This sets the origin directly, with no overlap resolution and no bounds reset.
            labelObject.Layout.OriginLocation = newLocation;
        }

        /// <summary>
        /// rearrange label objects
        /// </summary>
        public void RearrangeLabelObjects()
        {
            // Locations are reset before bounds, so the bounds are computed from the new
            // positions.
            ResetObjectLocations();
            ResetLayoutBounds();
        }

        /// <summary>
        /// rescale the label object
        /// </summary>
        /// <param name="labelObj"></param>
        /// <param name="newSize"></param>
        public void ReSize(ILabelObject labelObj, DYMOSize newSize)
        {
            // The Size setter raises the value to MinSize, so a request below the minimum is
            // silently enlarged.
            labelObj.Layout.Size = newSize;
            // The whole strip is re-laid because a size change shifts every later object.
            ResetObjectLocations();
            ResetLayoutBounds();
        }

        /// <summary>
        /// The parent label
        /// </summary>
        public override ILabel<ILayoutManager> Parent
        {
            get
            {
                return base.Parent;
            }

            set
            {
                base.Parent = value;
                // The bounds are recomputed as soon as a parent is attached, because they derive
                // from the parent's layout bounds.
                ResetLayoutBounds(true);
            }
        }

        /// <summary>
        /// Add a label object and set it's layout
        /// </summary>
        /// <param name="labelObject"></param>
        public override void AddLabelObject(ILabelObject labelObject)
        {
            string objOrigenName = labelObject.Name;
            // This counts objects of the same runtime type and is used as the numeric suffix seed
            // for a unique name.
            int existing = LabelObjects.Where(w => w.GetType().ToString() == labelObject.GetType().ToString()).Count();
            string newName = objOrigenName;
            // On a name clash the name keeps only its letters plus the count, so "Text1" with two
            // text objects becomes "Text2".
            if (LabelObjects.FirstOrDefault(a => a.Name == objOrigenName) != null)
            {
                newName = new string(labelObject.Name.Where(Char.IsLetter).ToArray()) + existing.ToString();
            }
            else
            {
                // A null name is stored as an empty string so the later lookups compare strings.
                newName = objOrigenName ?? "";
            }

            // The loop bumps the suffix until the name is unique; this suffix is appended to the
            // full original name, not the letters-only form.
            while (LabelObjects.FirstOrDefault(a => a.Name == newName) != null)
            {
                existing++;
                newName = string.Format("{0}{1}", objOrigenName, existing);
            }

            labelObject.Name = newName;
            ObjectLayout newLayout = CreateDefaultLayout();
            // First set the MinSize of the ObjectLayout
            labelObject.Layout.MinSize = MinimumObjectSize(labelObject);
            // This call sets the size to the MinSize of the ObjectLayout
            labelObject.Layout.OriginLocation = newLayout.OriginLocation;
            // Finally set the label object size to the desired size which is bigger than min of the object
            labelObject.Layout.Size = newLayout.Size;
            // Add sets MinSize again and re-lays the strip, so the origin and size set above are
            // only provisional.
            Add(labelObject);
        }

        /// <summary>
        /// Set up a default label object layout
        /// </summary>
        /// <returns></returns>
        protected override ObjectLayout CreateDefaultLayout()
        {
            // An empty strip starts at the top-left of the manager's bounds.
            DYMOPoint origin = new DYMOPoint(LayoutBounds.Left, LayoutBounds.Top);
            if (LabelObjects.Count() > 0)
            {
                // A new object is placed right after the last object in strip order.
                origin = NextObjectLocation(SortedLabelObjects.Last());
            }

            // The default is a square whose side is the label's cross-strip extent: the height in
            // Standard orientation, the width in Portrait.
            DYMOSize defaultSize = new DYMOSize(Parent.LayoutBounds.Size.Height, Parent.LayoutBounds.Size.Height);
            if (Parent.Orientation == ELabelOrientation.Portrait)
            {
                defaultSize = new DYMOSize(Parent.LayoutBounds.Size.Width, Parent.LayoutBounds.Size.Width);
            }

            return LayoutFactory(origin, defaultSize);
        }

        /// <summary>
        /// Return the smallest size that can be used for layout
        /// </summary>
        /// <param name="labelObject">the label object</param>
        /// <returns></returns>
        public override DYMOSize MinimumObjectSize(ILabelObject labelObject)
        {
            // An object always fills the label across the strip; only its along-strip extent has a
            // floor.
            if (Parent.Orientation == ELabelOrientation.Standard)
            {
                float width = ObjectLayout.MINIMUMWIDTH;
                if (labelObject is ITextObject)
                {
                    // Text objects get a wider floor of 0.5 inch instead of MINIMUMWIDTH (0.125).
                    width = (float)(0.5);
                }

                return new DYMOSize(width, Parent.LayoutBounds.Size.Height);
            }
            else
            {
                float height = ObjectLayout.MINIMUMHEIGHT;
                return new DYMOSize(Parent.LayoutBounds.Size.Width, height);
            }
        }

        private DYMOPoint NextObjectLocation(ILabelObject refObject)
        {
            DYMOPoint nextLocation;
            DYMORect refRect = refObject.Layout.Rect;
            // Standard orientation advances along X; Portrait advances down along Y.
            nextLocation = new DYMOPoint(refRect.Right, refRect.Top);
            if (Parent.Orientation == ELabelOrientation.Portrait)
            {
                nextLocation = new DYMOPoint(refRect.Left, refRect.Bottom);
            }

          
            return nextLocation;
        }

        /// <summary>
        /// Adds a label object, sets MinSize, OriginLocation and Size, sets Layout Mgr and fires event
        /// </summary>
        /// <param name="labelObject"></param>
        /// <param name="inClone">Whether the Add call has been called from the Clone method</param>
        protected override void Add(ILabelObject labelObject, bool inClone = false)
        {
            // During cloning the copied layouts are kept as they are, without recomputing minimums
            // or positions.
            if (!inClone)
            {
                labelObject.Layout.MinSize = MinimumObjectSize(labelObject);
            }

            base.Add(labelObject);

            if (!inClone)
            {
                ResetObjectLocations();
                ResetLayoutBounds();
            }
        }

        /// <summary>
        /// Removes object layout and fires event
        /// </summary>
        /// <param name="labelObject"></param>
        protected override void Remove(ILabelObject labelObject)
        {
            base.Remove(labelObject);
            ResetObjectLocations();
            ResetLayoutBounds();
        }

        /// <summary>
        /// clear the entire layout manager
        /// </summary>
        protected override void ClearAllObjects()
        {
            // The list is copied first because base.Remove changes LabelObjects during the loop.
            foreach (var labelObject in LabelObjects.ToArray())
            {
                // base.Remove is called instead of Remove so the strip is re-laid once at the end,
                // not once per object.
                base.Remove(labelObject);
            }

            ResetObjectLocations();
            ResetLayoutBounds();
        }

        private float ConvertToInches(float lengthPoints)
        {
            // 72 points make an inch, so 36 points convert to 0.5.
            return lengthPoints / 72f;
        }

        /// <summary>
        /// Adjust the layout base on contents changes
        /// </summary>
        /// <param name="labelObject"></param>
        protected override void OnContentChanged(ILabelObject labelObject)
        {
            ResetObjectLocations();
            ResetLayoutBounds();
        }

        private void ResetObjectLocations()
        {
            // The order is taken once up front because reassigning origins below changes the sort
            // key.
            ILabelObject[] sortedlabelObjects = SortedLabelObjects.ToArray();

            for (int i = 0; i < sortedlabelObjects.Count(); i++)
            {
                var labelObject = sortedlabelObjects.ElementAt(i);
                // define the new label object origin considering the previous label object that is on bounds
                // or using the label parent rectangle.
                DYMOPoint newOrigin;
                if (i == 0)
                {
                    // The first object starts at the parent's layout bounds, not the manager's own
                    // LayoutBounds.
                    newOrigin = Parent.LayoutBounds.TopLeft;
                }
                else
                {
                    var prevLabelObject = sortedlabelObjects.ElementAt(i - 1);
                    // Each object starts exactly at the far edge of the previous one, so no gaps
                    // and no overlaps remain.
                    newOrigin = Parent.Orientation == ELabelOrientation.Standard ? new DYMOPoint(prevLabelObject.Layout.Rect.Right, prevLabelObject.Layout.Rect.Top) : new DYMOPoint(prevLabelObject.Layout.Rect.Left, prevLabelObject.Layout.Rect.Bottom);
                }
                //get the desired size of the object if available
                DYMOSize objectSize;
                if (Parent.Orientation == ELabelOrientation.Standard)
                {
                    // Unbounded along the strip, bounded across it by the label height.
                    objectSize = labelObject.GetDesiredSize(new DYMOSize(float.MaxValue, Parent.LayoutBounds.BottomLeft.Y - Parent.LayoutBounds.TopLeft.Y));
                }
                else
                {
                    objectSize = labelObject.GetDesiredSize(new DYMOSize(Parent.LayoutBounds.TopRight.X - Parent.LayoutBounds.TopLeft.X, float.MaxValue));
                }

                //compare to label minimum size to faze if the desired size is smaller
                DYMOSize labelObjectMinSize = MinimumObjectSize(labelObject);
                // Each dimension is raised to the minimum independently, so the result fills the
                // label across the strip.
                objectSize = new DYMOSize(Math.Max(labelObjectMinSize.Width, objectSize.Width), Math.Max(labelObjectMinSize.Height, objectSize.Height));

                ObjectLayout newLayout = new ObjectLayout(newOrigin, objectSize);
                // Unchanged layouts are skipped so no layout change is raised for them.
                if (!newLayout.Equals(labelObject.Layout))
                {
                    ReplaceLayout(labelObject, newLayout);
                }
            }
        }
        /// <summary>
        /// Sorted object by origin position
        /// </summary>
        public IOrderedEnumerable<ILabelObject> SortedLabelObjects
        {
            get
            {
                // The sort key follows the strip direction; objects with equal keys keep their
                // insertion order because OrderBy is stable.
                return Parent.Orientation == ELabelOrientation.Standard ? LabelObjects.OrderBy(lo => lo.Layout.OriginLocation.X) : LabelObjects.OrderBy(lo => lo.Layout.OriginLocation.Y);
            }
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            ContinuousLayoutManager result = new ContinuousLayoutManager();
            CloneHelper(result);
            return result;
        }

        /// <summary>
        /// Read the xml
        /// </summary>
        /// <param name="reader"></param>
        public override void Deserialize(XmlReader reader)
        {
            reader.Read();
            // The first child element must be the rotation behavior; an unknown name throws from
            // Enum.Parse.
            this.RotationBehavior = (ELabelRotationBehavior)Enum.Parse(typeof(ELabelRotationBehavior), reader.ReadElementContentAsString());

            if (reader.Name.Equals("LabelObjects"))
            {
                reader.Read();
                // An empty LabelObjects element is skipped by checking whether the reader has
                // already reached the root name.
                if (!reader.Name.Equals(this.GetXmlRootName()))
                {
                    // Each call must consume one object's XML, or this loop never ends.
                    while (!reader.Name.Equals("LabelObjects"))
                        AddLabelObjectFromXml(reader);
                }
            }
            // This consumes the closing element so the reader is left past this manager.
            reader.Read();
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            bool retVal = false;

            ContinuousLayoutManager lm = obj as ContinuousLayoutManager;
            if (lm != null)
            {
                // Only instances of the exact manager type can compare equal; the rest of the
                // comparison is in the base class.
                retVal = base.Equals(obj);
            }

            return retVal;
        }

        /// <summary>
        /// GetHashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
