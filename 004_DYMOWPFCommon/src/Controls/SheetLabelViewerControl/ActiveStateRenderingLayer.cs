/*
 * A layer that outlines the opaque part of a sticker with a 2-pixel border in
 * ContentToBackgroundBrush. It starts hidden, and its IsOnSheet handler does nothing, so only
 * outside code that sets IsVisible shows it.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace DYMO.WPFCommon.Controls.SheetLabelViewerControl
{
    public class ActiveStateRenderingLayer : BaseRenderingLayer, IRenderingLayer
    {
        public static string NAME = "Active State Layer";

        public ActiveStateRenderingLayer()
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

        protected override void RenderDetails(DrawingContext dc)
        {
            SolidColorBrush brush = ContentToBackgroundBrush;
            Pen pen = new Pen(brush, 2.0);
            // The height leaves out the transparent strip. For example, height 100 with
            // TransparentHeight 12 gives an 88-high outline.
            Rect rec = new Rect(new Size(StickerInfo.Width, StickerInfo.Height - StickerInfo.TransparentHeight));

            // draw just the border
            dc.DrawRectangle(null, pen, rec);
        }

        #region Clone
        public object Clone()
        {
            var clone = new ActiveStateRenderingLayer();
            CloneHelper(clone);
            return clone;
        }
        #endregion
    }
}
