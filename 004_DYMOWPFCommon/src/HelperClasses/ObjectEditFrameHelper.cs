/*
 * Supports the label object edit frame. GetVisualBrushByObject draws the object once into a
 * DrawingVisual and wraps it in a 60 percent opacity, unstretched VisualBrush. The brush alignment
 * comes from the object's alignment and rotation, so the preview lines up with where the content
 * sits. CheckLeftResize turns drag deltas into new bounds, in a fixed order: left edge, top edge,
 * right edge, then bottom edge. Each edge is clamped to the label bounds and a minimum size. With
 * aspect-ratio checking, reaching a label edge stops the later steps, and any result that leaves
 * one axis unchanged gives back the original bounds.
 */
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.Controls;
using System.Windows;
using System.Windows.Media;

namespace DYMO.WPFCommon.HelperClasses
{
    /// <summary>
    /// This helper class contains methods that are used to construct and return a visual brush from a given label object
    /// </summary>
    public static class ObjectEditFrameHelper
    {
        internal static VisualBrush GetVisualBrushByObject(LabelObject obj, Rect objectRect, int quality, FlowDirection flowdirection)
        {
            DrawingVisual drawingVisual = new DrawingVisual();
            DrawingContext dc = drawingVisual.RenderOpen();
            // The object is drawn at the origin with its own size, so the drawing does not depend
            // on where objectRect sits on the label.
            Rect rect = new Rect(0, 0, objectRect.Width, objectRect.Height);
            //Render the object to drawingVisual
            LabelObject.RenderParams objectRenderParams = new LabelObject.RenderParams(dc, LabelEditFrame.DEFAULT_PRINTER_RESOLUTION, false, rect, flowdirection);
            obj.Render(objectRenderParams);
            VisualBrush vBrush = new VisualBrush();
            vBrush.TileMode = TileMode.None;
            // With Stretch.None the content keeps its rendered size. AlignmentX and AlignmentY
            // then decide where it sits inside the painted area when the sizes differ.
            vBrush.Stretch = Stretch.None;
            vBrush.Opacity = 0.6;
            if (obj is BarcodeObject)
                AdjustBrushAlignment(vBrush, obj as BarcodeObject);
            else if (obj is TextObject)
                AdjustBrushAlignment(vBrush, obj as TextObject);

            // Closing the context commits the recorded drawing to the visual before the visual is
            // assigned to the brush.
            dc.Close();
            vBrush.Visual = drawingVisual;
            return vBrush;
        }

        /// <summary>
        /// At rotation 0, Right alignment maps to AlignmentX.Left and Left maps to
        /// AlignmentX.Right. At 180 the mapping is direct, and 90 and 270 set AlignmentY instead.
        /// Any other alignment leaves the brush's default Center.
        /// </summary>
        private static void AdjustBrushAlignment(VisualBrush vBrush, BarcodeObject obj)
        {
            if (obj.Rotation == WidgetRotation.Rotation0)
            {
                if (obj.BarcodeAlignment == Alignment.Right)
                    vBrush.AlignmentX = AlignmentX.Left;
                if (obj.BarcodeAlignment == Alignment.Left)
                    vBrush.AlignmentX = AlignmentX.Right;


            }
            if (obj.Rotation == WidgetRotation.Rotation90)
            {
                if (obj.BarcodeAlignment == Alignment.Right)
                    vBrush.AlignmentY = AlignmentY.Bottom;
                if (obj.BarcodeAlignment == Alignment.Left)
                    vBrush.AlignmentY = AlignmentY.Top;
            }
            if (obj.Rotation == WidgetRotation.Rotation180)
            {
                if (obj.BarcodeAlignment == Alignment.Right)
                    vBrush.AlignmentX = AlignmentX.Right;
                if (obj.BarcodeAlignment == Alignment.Left)
                    vBrush.AlignmentX = AlignmentX.Left;
            }
            if (obj.Rotation == WidgetRotation.Rotation270)
            {
                if (obj.BarcodeAlignment == Alignment.Right)
                    vBrush.AlignmentY = AlignmentY.Top;
                if (obj.BarcodeAlignment == Alignment.Left)
                    vBrush.AlignmentY = AlignmentY.Bottom;
            }
        }
        internal static void AdjustBrushAlignment(VisualBrush vBrush, TextObject obj)
        {
            // TextEditorHelper converts the runtime alignments together with the rotation. A
            // result not listed in the switch, such as Stretch, leaves AlignmentX unchanged.
            HorizontalAlignment hAlignment = TextEditorHelper.getHAlignmentFromRuntimeHAlignment(obj.HorizontalAlignment, obj.VerticalAlignment, obj.Rotation);

            switch (hAlignment)
            {
                case HorizontalAlignment.Center:
                    vBrush.AlignmentX = AlignmentX.Center;
                    break;
                case HorizontalAlignment.Left:
                    vBrush.AlignmentX = AlignmentX.Left;
                    break;
                case HorizontalAlignment.Right:
                    vBrush.AlignmentX = AlignmentX.Right;
                    break;

            }

            VerticalAlignment vAlignment = TextEditorHelper.getVAlignmentFromRunTimeVAlignment(obj.HorizontalAlignment, obj.VerticalAlignment, obj.Rotation);

            switch (vAlignment)
            {
                case VerticalAlignment.Center:
                    vBrush.AlignmentY = AlignmentY.Center;
                    break;
                case VerticalAlignment.Top:
                    vBrush.AlignmentY = AlignmentY.Top;
                    break;
                case VerticalAlignment.Bottom:
                    vBrush.AlignmentY = AlignmentY.Bottom;
                    break;

            }
        }

