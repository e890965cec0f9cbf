/*
 * Draws a whole label, or a single label object, onto an IDrawingContext in pixels. For a label,
 * Render paints the background, then the optional outline, then each object inside its own
 * Save/Restore. Each object is translated to its pixel origin plus the render offset, shrunk by
 * its margin, given a border, rotated about its centre and rendered. Both Render overloads first
 * adopt the context's resolution. The label overload also stores the label, which
 * LabelSizeInPixels and LayoutBoundsInPixels read.
 */
using System;
using DYMO.LabelAPI.Interfaces;
using System.Linq;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.LabelAPI
{
    public class LabelRenderer : ILabelRenderer
    {
        IResolution _resolution;

        public IResolution Resolution
        {
            // Falls back lazily to the screen resolution from the service locator when no
            // resolution has been assigned.
            get { return _resolution ?? (_resolution = ServiceLocator.Instance.CreateTypeFromInterface<IScreenResolutionFactory>().ScreenResolution); }
            set { _resolution = value; }
        }

        public void Render(ILabel<ILayoutManager> label, IRenderInfo renderInfo)
        {
            Resolution = renderInfo.DrawingContext.Resolution;
            Label = label;
            IDrawingContext context = renderInfo.DrawingContext;

            // The background is painted only for bitmap or draw-command output.
            if (renderInfo.DrawToBitmap || renderInfo.UseDrawCommands)
            {
                if (label.LabelInfo is IDieCutLabelInfo)
                {
                    context.Save();
                    DYMOSize pxSize = label.LabelSize.ToPixelFromInches(Resolution);

                    //rotate the canvas around center of label
                    if (label.Orientation == ELabelOrientation.Portrait)
                    {
                        context.Rotate(ERotation.Rotation180, pxSize.Width / 2f, pxSize.Height / 2f);
                    }
                    else
                    {
                        // Landscape swaps the axes of the pivot: a 2 x 1 pixel size rotates about
                        // (0.5, 1) rather than (1, 0.5).
                        context.Rotate(ERotation.Rotation180, pxSize.Height / 2f, pxSize.Width / 2f);
                    }

                    foreach (var dc in (label.LabelInfo as IDieCutLabelInfo).DrawCommands)
                    {
                        dc.Draw(context, new DYMOSolidColorBrush(label.LabelInfo.BackgroundColor), label);
                    }
                    context.Restore();
                }
                else
                {
                    var rdc = new RectangleDrawCommand(0,0,label.LabelSize.Width, label.LabelSize.Height);
                    rdc.Draw(context, new DYMOSolidColorBrush(label.LabelInfo.BackgroundColor), label);
                }
            }
            // The outline is drawn after the background and before any objects.
            RenderLabelOutline(label, renderInfo);
            context.Rotate(ERotation.Rotation0);

            if (renderInfo.DrawLabelObjects)
            {
                foreach (var labelObject in label.LayoutManager.LabelObjects)
                {
                    context.Save();
                    ObjectLayout pxLayout = ConvertLayoutToPixels(labelObject.Layout, renderInfo.DrawingContext.Resolution);
                    context.Translate(pxLayout.OriginLocation.X + renderInfo.RenderOffset.X,
                        pxLayout.OriginLocation.Y + renderInfo.RenderOffset.Y);
                    DYMOSize drawSize = pxLayout.Size;

                    drawSize = AccountForMargin(context, labelObject, drawSize);

                    // A margin larger than the object clamps the size to zero, and then the border
                    // and the content are both skipped.
                    if (drawSize.Width > 0 && drawSize.Height > 0)
                    {
                        drawSize = DrawBorder(labelObject, context, drawSize);
                        // Rotation comes after the border, so the border stays axis-aligned while
                        // the content turns about the centre of the inner area.
                        context.Rotate(labelObject.Rotation, drawSize.Width / 2f, drawSize.Height / 2f);
                        labelObject.Render(context, drawSize);
                    }
                    context.Restore();
                }
            }
        }

        public DYMO.LabelAPI.Interfaces.ILabel<DYMO.LabelAPI.Interfaces.ILayoutManager> Label { get; set; }

        /// <summary>
        /// Draws at the context's current origin, with no layout translation or render offset,
        /// unlike the label overload. Bitmap output gets a white rectangle of the object's pixel
        /// size first.
        /// </summary>
        public void Render(ILabelObject labelObject, IRenderInfo renderInfo)
        {
            Resolution = renderInfo.DrawingContext.Resolution;
            IDrawingContext dc = renderInfo.DrawingContext;
            ObjectLayout pxLayout = ConvertLayoutToPixels(labelObject.Layout, renderInfo.DrawingContext.Resolution);
            DYMOSize drawSize = pxLayout.Size;

            if (renderInfo.DrawToBitmap)
            {
                var parameters = new ShapeDrawingParameters(EShapeType.Rectangle, Brushes.White, Brushes.White, 1, pxLayout.Size,
                EDashPattern.SolidLine)
                {
                    IsAntialiased = true
                };

                dc.DrawShape(parameters);
            }

            dc.Save();

            drawSize = AccountForMargin(dc, labelObject, drawSize);

            if (drawSize.Width > 0 && drawSize.Height > 0)
            {
                drawSize = DrawBorder(labelObject, dc, drawSize);
                dc.Rotate(labelObject.Rotation, drawSize.Width / 2f, drawSize.Height / 2f);
                labelObject.Render(dc, drawSize);
            }

            dc.Restore();
        }

        private void RenderLabelOutline(ILabel<ILayoutManager> label, IRenderInfo renderInfo)
        { 
            // Bounds are truncated to whole pixels, so a width of 299.7 becomes 299.
            if (!label.ShowBorder || label.BorderThickness == 0) return;

            var width = (int)this.LayoutBoundsInPixels.Size.Width;
            var height = (int)this.LayoutBoundsInPixels.Size.Height;

            var parameters = new ShapeDrawingParameters(EShapeType.Rectangle, Brushes.Transparent, label.BorderColor, label.BorderThickness, new DYMOSize(width, height),
            label.BorderStyle);

            renderInfo.DrawingContext.Save();
            renderInfo.DrawingContext.Rotate(ERotation.Rotation0);
            renderInfo.DrawingContext.Translate(LayoutBoundsInPixels.X + renderInfo.RenderOffset.X,
                LayoutBoundsInPixels.Y + renderInfo.RenderOffset.Y);
            renderInfo.DrawingContext.DrawShape(parameters);
            renderInfo.DrawingContext.Restore();
        }

        /// <summary>
        /// Moves the origin to the inner top-left and returns the size left after the margins,
        /// clamped at zero: 200 px wide with 30 px on each side leaves 140.
        /// </summary>
        private DYMOSize AccountForMargin(IDrawingContext dc, ILabelObject labelObject, DYMOSize drawSize)
        {
            DYMOThickness pxMargin = ConvertThicknessToPixels(labelObject.Margin);

            dc.Translate(pxMargin.Left, pxMargin.Top);
            return new DYMOSize(Math.Max(0f, drawSize.Width - pxMargin.Left - pxMargin.Right),
                Math.Max(0f, drawSize.Height - pxMargin.Top - pxMargin.Bottom));
        }

        private void DrawBackground(ILabelObject labelObject, IDrawingContext dc)
        {

            ObjectLayout pxLayout = ConvertLayoutToPixels(labelObject.Layout, dc.Resolution);
            DYMOSize weightedDrawSize = pxLayout.Size;

            var parameters = new ShapeDrawingParameters(EShapeType.Rectangle, Brushes.Transparent, labelObject.BorderColor, labelObject.BorderThickness, pxLayout.Size, EDashPattern.SolidLine);
            dc.DrawShape(parameters);
            float weight = labelObject.BorderThickness / 72f * Resolution.DPI;
            weightedDrawSize -= 2 * weight;
            dc.Translate(weight, weight);
        }

        /// <summary>
        /// BorderThickness is in points: 1.5 pt at 300 DPI gives 1.5 / 72 * 300 = 6.25 px. So 2 *
        /// 6.25 is subtracted from drawSize, and the origin moves 6.25 inward. Uses the Resolution
        /// property, not the context's.
        /// </summary>
        private DYMOSize DrawBorder(ILabelObject labelObject, IDrawingContext dc, DYMOSize drawSize)
        {
            if (labelObject.ShowBorder && labelObject.BorderThickness > 0)
            {
                var parameters = new ShapeDrawingParameters(EShapeType.Rectangle, Brushes.Transparent, labelObject.BorderColor, labelObject.BorderThickness, drawSize,
                labelObject.BorderStyle);
                dc.DrawShape(parameters);
                float weight = labelObject.BorderThickness / 72f * Resolution.DPI;
                drawSize -= 2 * weight;
                dc.Translate(weight, weight);
            }

            return drawSize;
        }

        public ObjectLayout ConvertLayoutToPixels(ObjectLayout layout)
        {
            return ConvertLayoutToPixels(layout, Resolution);
        }

        /// <summary>
        /// Scales the origin and size by DPI, so 2 x 1 at 300 DPI becomes 600 x 300 px. MinSize is
        /// not carried over.
        /// </summary>
        public ObjectLayout ConvertLayoutToPixels(ObjectLayout layout, IResolution resolution)
        {
            var size = new DYMOSize(layout.Size.Width * resolution.DPI, layout.Size.Height * resolution.DPI);
            return new ObjectLayout(new DYMOPoint(layout.OriginLocation.X * resolution.DPI, layout.OriginLocation.Y * resolution.DPI), size);
        }

        public DYMOThickness ConvertThicknessToPixels(DYMOThickness thickness)
        {

            return new DYMOThickness(thickness.Left.ToPixelFromInches(Resolution), thickness.Top.ToPixelFromInches(Resolution), thickness.Right.ToPixelFromInches(Resolution), thickness.Bottom.ToPixelFromInches(Resolution));
        }
        /// <summary>
        /// Returns a 1 x 1 placeholder while Label is null.
        /// </summary>
        public DYMOSize LabelSizeInPixels 
        { 
            get 
            { 
                if(Label == null) { return new DYMOSize(1.0f, 1.0f); }
                return new DYMOSize(Label.LabelSize.Width * Resolution.DPI, Label.LabelSize.Height * Resolution.DPI); 
            } 
        }
        /// <summary>
        /// Returns a 1 x 1 rectangle at the default point while Label is null.
        /// </summary>
        public DYMORect LayoutBoundsInPixels 
        { 
            get 
            { 
                if (Label == null) { return new DYMORect(new DYMOPoint(), new DYMOSize(1.0f, 1.0f)); }
                return new DYMORect(new DYMOPoint(Label.LayoutBounds.X * Resolution.DPI, Label.LayoutBounds.Y * Resolution.DPI),
                new DYMOSize(Label.LayoutBounds.Size.Width * Resolution.DPI, Label.LayoutBounds.Size.Height * Resolution.DPI)); 
            } 
        }
    } 
}
