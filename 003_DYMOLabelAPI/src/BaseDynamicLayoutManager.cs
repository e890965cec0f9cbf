/*
 * Places, sizes and aligns label objects inside LayoutBounds, and rebuilds them from XML. New
 * objects start at the top-left of the bounds at half its width and height. Moves and resizes pass
 * through CorrectLayout, which clamps a proposed rectangle into the bounds with a small buffer or
 * throws. Alignment helpers compute a target per object, clamp it with RestrictedMoveCalc and then
 * Move, which clamps again. Every size change ends in GetDesiredSize, so the object re-measures
 * its content.
 */
using System;
using System.Collections.Generic;
using DYMO.LabelAPI.Interfaces;
using System.Linq;
using System.Xml;
using DYMO.CrossPlatform.Common.Helpers;

namespace DYMO.LabelAPI
{
    class BaseDynamicLayoutManager : BaseLayoutManager
    {
        public BaseDynamicLayoutManager()
        {
            // Deserialize overwrites this default with the stored value.
            RotationBehavior = ELabelRotationBehavior.ClearObjects;
        }

        /// <summary>
        /// When inClone is false the object is normalized first: the margin is reset to a
        /// default-constructed thickness, MinSize is filled only if unset, and the origin and size
        /// are replaced by the default layout. A clone keeps its copied geometry. Either way the
        /// object is measured before base.Add, which always receives false.
        /// </summary>
        protected override void Add(ILabelObject labelObject, Boolean inClone = false)
        {
            if (!inClone)
            {
                if (!labelObject.Margin.Equals(new DYMOThickness()))
                {
                    labelObject.Margin = new DYMOThickness();
                }
                var defaultObjectLayout = CreateDefaultLayout();
                if (labelObject.Layout.MinSize == null)
                {
                    labelObject.Layout.MinSize = MinimumObjectSize(labelObject);
                }
                labelObject.Layout.OriginLocation = defaultObjectLayout.OriginLocation;
                labelObject.Layout.Size = defaultObjectLayout.Size;
            }

            labelObject.GetDesiredSize(labelObject.Layout.Size);
            base.Add(labelObject, false);
        }

        /// <summary>
        /// Every object gets the same fixed minimum, whatever its type or content.
        /// </summary>
        public override DYMOSize MinimumObjectSize(ILabelObject labelObject)
        {
            return new DYMOSize(ObjectLayout.MINIMUMWIDTH, ObjectLayout.MINIMUMHEIGHT);
        }

        /// <summary>
        /// Example: bounds at (0.1, 0.05) sized 3 x 1 give origin (0.1, 0.05) and size 1.5 x 0.5.
        /// </summary>
        protected override ObjectLayout CreateDefaultLayout()
        {
            var objOrigin = new DYMOPoint(LayoutBounds.Left, LayoutBounds.Top);
            var size = new DYMOSize(LayoutBounds.Size.Width / 2, LayoutBounds.Size.Height / 2);
            return ObjectLayoutFactory.Create(objOrigin, size);
        }

        /// <summary>
        /// A layout that fits is returned unchanged. Otherwise the left and top edges are pushed at
        /// least buffer inside, and width and height are trimmed so the right and bottom edges stay
        /// 2 * buffer inside. An object overflowing on the right is shrunk, not shifted: with
        /// bounds from 0 to 2, left 1.5 and width 1 give width 2 - 1.5 - 0.02 = 0.48. The original
        /// MinSize is kept.
        /// </summary>
        public virtual ObjectLayout CorrectLayout(ObjectLayout objLayout)
        {
            DYMORect rect = objLayout.Rect;
            if (!LayoutBounds.Contains(rect))
            {
                DYMORect tRect = LayoutBounds;
                var buffer = 0.01f;
                var left = rect.Left;
                var top = rect.Y;
                var width = rect.Size.Width;
                var height = rect.Size.Height;
                if (left < tRect.X + buffer) left = tRect.X + buffer;
                if (top < tRect.Y + buffer) top = tRect.Y + buffer;
                if (tRect.Right < left + width + 2 * buffer) width = tRect.Right - left - 2 * buffer;
                if (tRect.Bottom < top + height + 2 * buffer) height = tRect.Bottom - top - 2 * buffer;
                rect = new DYMORect(new DYMOPoint(left, top), new DYMOSize(width, height));
                // Trimming can still leave a rectangle the bounds reject, and the caller then gets
                // NotSupportedException.
                if (!LayoutBounds.Contains(rect))
                {
                    throw new NotSupportedException("Adjusted layout does not fit within the label");
                }
                objLayout = new ObjectLayout(rect, objLayout.MinSize);
            }
            return objLayout;
        }

