/*
 * Draws a 1-pixel greyed border around the whole sticker, including its transparent strip. In
 * DrawNotch mode it also fills that bottom strip with TransparentImage. Unlike the state layers,
 * it starts visible, and its IsOnSheet handler makes visibility follow StickerInfo.IsOnSheet.
 * Clone passes the rendering mode to the new layer before CloneHelper copies the rest.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace DYMO.WPFCommon.Controls.SheetLabelViewerControl
{
    /// <summary>
    /// Draws the border and the greyed out transperant area
    /// </summary>
    public class StickerShapeRenderingLayer : BaseRenderingLayer, IRenderingLayer
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mode">Rendering Mode</param>
        public StickerShapeRenderingLayer(ERenderingMode mode)
        {
            Name = "Sticker Shape";
            IsVisible = true;
            RenderingMode = mode;
        }
        #endregion

        #region Public members

        protected ERenderingMode RenderingMode { get; set; }
        #endregion

        #region Protected members

        protected override void RenderDetails(DrawingContext dc)
        {
            SolidColorBrush brush = GreyedOutBrush;
            Pen pen = new Pen(brush, 1.0);
            // The full height is used here, unlike the active and hover outlines, which stop above
            // the transparent strip.
            Rect rec = new Rect(new Size(StickerInfo.Width, StickerInfo.Height));

            // draw just the border
            dc.DrawRectangle(null, pen, rec);

            // the transparent area only for the roll labels
            if (RenderingMode == ERenderingMode.DrawNotch)
            {
                // The strip is inset 2 pixels on each side. For example, width 100, height 60 and
                // TransparentHeight 10 give a notch rectangle from (2,50) to (98,60).
                double top = StickerInfo.Height - StickerInfo.TransparentHeight;
                Point pntStart = new Point(2, top);
                Point pntEnd = new Point(StickerInfo.Width - 2, StickerInfo.Height);
                Rect notchRec = new Rect(pntStart, pntEnd);

                dc.DrawImage(TransparentImage, notchRec);
            }
        }

        protected override void StickerInfo_IsOnSheetChanged(object sender, EventArgs e)
        {
            IsVisible = StickerInfo.IsOnSheet;
        }
        #endregion

        #region Clone
        public object Clone()
        {
            var clone = new StickerShapeRenderingLayer(RenderingMode);
            CloneHelper(clone);
            return clone;
        }
        #endregion
    }
}