        /// <summary>
        /// Each step after the left-edge step runs only while hitbounds is false, and hitbounds can
        /// become true only when Check_AspectRatio is set.
        /// </summary>
        internal static Rect CheckLeftResize(double Hdelta, double Vdelta, Rect objectBounds, Rect labelbounds, double minObjectSize, ObjectHorizonMovingDirection hdirection, ObjectVerticalMovingDirection vDirection, bool Check_AspectRatio)
        {
            double width = objectBounds.Width;
            double height = objectBounds.Height;
            double left = objectBounds.Left;
            double top = objectBounds.Top;
            bool hitbounds = false;
            if (hdirection == ObjectHorizonMovingDirection.Left)
            {
                // Example: bounds (50,20,100,40) have right edge 150. With minObjectSize 10,
                // Hdelta +95 gives 145, which is clamped to 140 (width 10). With label left 0,
                // Hdelta -70 gives -20, which is clamped to 0 (width 150).
                double newleft = objectBounds.Left + Hdelta;
                //check if the newleft is ok
                if (newleft > objectBounds.Right - minObjectSize)
                    newleft = objectBounds.Right - minObjectSize;
                else if (newleft < labelbounds.Left)
                {
                    newleft = labelbounds.Left;
                    hitbounds = Check_AspectRatio;
                }
                // The horizontal change is kept only if the vertical part of a corner drag stays
                // valid. For Top, the new top must lie below the label top; for Bottom, height
                // plus Vdelta must be less than the label height.
                if (vDirection != ObjectVerticalMovingDirection.Top || (objectBounds.Top + Vdelta > labelbounds.Top))
                {
                    if (vDirection != ObjectVerticalMovingDirection.Bottom || (objectBounds.Height + Vdelta < labelbounds.Height))
                    {
                        width = objectBounds.Right - newleft;
                        left = newleft;
                    }
                }
            }

            if (!hitbounds)
            {
                if (vDirection == ObjectVerticalMovingDirection.Top)
                {
                    double newtop = objectBounds.Top + Vdelta;
                    if (newtop > objectBounds.Bottom - minObjectSize)
                        newtop = objectBounds.Bottom - minObjectSize;
                    else if (newtop < labelbounds.Top)
                    {
                        newtop = labelbounds.Top;
                        hitbounds = Check_AspectRatio;
                        // When the top reaches the label edge under aspect-ratio checking, the
                        // left-edge change is undone. Top and height still take the clamped values
                        // below.
                        if (hitbounds)
                        {
                            width = objectBounds.Width;
                            left = objectBounds.Left;
                        }
                    }
                    height = objectBounds.Bottom - newtop;
                    top = newtop;
                }
            }

            if (!hitbounds)
            {
                if (hdirection == ObjectHorizonMovingDirection.Right)
                {
                    double newRight = objectBounds.Right + Hdelta;
                    if (newRight > labelbounds.Right)
                    {
                        newRight = labelbounds.Right;
                        hitbounds = Check_AspectRatio;
                        // Reaching the right label edge under aspect-ratio checking resets all
                        // four values to the original bounds.
                        if (hitbounds)
                        {
                            width = objectBounds.Width;
                            height = objectBounds.Height;
                            left = objectBounds.Left;
                            top = objectBounds.Top;
                        }
                    }
                    else if (newRight - objectBounds.Left < minObjectSize)
                        newRight = objectBounds.Left + minObjectSize;

                    // This applies the same corner-drag condition as the left-edge step.
                    if (vDirection != ObjectVerticalMovingDirection.Top || (objectBounds.Top + Vdelta > labelbounds.Top))
                    {
                        if (vDirection != ObjectVerticalMovingDirection.Bottom || (objectBounds.Height + Vdelta < labelbounds.Height))
                        {
                            width = newRight - objectBounds.Left;

                        }
                    }

                }
            }

            if (!hitbounds)
            {
                if (vDirection == ObjectVerticalMovingDirection.Bottom)
                {
                    double newBottom = objectBounds.Bottom + Vdelta;
                    if (newBottom > labelbounds.Bottom)
                    {
                        newBottom = labelbounds.Bottom;
                        hitbounds = Check_AspectRatio;
                        if (hitbounds)
                        {
                            width = objectBounds.Width;
                            height = objectBounds.Height;
                            left = objectBounds.Left;
                            top = objectBounds.Top;
                        }
                    }
                    else if (newBottom - objectBounds.Top < minObjectSize)
                        newBottom = objectBounds.Top + minObjectSize;

                    // This runs even after the reset above. Under aspect-ratio checking, a clamped
                    // bottom therefore sets height to the label bottom minus the object top.
                    height = newBottom - objectBounds.Top;

                }
            }

            // Example: a plain left drag changes left and width but keeps top and height. Y and
            // Height stay equal, so the original bounds come back, and only changes to both axes
            // get through.
            if (Check_AspectRatio)
            {
                if (((objectBounds.X == left) && (objectBounds.Width == width)) ||
                        ((objectBounds.Y == top) && (objectBounds.Height == height)))
                { return objectBounds; }
            }

            return new Rect(left, top, width, height);

        }

    }
}