        /// <summary>
        /// Re-measures against the current layout size.
        /// </summary>
        protected override void OnContentChanged(ILabelObject labelObject)
        {
            labelObject.GetDesiredSize(labelObject.Layout.Size);
        }

        /// <summary>
        /// Base handling runs first, then a sender that is a label object is re-measured. ReSize
        /// also calls this directly, passing the object as sender.
        /// </summary>
        protected override void LayoutOnSizeChanged(object sender, ObjectLayoutChangedEventArgs e)
        {
            base.LayoutOnSizeChanged(sender, e);

            var labelObject = sender as ILabelObject;
            if (labelObject != null)
            {
                OnContentChanged(labelObject);
            }
        }

        /// <summary>
        /// The rectangle keeps the current size and is corrected, but only its origin is written
        /// back, so any width or height trimming from CorrectLayout is dropped. Throws
        /// NotSupportedException when no fitting rectangle is found.
        /// </summary>
        public void Move(ILabelObject labelObj, DYMOPoint newLocation)
        {
            ObjectLayout newObjectLayout = new ObjectLayout(newLocation, labelObj.Layout.Size, labelObj.Layout.MinSize);

            newObjectLayout = CorrectLayout(newObjectLayout);

            labelObj.Layout.OriginLocation = newObjectLayout.OriginLocation;
        }

        /// <summary>
        /// This mirrors Move: the origin stays, only the corrected size is written back, and the
        /// size-change call makes the object re-measure.
        /// </summary>
        public void ReSize(ILabelObject labelObj, DYMOSize newSize)
        {
            ObjectLayout newObjectLayout = new ObjectLayout(labelObj.Layout.OriginLocation, newSize, labelObj.Layout.MinSize);
            newObjectLayout = CorrectLayout(newObjectLayout);
            labelObj.Layout.Size = newObjectLayout.Size;

            LayoutOnSizeChanged(labelObj, new ObjectLayoutChangedEventArgs(EObjectLayoutChange.Size, labelObj.Layout, null));
        }

        /// <summary>
        /// ReSize runs through CorrectLayout, so the final size can come out slightly smaller than
        /// the full bounds.
        /// </summary>
        public T AddFullsizeLabelObject<T>() where T : ILabelObject
        {
            T labelObject = AddLabelObject<T>();
            ReSize(labelObject, LayoutBounds.Size);
            return labelObject;
        }

        /// <summary>
        /// Aligns objects to each other, so the shared edge or centre comes from the group itself.
        /// </summary>
        public void AlignLabelObjectsHorizontal(System.Collections.Generic.IEnumerable<DYMO.LabelAPI.Interfaces.ILabelObject> labelObjects, EHorizAlignment horizAlignment)
        {
            switch (horizAlignment)
            {
                case EHorizAlignment.Left:
                    AlignObjectsHorizontalLeft(labelObjects);
                    break;
                case EHorizAlignment.Center:
                    AlignObjectsHorizontalCenter(labelObjects);
                    break;
                case EHorizAlignment.Right:
                    AlignObjectsHorizontalRight(labelObjects);
                    break;
                default:
                    throw new ArgumentException("Unknown horizontal alignment");
            }
        }

        public void AlignLabelObjectsVertical(System.Collections.Generic.IEnumerable<DYMO.LabelAPI.Interfaces.ILabelObject> labelObjects, EVertAlignment vertAlignment)
        {
            switch (vertAlignment)
            {
                case EVertAlignment.Top:
                    AlignObjectsVerticalTop(labelObjects);
                    break;
                case EVertAlignment.Middle:
                    AlignObjectsVerticalMiddle(labelObjects);
                    break;
                case EVertAlignment.Bottom:
                    AlignObjectsVerticalBottom(labelObjects);
                    break;
                default:
                    throw new ArgumentException("Unknown vertical alignment");
            }
        }

        /// <summary>
        /// MoveRequestHelper clamps a rectangle of the object's current size against LayoutBounds,
        /// and this returns that rectangle's location.
        /// </summary>
        private DYMOPoint RestrictedMoveCalc(DYMOPoint newLoc, ILabelObject labelObject)
        {
            return MoveRequestHelper.PrintableAreaRestrictedMoveRequest(new DYMORect(newLoc, labelObject.Layout.Size), LayoutBounds).Location;
        }

