using SkiaSharp;
using System;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Class containing convenience methods for an easier way to get a WriteableBitmap
    /// </summary>
    public static class BitmapFactory
    {
        /// <summary>
        /// Creates a writeable bitmap with the width and height defined in the label
        /// </summary>
        /// <param name="label">Label to render</param>
        /// <param name="resolution">Resolution object</param>
        /// <param name="isMirrored">True if mirrored</param>
        /// <param name="antiAlias">True to apply anti-aliasing to the rendering</param>
        /// <returns>Writeable bitmap containing the image representation of a label or shape</returns>
        public static DYMOBitmap Create(ILabel<ILayoutManager> label, IResolution resolution, bool isMirrored, bool antiAlias)
        {
            // create the trimmed content bitmap
            var trimmedContent = BitmapFactory.TrimSKBitmap(BitmapFactory.RenderLabelToSKBitmap(label, resolution, true, isMirrored, antiAlias), label, resolution, isMirrored);

            int offsetHeight = 0;
            int offsetWidth = 0;
            // The page is sized without die-cut offsets. The content was rendered with them and
            // then trimmed back to LayoutBounds.
            var skBmp = BitmapFactory.GetBitmapForRender(label, resolution, false, out offsetWidth, out offsetHeight);

            // erase the content in the page with label background
            skBmp.Erase(label.LabelInfo.BackgroundColor.ToSKColor());

            // draw the trimmed bitmap onto the page with translation of lefttop to the origin
            var trimmedSkCanvas = new SKCanvas(skBmp);
            // The trimmed content is placed back at its layout position on a page of exact label
            // size.
            var left = ResolutionHelper.ToPixelFromInches(label.LayoutBounds.Left, resolution);
            var top = ResolutionHelper.ToPixelFromInches(label.LayoutBounds.Top, resolution);
            trimmedSkCanvas.DrawBitmap(trimmedContent, left, top);

            return new DYMOBitmap(skBmp);
        }

        /// <summary>
        /// Creates a writeable bitmap with the width and height defined in the label
        /// </summary>
        /// <param name="label">Label to render</param>
        /// <param name="resolution">Resolution object</param>
        /// <param name="isMirrored">True if mirrored</param>
        /// <param name="antiAlias">True to apply anti-aliasing to the rendering</param>
        /// <returns>Writeable bitmap containing the image representation of a label or shape</returns>
        public static DYMOBitmap CreateWithOffsets(ILabel<ILayoutManager> label, IResolution resolution, DYMOPoint offsets, bool isMirrored, bool antiAlias)
        {
            int bmpWidth = (int)ResolutionHelper.ToPixelFromInches(label.LabelSize.Width, resolution);
            int bmpHeight = (int)ResolutionHelper.ToPixelFromInches(label.LabelSize.Height, resolution);

            var skBmp = new SKBitmap(bmpWidth, bmpHeight, false);
            skBmp.Erase(label.LabelInfo.BackgroundColor.ToSKColor());

            ILabelRenderer renderer = LabelFactory.CreateRenderer(resolution);
            renderer.Label = label;

            var skCanvas = new SKCanvas(skBmp);
            var drawingContext = DrawingContextFactory.CreateDrawingContext(skCanvas, resolution, antiAlias);

            if (isMirrored)
            {
                // The mirror axis is the horizontal centre of the layout area after it is shifted
                // by offsets.X. This keeps mirrored content inside the same span.
                skCanvas.Scale(-1, 1, offsets.X + ResolutionHelper.ToPixelFromInches(label.LayoutBounds.Size.Width, resolution) / 2, 0);
            }

            // Layout coordinates are moved so that LayoutBounds' top-left lands at the given
            // offsets. Rounding keeps the content on whole pixels.
            var renderingOffset = new DYMOPoint((float)Math.Round(offsets.X - ResolutionHelper.ToPixelFromInches(label.LayoutBounds.Left, resolution)), (float)Math.Round(offsets.Y - ResolutionHelper.ToPixelFromInches(label.LayoutBounds.Top, resolution)));
            var renderInfo = new RenderInfo(drawingContext, false, true, true, renderingOffset);

            renderer.Render(label, renderInfo);

            return new DYMOBitmap(skBmp);
        }
        /// <summary>
        /// Creates a writeable bitmap with the width and height defined in the label
        /// </summary>
        /// <param name="label">Label to render</param>
        /// <param name="resolution">Resolution object</param>
        /// <param name="isMirrored">True if mirrored</param>
        /// <param name="antiAlias">True to apply anti-aliasing to the rendering</param>
        /// <returns>Writeable bitmap containing the image representation of a label or shape</returns>
        public static DYMOBitmap CreateTrimmed(ILabel<ILayoutManager> label, IResolution resolution, bool isMirrored, bool antiAlias)
        {
            // The bitmap covers only LayoutBounds. The render offset below moves that area's
            // top-left to the origin.
            int bmpWidth = (int)ResolutionHelper.ToPixelFromInches(label.LayoutBounds.Size.Width, resolution);
            int bmpHeight = (int)ResolutionHelper.ToPixelFromInches(label.LayoutBounds.Size.Height, resolution);

            var skBmp = new SKBitmap(bmpWidth, bmpHeight, false);
            skBmp.Erase(label.LabelInfo.BackgroundColor.ToSKColor());

            ILabelRenderer renderer = LabelFactory.CreateRenderer(resolution);
            renderer.Label = label;

            // initialize the drawing context
            var skCanvas = new SKCanvas(skBmp);
            var drawingContext = DrawingContextFactory.CreateDrawingContext(skCanvas, resolution, antiAlias);

            if (isMirrored)
            {
                // The mirror is applied to the canvas before rendering, about the vertical centre
                // line of the bitmap.
                skCanvas.Scale(-1, 1, skBmp.Width / 2f, 0);
            }

            var renderingOffset = new DYMOPoint((float)Math.Round(-ResolutionHelper.ToPixelFromInches(label.LayoutBounds.Left, resolution)), (float)Math.Round(-ResolutionHelper.ToPixelFromInches(label.LayoutBounds.Top, resolution)));
            var renderInfo = new RenderInfo(drawingContext, false, true, true, renderingOffset);

            renderer.Render(label, renderInfo);

            return new DYMOBitmap(skBmp);
        }

        /// <summary>
        /// Generate an SKBitmap with content trimmed
        /// </summary>
        /// <param name="label">Label.</param>
        /// <param name="resolution">Resolution</param>
        /// <param name="isMirrored">True if mirrored</param>
        /// <param name="antiAlias">True to apply anti-aliasing to the rendering</param>
        /// <returns></returns>
        private static SKBitmap GetTrimmedSKBitmap(ILabel<ILayoutManager> label, IResolution resolution, bool isMirrored, bool antiAlias)
        {
            // Content is rendered with die-cut offsets applied and then cut down to LayoutBounds.
            var content = BitmapFactory.RenderLabelToSKBitmap(label, resolution, true, isMirrored, antiAlias);
            return BitmapFactory.TrimSKBitmap(content, label, resolution, isMirrored);
        }

        /// <summary>
        /// Renders the label to an SkiaSharp bitmap
        /// </summary>
        /// <param name="label">Label to render</param>
        /// <param name="resolution">Resolution object to control size</param>
        /// <param name="applyOffsets">True if the existing offsets should be applied to the content</param>
        /// <param name="isMirrored">True if the output should be mirrored</param>
        /// <param name="antiAlias">True to apply anti-aliasing to the rendering</param>
        /// <returns>SkiaSharp bitmap</returns>
        private static SKBitmap RenderLabelToSKBitmap(ILabel<ILayoutManager> label, IResolution resolution, bool applyOffsets, bool isMirrored, bool antiAlias)
        {
            ILabelRenderer renderer = LabelFactory.CreateRenderer(resolution);
            renderer.Label = label;

            int offsetHeight = 0;
            int offsetWidth = 0;
            var skBmp = BitmapFactory.GetBitmapForRender(label, resolution, applyOffsets, out offsetWidth, out offsetHeight);

            // erase the content in the page with label background
            skBmp.Erase(label.LabelInfo.BackgroundColor.ToSKColor());

            // initialize the drawing context
            var skCanvas = new SKCanvas(skBmp);
            var drawingContext = DrawingContextFactory.CreateDrawingContext(skCanvas, resolution, antiAlias);

            if (isMirrored)
            {
                skCanvas.Scale(-1, 1, skBmp.Width / 2f, 0);
            }

            // we need to offset the render based on the die cut offsets.. this happens regardless of label orientation
            // as they are sheet offsets only
            RenderInfo renderInfo;

            if (applyOffsets)
            {
                // Only a roll orientation of Portrait applies the offset. The X and Y components
                // are swapped into it on purpose, to match how GetBitmapForRender named them.
                if (label.RollOrientation() == ELabelOrientation.Portrait)
                {
                    renderInfo = new RenderInfo(drawingContext, false, true, true, new DYMOPoint(offsetHeight, offsetWidth));
                }
                else
                {
                    renderInfo = new RenderInfo(drawingContext, false, true);
                }
            }
            else
            {
                renderInfo = new RenderInfo(drawingContext, false, true);
            }

            renderer.Render(label, renderInfo);

            return skBmp;
        }

        /// <summary>
        /// Returns a blank bitmap the size of the label, enlarged by the die-cut offsets in pixels
        /// when applyOffsets is set. The offsets are zero otherwise.
        /// </summary>
        private static SKBitmap GetBitmapForRender(ILabel<ILayoutManager> label, IResolution resolution, bool applyOffsets, out int offsetWidth, out int offsetHeight)
        {
            offsetWidth = 0;
            offsetHeight = 0;

            int bmpWidth;
            int bmpHeight;

            // we need to account for any die cut paper offsets, if we dont we wont see all the content, as the render offset moves it down/right
            if (applyOffsets && label.PaperInfo is IDieCutPaperInfo)
            {
                var dieCutInfo = label.PaperInfo as IDieCutPaperInfo;

                // The names are crossed on purpose: offsetWidth comes from Offset.Y and
                // offsetHeight from Offset.X. RenderLabelToSKBitmap depends on this pairing.
                offsetWidth = (int)ResolutionHelper.ToPixelFromInches(dieCutInfo.Offset.Y, resolution);
                offsetHeight = (int)ResolutionHelper.ToPixelFromInches(dieCutInfo.Offset.X, resolution);
            }

            if (label.RollOrientation() == ELabelOrientation.Portrait)
            {
                bmpWidth = (int)ResolutionHelper.ToPixelFromInches(label.LabelSize.Width, resolution) + offsetWidth;
                bmpHeight = (int)ResolutionHelper.ToPixelFromInches(label.LabelSize.Height, resolution) + offsetHeight;
            }
            else
            {
                // In landscape, the offset pairing swaps so that each margin is added to the other
                // bitmap dimension.
                bmpWidth = (int)ResolutionHelper.ToPixelFromInches(label.LabelSize.Width, resolution) + offsetHeight;
                bmpHeight = (int)ResolutionHelper.ToPixelFromInches(label.LabelSize.Height, resolution) + offsetWidth;
            }

            return new SKBitmap(bmpWidth, bmpHeight, false);
        }


        /// <summary>
        /// Extracts the subset of content on the bitmap defined by the label layout bounds
        /// </summary>
        /// <param name="skBmp">Bitmap to trim</param>
        /// <param name="label">Label which defines the label dimensions</param>
        /// <param name="resolution">Resolution</param>
        /// <returns>Trimmed SKBitmap</returns>
        private static SKBitmap TrimSKBitmap(SKBitmap skBmp, ILabel<ILayoutManager> label, IResolution resolution, bool isMirrored)
        {
            DYMOSize bitmapSize = ResolutionHelper.ToPixelFromInches(label.LabelSize, resolution);
            DYMORect rect = ResolutionHelper.ToPixelFromInches(label.LayoutBounds, resolution);

            int top = (int)Math.Round(rect.Top);
            int bottom = (int)Math.Round(rect.Bottom);
            int left;
            int right;

            if (isMirrored)
            {
                // When mirrored, the content sits reflected about the label width. For example,
                // with width 100 and rect 10..30, the kept columns are 70..90.
                left = (int)Math.Round(bitmapSize.Width - rect.Right);
                right = (int)Math.Round(bitmapSize.Width - rect.Left);
            }
            else
            {
                left = (int)Math.Round(rect.Left);
                right = (int)Math.Round(rect.Right);
            }

            SKRectI skBmpRect = new SKRectI(left, top, right, bottom);
            var retSKBmp = new SKBitmap(skBmpRect.Width, skBmpRect.Height, false);

            // The subset is copied from the source bitmap. A subset reaching past the source
            // bounds is not checked here.
            skBmp.ExtractSubset(retSKBmp, skBmpRect);

            return retSKBmp;
        }
    }
}
