using System;
using System.Linq;

using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// A Layout Manager that allows label objects to be dynamically layed out in a growing layout area
    /// </summary>
    [DYMOLayoutManagerExport(typeof(ILayoutManager), "GrowingDynamicLayoutManager", typeof(IGrowingDynamicLayoutManager))]
    internal class GrowingDynamicLayoutManager : BaseDynamicLayoutManager, IDYMOCloneable, IGrowingDynamicLayoutManager
    {
        /// <summary>
        /// Create a new growing dynamic layout manager
        /// </summary>
        public GrowingDynamicLayoutManager()
            : base()
        {
            // Variable length lets the area grow to fit its objects; see GrowLayoutToContain.
            LengthBehavior = ELabelLengthBehavior.VariableLength;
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
                // The bounds are recomputed from the new parent straight away.
                ResetLayoutBounds(true);
            }
        }

        /// <summary>
        /// Grow the layout area so that it contains all label objects (and rectInches, if not null) (leading edge remains fixed)
        /// </summary>
        /// <param name="rectInches">required rectangle in inches</param>
        public void GrowLayoutToContain(DYMORect rectInches)
        {
            float newRight = 0;
            float newBottom = 0;

            if (rectInches != null)
            {
                newRight = rectInches.Right;
                newBottom = rectInches.Bottom;
            }

            if (LabelObjects.Count() > 0)
            {
                // The extents are measured from the bounds' origin, so an object ending at 3.0
                // with bounds starting at 0.25 gives a width of 2.75.
                newRight = LabelObjects.Max(lo => lo.Layout.Rect.Right) - LayoutBounds.Location.X;
                newBottom = LabelObjects.Max(lo => lo.Layout.Rect.Bottom) - LayoutBounds.Location.Y;
            }
            else
            {
                // With no objects the area starts at zero and only rectInches can enlarge it.
                newRight = 0F;
                newBottom = 0F;
            }

            if (rectInches != null)
            {
                // rectInches only ever enlarges the area, never shrinks it.
                if (newRight < (rectInches.Right - LayoutBounds.Location.X))
                {
                    newRight = rectInches.Right - LayoutBounds.Location.X;
                }

                if (newBottom < (rectInches.Bottom - LayoutBounds.Location.Y))
                {
                    newBottom = rectInches.Bottom - LayoutBounds.Location.Y;
                }
            }

            // Adjust for orientation
            if (Parent.Orientation == ELabelOrientation.Standard)
            {
                // Only the strip direction grows; the cross extent is pinned to the parent's size.
                newBottom = Parent.LayoutBounds.Size.Height;
            }
            else
            {
                newRight = Parent.LayoutBounds.Size.Width;
            }

            DYMOSize newSize = new DYMOSize(newRight, newBottom);
            DYMORect loc = Parent.LayoutBounds;
            // The origin is taken from the parent, so the leading edge stays fixed.
            LayoutBounds = new DYMORect(loc.Location, newSize);
        }

        /// <summary>
        /// Corrects objLayout if it goes beyond label boundaries
        /// </summary>
        /// <param name="objLayout">obj layout to correct</param>
        /// <returns></returns>
        public override ObjectLayout CorrectLayout(ObjectLayout objLayout)
        {
            DYMORect objRect = objLayout.Rect;

            // Only out-of-bounds layouts are changed; anything already inside is returned as it
            // is.
            if (!LayoutBounds.Contains(objRect))
            {
                if (objRect.Bottom > LayoutBounds.Bottom)
                {
                    // An object hanging past the bottom is moved up to end on the bottom edge,
                    // keeping its size.
                    var newY = LayoutBounds.Bottom - objRect.Size.Height;

                    objLayout = new ObjectLayout(new DYMOPoint(objRect.Left, newY), new DYMOSize(objRect.Size.Width, objRect.Size.Height));
                }

                // Must handle the case where the image is bigger than the label
                if (Parent.Orientation == ELabelOrientation.Standard)
                {
                    // check if used the full width
                    if (objLayout.Size.Height > LayoutBounds.Size.Height)
                    {
                        // An object taller than the label is moved to the default origin and cut
                        // down to fit the remaining height.
                        ObjectLayout defaultLayout = CreateDefaultLayout();
                        float newLlabelHeight = LayoutBounds.Size.Height - defaultLayout.OriginLocation.Y;
                        float newWidth = objLayout.Size.Width;

                        // keep y origin and use already corrected height
                        objLayout = new ObjectLayout(defaultLayout.OriginLocation, new DYMOSize(newWidth, newLlabelHeight));
                    }
                }
                else
                {
                    // check if used the full height
                    if (objLayout.Size.Width > LayoutBounds.Size.Width)
                    {
                        ObjectLayout defaultLayout = CreateDefaultLayout();
                        float newHeight = objLayout.Size.Height;

                        float newLlabelWidth = LayoutBounds.Size.Width - defaultLayout.OriginLocation.X;

                        // keep x origin and use already corrected width
                        objLayout = new ObjectLayout(defaultLayout.OriginLocation, new DYMOSize(newLlabelWidth, newHeight));
                    }
                }
            }

            return objLayout;
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            GrowingDynamicLayoutManager result = new GrowingDynamicLayoutManager();
            CloneHelper(result);
            return result;
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            bool retVal = false;

            GrowingDynamicLayoutManager lm = obj as GrowingDynamicLayoutManager;
            if (lm != null)
            {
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