        private void AlignObjectsHorizontalLeft(IEnumerable<ILabelObject> labelObjects)
        {
            // Min, like the Max and Average below, throws InvalidOperationException on an empty
            // sequence. The sequence is enumerated twice.
            var left = labelObjects.Min(p => p.Layout.Rect.Left);
            foreach (ILabelObject labelObject in labelObjects)
            {
                var newLoc = RestrictedMoveCalc(new DYMOPoint(left, labelObject.Layout.Rect.Top), labelObject);
                Move(labelObject, newLoc);
            }
        }

        private void AlignObjectsHorizontalCenter(IEnumerable<ILabelObject> labelObjects)
        {
            // Average of the centres, not the midpoint of the group's extent: centres at 1 and 3
            // give 2, so an object 1 wide gets X = 1.5.
            var mid = labelObjects.Average(p => p.Layout.Rect.Center.X);
            foreach (ILabelObject labelObject in labelObjects)
            {
                var newLoc = RestrictedMoveCalc(new DYMOPoint(mid - labelObject.Layout.Size.Width / 2f, labelObject.Layout.Rect.Top), labelObject);
                Move(labelObject, newLoc);
            }
        }

        private void AlignObjectsHorizontalRight(IEnumerable<ILabelObject> labelObjects)
        {
            // Each origin is the group's rightmost edge minus the object's own width: right 2.4
            // and width 0.5 give X = 1.9.
            var right = labelObjects.Max(p => p.Layout.Rect.Right);
            foreach (ILabelObject labelObject in labelObjects)
            {
                var newLoc = RestrictedMoveCalc(new DYMOPoint(right - labelObject.Layout.Size.Width, labelObject.Layout.Rect.Top), labelObject);
                Move(labelObject, newLoc);
            }
        }


        private void AlignObjectsVerticalTop(IEnumerable<ILabelObject> labelObjects)
        {
            var top = labelObjects.Min(p => p.Layout.Rect.Top);
            foreach (ILabelObject labelObject in labelObjects)
            {
                var newLoc = RestrictedMoveCalc(new DYMOPoint(labelObject.Layout.Rect.Left, top), labelObject);
                Move(labelObject, newLoc);
            }
        }

        private void AlignObjectsVerticalMiddle(IEnumerable<ILabelObject> labelObjects)
        {
            // Vertical counterpart of the centre case: an average centre Y, minus half of each
            // object's height.
            var mid = labelObjects.Average(p => p.Layout.Rect.Center.Y);
            foreach (ILabelObject labelObject in labelObjects)
            {
                var newLoc = RestrictedMoveCalc(new DYMOPoint(labelObject.Layout.Rect.Left, mid - labelObject.Layout.Size.Height / 2f), labelObject);
                Move(labelObject, newLoc);
            }
        }

        private void AlignObjectsVerticalBottom(IEnumerable<ILabelObject> labelObjects)
        {
            // Each origin is the group's lowest bottom minus the object's own height.
            var bottom = labelObjects.Max(p => p.Layout.Rect.Bottom);
            foreach (ILabelObject labelObject in labelObjects)
            {
                var newLoc = RestrictedMoveCalc(new DYMOPoint(labelObject.Layout.Rect.Left, bottom - labelObject.Layout.Size.Height), labelObject);
                Move(labelObject, newLoc);
            }
        }

        /// <summary>
        /// Label-relative aligns position each object on its own against Parent, independent of the
        /// others.
        /// </summary>
        private void AlignToLabelHorizontalRight(IEnumerable<ILabelObject> labelObjects)
        {
            foreach (ILabelObject labelObject in labelObjects)
            {
                var newLoc = RestrictedMoveCalc(new DYMOPoint(Parent.LayoutBounds.Right - labelObject.Layout.Size.Width, labelObject.Layout.Rect.Top), labelObject);
                Move(labelObject, newLoc);
            }
        }

        private void AlignToLabelHorizontalCenter(IEnumerable<ILabelObject> labelObjects)
        {
            foreach (ILabelObject labelObject in labelObjects)
            {
                // The centre comes from half of Parent.LabelSize, not LayoutBounds: label width 4
                // and object width 1 give X = 1.5 before clamping.
                var newLoc = RestrictedMoveCalc(new DYMOPoint(Parent.LabelSize.Width / 2f - labelObject.Layout.Size.Width / 2f, labelObject.Layout.Rect.Top), labelObject);
                Move(labelObject, newLoc);
            }
        }

