/*
 * Snaps a label object that is being moved or resized to the edges and centers of the other frames
 * in an EditObjectFrameList, and draws adorners over that list. Guidelines appear where edges line
 * up exactly, and warning lines appear where the object reaches the label's bounds.
 * HandleObjectMove runs each step: it clears the list's adorners, snaps a single object when
 * snapping is on, then collects guideline and warning-line adorners and adds them to the adorner
 * layer last. Snapping must run first, because guidelines need exactly equal edge positions, which
 * a snap produces. Group moves skip snapping and guidelines and only get warning lines, taken from
 * the group bounds.
 */
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>
    /// The GuidelineManager holds all settings for guidelines
    /// </summary>
    public class GuidelineManager
    {
        /// <summary>
        /// Added at both ends of every guideline, so the line reaches 5 units past the outermost
        /// aligned frames.
        /// </summary>
        private const int EXTENSION = 5; // 5 points extension to guidelines

        /// <summary>
        /// Supplies the frames to compare against, hosts the adorners, and provides the brushes and
        /// label bounds. When it is null, ClearGuidelines returns without doing anything.
        /// </summary>
        private EditObjectFrameList _frameList;

        /// <summary>
        /// Gates only SnapObject; guidelines and warning lines are drawn whether or not snapping is
        /// on.
        /// </summary>
        public bool IsSnappingEnabled { get; set; }
        /// <summary>
        /// A distance snaps only when it is strictly less than this value, in the same units as
        /// ObjectBounds. With 10, a gap of 9.9 snaps and a gap of 10 does not.
        /// </summary>
        public int SnappingThreshold { get; set; }

        #region Constructors

        /// <summary>
        /// Uses a default snapping threshold of 10.
        /// </summary>
        public GuidelineManager(EditObjectFrameList frameList) : this(frameList, 10)
        {
        }

        /// <summary>
        /// Snapping starts enabled; callers turn it off through IsSnappingEnabled.
        /// </summary>
        public GuidelineManager(EditObjectFrameList frameList, int snappingThreshold)
        {
            _frameList = frameList;
            IsSnappingEnabled = true;
            SnappingThreshold = snappingThreshold;
        }

        #endregion

        #region Handlers
        /// <summary>
        /// Handles snapping and displaying the guidelines and warning lines
        /// </summary>
        /// <param name="e"></param>
        internal void HandleObjectMove(ObjectManipulateEventArgs e)
        {
            // For a non-group move, OriginalSource must be an IObjectEditFrame<LabelObject>,
            // because its ObjectBounds are read below without a null check.
            IObjectEditFrame<LabelObject> objectFrame = e.OriginalSource as IObjectEditFrame<LabelObject>;

            Rect gBounds = Rect.Empty;
            if (e.GroupBounds != Rect.Empty)
            {
                gBounds = new Rect(e.GroupBounds.X, e.GroupBounds.Y, e.GroupBounds.Width, e.GroupBounds.Height);
            }
            // Non-empty group bounds mark a group move, which is not snapped and gets no
            // guidelines.
            bool isgroup = !Rect.Empty.Equals(gBounds);
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(_frameList);
            // Old adorners go first, so each move event shows only lines for the current position.
            ClearGuidelines();
            if (IsSnappingEnabled && !isgroup)
            {
                // Runs before AddGuidelines so the exact-equality tests there see the snapped
                // bounds.
                SnapObject(e);
            }
            // New adorners are collected here and added to the layer together at the end.
            List<Adorner> adornersToAdd = new List<Adorner>();
            if (!isgroup)
                AddGuidelines(adornerLayer, objectFrame, adornersToAdd);
            // Read after SnapObject, so the warning lines follow the snapped bounds.
            Rect frameBounds = isgroup ? gBounds : objectFrame.ObjectBounds;
            if (e.IsResize)
            {
                // Growing the size by 1 moves the right and bottom edges out by 1, so the warning
                // shows when the resized object is within 1 unit of the label edge. For example, x
                // 0 and width 99 against a label right edge of 100 gives Right 100, and the >=
                // test fires.
                AddWarningLines(adornerLayer, new Rect(frameBounds.X, frameBounds.Y, frameBounds.Width + 1, frameBounds.Height + 1), adornersToAdd);
            }
            else
            {
                AddWarningLines(adornerLayer, frameBounds, adornersToAdd);
            }

            foreach (Adorner adorner in adornersToAdd)
            {
                adornerLayer.Add(adorner);
            }
        }

        /// <summary>
        /// Clears all guidelines. Should be called when mouse buttons is released to ensure that every guideline added on selection change or mouse over is removed.
        /// </summary>
        public void ClearGuidelines()
        {
            // A missing frame list means there is nothing to remove adorners from.
            if (_frameList == null)
            {
                return;
            }

            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(_frameList);
            // Removes every adorner attached to the frame list, not only guidelines. GetAdorners
            // returns null when the element has none.
            Adorner[] adorners = adornerLayer.GetAdorners(_frameList);
            if (adorners != null)
            {
                foreach (Adorner adorner in adorners)
                {
                    adornerLayer.Remove(adorner);
                }
            }
        }

        private void SnapObject(ObjectManipulateEventArgs e)
        {
            IObjectEditFrame<LabelObject> objectFrame = e.OriginalSource as IObjectEditFrame<LabelObject>;

            // Each of these queries is deferred, so it reads objectFrame.ObjectBounds every time
            // Count or OrderBy enumerates it. ObjectBounds must therefore not be assigned until
            // the queries below have been consumed.
            IEnumerable<double> hLeftToHLeft = _frameList.ObjectEditFramList.Cast<IObjectEditFrame<LabelObject>>().Where((IObjectEditFrame<LabelObject> frame) =>
            {
                return frame != objectFrame && (Math.Abs(frame.ObjectBounds.Left - objectFrame.ObjectBounds.Left) < SnappingThreshold ||
                       Math.Abs(frame.ObjectBounds.Right - objectFrame.ObjectBounds.Left) < SnappingThreshold);
            }).Select((IObjectEditFrame<LabelObject> frame) =>
            {
                // When the two left edges are within the threshold, that offset wins; otherwise
                // the offset goes to the other frame's right edge. For example, with threshold 10
                // and the moved Left at 52, a frame spanning 20–50 fails the left test (32) and
                // passes the right test (2), so it yields -2 and the object abuts that frame at
                // 50.
                return Math.Abs(frame.ObjectBounds.Left - objectFrame.ObjectBounds.Left) < SnappingThreshold ? frame.ObjectBounds.Left - objectFrame.ObjectBounds.Left : frame.ObjectBounds.Right - objectFrame.ObjectBounds.Left;
            });

            IEnumerable<double> hRightToHRight = _frameList.ObjectEditFramList.Cast<IObjectEditFrame<LabelObject>>().Where((IObjectEditFrame<LabelObject> frame) =>
            {
                return frame != objectFrame && (Math.Abs(frame.ObjectBounds.Left - objectFrame.ObjectBounds.Right) < SnappingThreshold ||
                       Math.Abs(frame.ObjectBounds.Right - objectFrame.ObjectBounds.Right) < SnappingThreshold);
            }).Select((IObjectEditFrame<LabelObject> frame) =>
            {
                // Mirrors the left case: a right-to-right offset is preferred, else the offset
                // from the moved right edge to the other frame's left edge.
                return Math.Abs(frame.ObjectBounds.Right - objectFrame.ObjectBounds.Right) < SnappingThreshold ? frame.ObjectBounds.Right - objectFrame.ObjectBounds.Right : frame.ObjectBounds.Left - objectFrame.ObjectBounds.Right;
            });

            IEnumerable<double> vTopToVTop = _frameList.ObjectEditFramList.Cast<IObjectEditFrame<LabelObject>>().Where((IObjectEditFrame<LabelObject> frame) =>
            {
                return frame != objectFrame && (Math.Abs(frame.ObjectBounds.Top - objectFrame.ObjectBounds.Top) < SnappingThreshold ||
                       Math.Abs(frame.ObjectBounds.Bottom - objectFrame.ObjectBounds.Top) < SnappingThreshold);
            }).Select((IObjectEditFrame<LabelObject> frame) =>
            {
                // Same rule vertically: top-to-top is preferred, else the other frame's bottom
                // against the moved top.
                return Math.Abs(frame.ObjectBounds.Top - objectFrame.ObjectBounds.Top) < SnappingThreshold ? frame.ObjectBounds.Top - objectFrame.ObjectBounds.Top : frame.ObjectBounds.Bottom - objectFrame.ObjectBounds.Top;
            });

            IEnumerable<double> vBottomToVBottom = _frameList.ObjectEditFramList.Cast<IObjectEditFrame<LabelObject>>().Where((IObjectEditFrame<LabelObject> frame) =>
            {
                return frame != objectFrame && (Math.Abs(frame.ObjectBounds.Top - objectFrame.ObjectBounds.Bottom) < SnappingThreshold ||
                       Math.Abs(frame.ObjectBounds.Bottom - objectFrame.ObjectBounds.Bottom) < SnappingThreshold);
            }).Select((IObjectEditFrame<LabelObject> frame) =>
            {
                // Bottom-to-bottom is preferred, else the other frame's top against the moved
                // bottom.
                return Math.Abs(frame.ObjectBounds.Bottom - objectFrame.ObjectBounds.Bottom) < SnappingThreshold ? frame.ObjectBounds.Bottom - objectFrame.ObjectBounds.Bottom : frame.ObjectBounds.Top - objectFrame.ObjectBounds.Bottom;
            });

            IEnumerable<double> hCenterToHCenter = _frameList.ObjectEditFramList.Cast<IObjectEditFrame<LabelObject>>().Where((IObjectEditFrame<LabelObject> frame) =>
            {
                // Center offsets only match centers to centers; they are used when moving but
                // never when resizing.
                return (frame != objectFrame && Math.Abs(Tools.GetHCenter(frame.ObjectBounds) - Tools.GetHCenter(objectFrame.ObjectBounds)) < SnappingThreshold);

            }).Select((IObjectEditFrame<LabelObject> frame) =>
            {
                return Tools.GetHCenter(frame.ObjectBounds) - Tools.GetHCenter(objectFrame.ObjectBounds);
            });

            IEnumerable<double> vCenterToVCenter = _frameList.ObjectEditFramList.Cast<IObjectEditFrame<LabelObject>>().Where((IObjectEditFrame<LabelObject> frame) =>
            {
                return (frame != objectFrame && Math.Abs(Tools.GetVCenter(frame.ObjectBounds) - Tools.GetVCenter(objectFrame.ObjectBounds)) < SnappingThreshold);

            }).Select((IObjectEditFrame<LabelObject> frame) =>
            {
                return Tools.GetVCenter(frame.ObjectBounds) - Tools.GetVCenter(objectFrame.ObjectBounds);
            });

            // Working copies are changed below and turned into one Rect at the end, so
            // ObjectBounds is assigned at most once.
            double x = objectFrame.ObjectBounds.X;
            double y = objectFrame.ObjectBounds.Y;
            double w = objectFrame.ObjectBounds.Width;
            double h = objectFrame.ObjectBounds.Height;
            if (e.IsResize)
            {
                // While resizing, only the edge being dragged snaps; the nearest candidate by
                // absolute offset is chosen.
                if (hLeftToHLeft.Count() > 0 && e.hDirection == ObjectHorizonMovingDirection.Left)
                {
                    double d = hLeftToHLeft.OrderBy(p => Math.Abs(p)).First();
                    // Width and position move by the same offset, so the right edge stays fixed.
                    // For example, x 52 and w 40 (right 92) with d = -2 gives x 50 and w 42,
                    // keeping right 92.
                    w -= d;                    //Width changes
                    x += d;  //position moves
                    // With the aspect ratio locked, the offset is scaled by the aspect ratio and
                    // applied to the other dimension. A top corner thumb also moves y so that the
                    // bottom edge stays in place.
                    if (e.checkAspecratio)
                    {
                        // The ratio uses the bounds from before this call. For example, width 40,
                        // height 20 and d = -2 give d = -1, so h grows by 1. A zero width leaves d
                        // unscaled.
                        d = objectFrame.ObjectBounds.Width > 0 ? d * objectFrame.ObjectBounds.Height / objectFrame.ObjectBounds.Width : d;
                        if (e.ThumbName == "PART_TopLeftSize")
                        {
                            y += d;
                        }
                        h -= d;
                    }
                }
                else if (hRightToHRight.Count() > 0 && e.hDirection == ObjectHorizonMovingDirection.Right)
                {
                    // Dragging the right edge only changes the width; x stays put.
                    double d = hRightToHRight.OrderBy(p => Math.Abs(p)).First();

                    w += d;
                    if (e.checkAspecratio)
                    {
                        d = objectFrame.ObjectBounds.Width > 0 ? d * objectFrame.ObjectBounds.Height / objectFrame.ObjectBounds.Width : d;
                        // A top-right thumb raises y by the height change so the bottom edge stays
                        // in place.
                        if (e.ThumbName == "PART_TopRightSize")
                        {
                            y -= d;
                        }
                        h += d;
                    }
                }

                // The vertical edge is checked separately from the horizontal one, so a corner
                // drag can apply both adjustments in one call, each adding its own change.
                if (vTopToVTop.Count() > 0 && e.vDirection == ObjectVerticalMovingDirection.Top)
                {
                    double d = vTopToVTop.OrderBy(p => Math.Abs(p)).First();

                    h -= d;
                    // Height and y move by the same offset, keeping the bottom edge fixed.
                    y += d;
                    if (e.checkAspecratio)
                    {
                        // The inverse ratio (width over height) turns a height change into a width
                        // change. The top-left thumb also moves x so the right edge stays in
                        // place.
                        d = objectFrame.ObjectBounds.Height > 0 ? d * objectFrame.ObjectBounds.Width / objectFrame.ObjectBounds.Height : d;
                        if (e.ThumbName == "PART_TopLeftSize")
                        {
                            x += d;
                        }
                        w -= d;
                    }
                }
                else if (vBottomToVBottom.Count() > 0 && e.vDirection == ObjectVerticalMovingDirection.Bottom)
                {
                    // Dragging the bottom edge only changes the height; y stays put.
                    double d = vBottomToVBottom.OrderBy(p => Math.Abs(p)).First();
                    h += d;
                    if (e.checkAspecratio)
                    {
                        d = objectFrame.ObjectBounds.Height > 0 ? d * objectFrame.ObjectBounds.Width / objectFrame.ObjectBounds.Height : d;
                        // A bottom-left thumb moves x left by the width change so the right edge
                        // stays in place.
                        if (e.ThumbName == "PART_BottomLeftSize")
                        {
                            x -= d;
                        }
                        w += d;
                    }
                }
            }
            else
            {
                // When moving, each axis takes one snap in the order edge-left, edge-right, then
                // center, even if a lower-priority candidate is closer. Within a group the
                // smallest absolute offset wins; for example, offsets {-7, 3} give 3.
                if (hLeftToHLeft.Count() > 0)
                {
                    x += hLeftToHLeft.OrderBy(p => Math.Abs(p)).First();
                }
                else if (hRightToHRight.Count() > 0)
                {
                    x += hRightToHRight.OrderBy(p => Math.Abs(p)).First();
                }
                else if (hCenterToHCenter.Count() > 0)
                {
                    x += hCenterToHCenter.OrderBy(p => Math.Abs(p)).First();
                }

                if (vTopToVTop.Count() > 0)
                {
                    y += vTopToVTop.OrderBy(p => Math.Abs(p)).First();
                }
                else if (vBottomToVBottom.Count() > 0)
                {
                    y += vBottomToVBottom.OrderBy(p => Math.Abs(p)).First();
                }
                else if (vCenterToVCenter.Count() > 0)
                {
                    y += vCenterToVCenter.OrderBy(p => Math.Abs(p)).First();
                }
            }

            // Sizes are clamped at 0 because a Rect cannot have a negative width or height.
            Rect snappedObjectFrameBounds = new Rect(x, y, Math.Max(0, w), Math.Max(0, h));
            // The snap is applied only if the whole snapped rectangle stays inside the label;
            // otherwise ObjectBounds keeps its unsnapped value.
            if (objectFrame.LabelBounds.Contains(snappedObjectFrameBounds))
                objectFrame.ObjectBounds = snappedObjectFrameBounds;
        }

        private void AddGuidelines(AdornerLayer adornerLayer, IObjectEditFrame<LabelObject> objectFrame, List<Adorner> adornersToAdd)
        {
            // Matches use exact equality with no threshold, and the moved frame itself is not
            // excluded. It always matches its own edges, so each Count() > 1 test below means at
            // least one other frame lines up.
            IEnumerable<Rect> hLeftToHLeft = _frameList.ObjectEditFramList.Cast<IObjectEditFrame<LabelObject>>().
                Where((IObjectEditFrame<LabelObject> frame) =>
                {
                    return frame.ObjectBounds.Left == objectFrame.ObjectBounds.Left || frame.ObjectBounds.Right == objectFrame.ObjectBounds.Left;
                }).Select((IObjectEditFrame<LabelObject> frame) =>
                {
                    return frame.ObjectBounds;
                });
            IEnumerable<Rect> hRightToHRight = _frameList.ObjectEditFramList.Cast<IObjectEditFrame<LabelObject>>().
                Where((IObjectEditFrame<LabelObject> frame) =>
                {
                    // A frame whose left edge touches the moved right edge also counts, so objects
                    // placed side by side get a shared line.
                    return frame.ObjectBounds.Right == objectFrame.ObjectBounds.Right || frame.ObjectBounds.Left == objectFrame.ObjectBounds.Right;
                }).Select((IObjectEditFrame<LabelObject> frame) =>
                {
                    return frame.ObjectBounds;
                });
            IEnumerable<Rect> vTopToVTop = _frameList.ObjectEditFramList.Cast<IObjectEditFrame<LabelObject>>().
                Where((IObjectEditFrame<LabelObject> frame) =>
                {
                    return frame.ObjectBounds.Top == objectFrame.ObjectBounds.Top || frame.ObjectBounds.Bottom == objectFrame.ObjectBounds.Top;
                }).Select((IObjectEditFrame<LabelObject> frame) =>
                {
                    return frame.ObjectBounds;
                });
            IEnumerable<Rect> vBottomToVBottom = _frameList.ObjectEditFramList.Cast<IObjectEditFrame<LabelObject>>().
                Where((IObjectEditFrame<LabelObject> frame) =>
                {
                    return frame.ObjectBounds.Bottom == objectFrame.ObjectBounds.Bottom || frame.ObjectBounds.Top == objectFrame.ObjectBounds.Bottom;
                }).Select((IObjectEditFrame<LabelObject> frame) =>
                {
                    return frame.ObjectBounds;
                });
            IEnumerable<Rect> hCenterToHCenter = _frameList.ObjectEditFramList.Cast<IObjectEditFrame<LabelObject>>().
                Where((IObjectEditFrame<LabelObject> frame) =>
                {
                    // The center is computed inline as Left + Width/2; a guideline appears only
                    // when the two centers are exactly equal.
                    return frame.ObjectBounds.Left + frame.ObjectBounds.Width/2 == objectFrame.ObjectBounds.Left + objectFrame.ObjectBounds.Width / 2;
                }).Select((IObjectEditFrame<LabelObject> frame) =>
                {
                    return frame.ObjectBounds;
                });
            IEnumerable<Rect> vCenterToVCenter = _frameList.ObjectEditFramList.Cast<IObjectEditFrame<LabelObject>>().
                Where((IObjectEditFrame<LabelObject> frame) =>
                {
                    return frame.ObjectBounds.Top + frame.ObjectBounds.Height / 2 == objectFrame.ObjectBounds.Top + objectFrame.ObjectBounds.Height / 2;
                }).Select((IObjectEditFrame<LabelObject> frame) =>
                {
                    return frame.ObjectBounds;
                });

            if (hLeftToHLeft.Count() > 1)
            {
                // The line spans every matched frame, including the moved one. For example, moved
                // top 10 and bottom 30 with another frame at top 60 and bottom 90 give a vertical
                // line from y 5 to y 95.
                double minTop = (from Rect rect in hLeftToHLeft select rect.Top).Min();

                double maxBottom = (from Rect rect in hLeftToHLeft select rect.Bottom).Max();

                adornersToAdd.Add(new GuidelineAdorner(_frameList, new Point(objectFrame.ObjectBounds.Left, minTop - EXTENSION), new Point(objectFrame.ObjectBounds.Left, maxBottom + EXTENSION), _frameList.HighlightBrush));
            }

            if (hRightToHRight.Count() > 1)
            {
                double minTop = (from Rect rect in hRightToHRight select rect.Top).Min();

                double maxBottom = (from Rect rect in hRightToHRight select rect.Bottom).Max();

                // Drawn at the moved frame's right edge, spanning all frames that share it.
                adornersToAdd.Add(new GuidelineAdorner(_frameList, new Point(objectFrame.ObjectBounds.Right, minTop - EXTENSION), new Point(objectFrame.ObjectBounds.Right, maxBottom + EXTENSION), _frameList.HighlightBrush));
            }

            if (vTopToVTop.Count() > 1)
            {
                double minLeft = (from Rect rect in vTopToVTop select rect.Left).Min();

                double maxRight = (from Rect rect in vTopToVTop select rect.Right).Max();

                // Horizontal lines span the leftmost to the rightmost matched frame, plus
                // EXTENSION on each side.
                adornersToAdd.Add(new GuidelineAdorner(_frameList, new Point(minLeft - EXTENSION, objectFrame.ObjectBounds.Top), new Point(maxRight + EXTENSION, objectFrame.ObjectBounds.Top), _frameList.HighlightBrush));
            }

            if (vBottomToVBottom.Count() > 1)
            {
                double minLeft = (from Rect rect in vBottomToVBottom select rect.Left).Min();

                double maxRight = (from Rect rect in vBottomToVBottom select rect.Right).Max();

                adornersToAdd.Add(new GuidelineAdorner(_frameList, new Point(minLeft - EXTENSION, objectFrame.ObjectBounds.Bottom), new Point(maxRight + EXTENSION, objectFrame.ObjectBounds.Bottom), _frameList.HighlightBrush));
            }

            if (hCenterToHCenter.Count() > 1)
            {
                double minTop = (from Rect rect in hCenterToHCenter select rect.Top).Min();

                double maxBottom = (from Rect rect in hCenterToHCenter select rect.Bottom).Max();

                // Drawn through the moved frame's horizontal center.
                adornersToAdd.Add(new GuidelineAdorner(_frameList, new Point(objectFrame.ObjectBounds.Left + objectFrame.ObjectBounds.Width / 2, minTop - EXTENSION), new Point(objectFrame.ObjectBounds.Left + objectFrame.ObjectBounds.Width / 2, maxBottom + EXTENSION), _frameList.HighlightBrush));
            }

            if (vCenterToVCenter.Count() > 1)
            {
                double minLeft = (from Rect rect in vCenterToVCenter select rect.Left).Min();

                double maxRight = (from Rect rect in vCenterToVCenter select rect.Right).Max();

                // Drawn through the moved frame's vertical center.
                adornersToAdd.Add(new GuidelineAdorner(_frameList, new Point(minLeft - EXTENSION, objectFrame.ObjectBounds.Top + objectFrame.ObjectBounds.Height / 2), new Point(maxRight + EXTENSION, objectFrame.ObjectBounds.Top + objectFrame.ObjectBounds.Height / 2), _frameList.HighlightBrush));
            }
        }

        private void AddWarningLines(AdornerLayer adornerLayer, Rect frameBounds, List<Adorner> adornersToAdd)
        {
            // A warning appears when the edge touches or passes the label edge (<=, >=), so a
            // frame exactly on the border gets one. The line runs along the frame's edge, reaching
            // 20 units past the frame on both sides but clipped to the label. For example, a label
            // spanning 0–200 and a frame spanning 10–60 give a line from 0 to 80.
            if (frameBounds.Top <= _frameList.CurrentlabelBounds.Top)
            {
                adornersToAdd.Add(new WarningLineAdorner(_frameList,
                    new Point(Math.Max(_frameList.CurrentlabelBounds.Left, frameBounds.Left - 20), frameBounds.Top),
                    new Point(Math.Min(_frameList.CurrentlabelBounds.Right, frameBounds.Right + 20), frameBounds.Top),
                    _frameList.WarningLineBrush));
            }

            // The right, bottom and left checks are independent, so a frame at a corner gets two
            // lines and an oversized frame can get all four.
            if (frameBounds.Right >= _frameList.CurrentlabelBounds.Right)
            {
                adornersToAdd.Add(new WarningLineAdorner(_frameList,
                    new Point(frameBounds.Right, Math.Max(_frameList.CurrentlabelBounds.Top, frameBounds.Top - 20)),
                    new Point(frameBounds.Right, Math.Min(frameBounds.Bottom + 20, _frameList.CurrentlabelBounds.Bottom)),
                    _frameList.WarningLineBrush));
            }

            if (frameBounds.Bottom >= _frameList.CurrentlabelBounds.Bottom)
            {
                adornersToAdd.Add(new WarningLineAdorner(_frameList,
                    new Point(Math.Max(_frameList.CurrentlabelBounds.Left, frameBounds.Left - 20), frameBounds.Bottom),
                    new Point(Math.Min(_frameList.CurrentlabelBounds.Right, frameBounds.Right + 20), frameBounds.Bottom),
                    _frameList.WarningLineBrush));
            }

            // The left-edge line is vertical, running from 20 above the frame to 20 below it,
            // clipped to the label's top and bottom.
            if (frameBounds.Left <= _frameList.CurrentlabelBounds.Left)
            {
                adornersToAdd.Add(new WarningLineAdorner(_frameList,
                    new Point(frameBounds.Left, Math.Max(_frameList.CurrentlabelBounds.Top, frameBounds.Top - 20)),
                    new Point(frameBounds.Left, Math.Min(frameBounds.Bottom + 20, _frameList.CurrentlabelBounds.Bottom)),
                    _frameList.WarningLineBrush));
            }
        }
        #endregion
    }
}
