/*
 * Outlines the opaque part of a sticker with a 1-pixel border in ContentToBackgroundBrush, the
 * thinner partner of the 2-pixel active outline. It starts hidden and leaves IsOnSheet changes
 * alone. Render draws only when IsVisible is set and the sticker is on the sheet.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace DYMO.WPFCommon.Controls.SheetLabelViewerControl
{
    public class HoverStateRenderingLayer : BaseRenderingLayer, IRenderingLayer
    {
        public  static string NAME = "Hover State Layer";

        public HoverStateRenderingLayer()
        {
            Name = NAME;
            IsVisible = false;
        }

        protected override void StickerInfo_IsOnSheetChanged(object sender, EventArgs e)
        {
            //no need to do anything about visibillity
            //StickerInfo.IsSelected changes are monitored in Core library
            //try not to duplicate
        }

        public override void Render(DrawingContext dc)
        {
            if (IsVisible && StickerInfo.IsOnSheet)
            {
                RenderDetails(dc);
            }
        }

        protected override void RenderDetails(DrawingContext dc)
        {
            SolidColorBrush brush = ContentToBackgroundBrush;
            Pen pen = new Pen(brush, 1.0);
            // The height leaves out the transparent strip, so height 100 with TransparentHeight 12
            // gives an 88-high outline.
            Rect rec = new Rect(new Size(StickerInfo.Width, StickerInfo.Height - StickerInfo.TransparentHeight));

            // draw just the border
            dc.DrawRectangle(null, pen, rec);
        }

        #region Clone
        public object Clone()
        {
            var clone = new HoverStateRenderingLayer();
            CloneHelper(clone);
            return clone;
        }
        #endregion
    }
}