        private void AlignToLabelHorizontalLeft(IEnumerable<ILabelObject> labelObjects)
        {
            foreach (ILabelObject labelObject in labelObjects)
            {
                var newLoc = RestrictedMoveCalc(new DYMOPoint(Parent.LayoutBounds.Left, labelObject.Layout.Rect.Top), labelObject);
                Move(labelObject, newLoc);
            }
        }


        private void AlignToLabelVerticalBottom(IEnumerable<ILabelObject> labelObjects)
        {
            foreach (ILabelObject labelObject in labelObjects)
            {
                var newLoc = RestrictedMoveCalc(new DYMOPoint(labelObject.Layout.Rect.Left, Parent.LayoutBounds.Bottom - labelObject.Layout.Size.Height), labelObject);
                Move(labelObject, newLoc);
            }
        }

        private void AlignToLabelVerticalMiddle(IEnumerable<ILabelObject> labelObjects)
        {
            foreach (ILabelObject labelObject in labelObjects)
            {
                // Half of Parent.LabelSize height, as in the horizontal centre case.
                var newLoc = RestrictedMoveCalc(new DYMOPoint(labelObject.Layout.Rect.Left, Parent.LabelSize.Height / 2f - labelObject.Layout.Size.Height / 2f), labelObject);
                Move(labelObject, newLoc);
            }
        }

        private void AlignToLabelVerticalTop(IEnumerable<ILabelObject> labelObjects)
        {
            foreach (ILabelObject labelObject in labelObjects)
            {
                var newLoc = RestrictedMoveCalc(new DYMOPoint(labelObject.Layout.Rect.Left, Parent.LayoutBounds.Top), labelObject);
                Move(labelObject, newLoc);
            }
        }


        /// <summary>
        /// Unknown enum values throw ArgumentException, as in the group alignments.
        /// </summary>
        public void AlignToLabelHorizontal(System.Collections.Generic.IEnumerable<DYMO.LabelAPI.Interfaces.ILabelObject> labelObjects, EHorizAlignment horizAlignment)
        {
            switch (horizAlignment)
            {
                case EHorizAlignment.Left:
                    AlignToLabelHorizontalLeft(labelObjects);
                    break;
                case EHorizAlignment.Center:
                    AlignToLabelHorizontalCenter(labelObjects);
                    break;
                case EHorizAlignment.Right:
                    AlignToLabelHorizontalRight(labelObjects);
                    break;
                default:
                    throw new ArgumentException("Unknown horizontal alignment");
            }
        }

        public void AlignToLabelVertical(System.Collections.Generic.IEnumerable<DYMO.LabelAPI.Interfaces.ILabelObject> labelObjects, EVertAlignment vertAlignment)
        {
            switch (vertAlignment)
            {
                case EVertAlignment.Top:
                    AlignToLabelVerticalTop(labelObjects);
                    break;
                case EVertAlignment.Middle:
                    AlignToLabelVerticalMiddle(labelObjects);
                    break;
                case EVertAlignment.Bottom:
                    AlignToLabelVerticalBottom(labelObjects);
                    break;
                default:
                    throw new ArgumentException("Unknown vertical alignment");
            }
        }

        /// <summary>
        /// Expects the rotation element first, then an optional LabelObjects element. Enum.Parse
        /// throws on a name that isn't an ELabelRotationBehavior member.
        /// </summary>
        public override void Deserialize(XmlReader reader)
        {
            reader.Read();

            RotationBehavior = (ELabelRotationBehavior)Enum.Parse(typeof(ELabelRotationBehavior), reader.ReadElementContentAsString());

            if (reader.Name.Equals("LabelObjects"))
            {
                reader.Read();

                // A root-named node right after LabelObjects means the collection is empty.
                // Otherwise each AddLabelObjectFromXml call must advance the reader, because the
                // loop ends only on the next node named LabelObjects.
                if (!reader.Name.Equals(this.GetXmlRootName()))
                {
                    while (!reader.Name.Equals("LabelObjects"))
                    {
                        AddLabelObjectFromXml(reader);
                    }
                }
            }
            // Runs even when no LabelObjects element was present.
            reader.Read();
        }

    }
}
