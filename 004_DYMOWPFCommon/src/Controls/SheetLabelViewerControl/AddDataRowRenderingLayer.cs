/*
 * Draws a 20-pixel plus-sign image centred in the opaque part of a sticker. The layer starts
 * hidden, and its IsOnSheet handler does nothing. Render draws only when IsVisible and
 * StickerInfo.IsOnSheet are both true. The image is loaded from the assembly's resources on first
 * use and cached per instance.
 */
using System;
using System.Windows;
using System.Windows.Media;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.Controls.SheetLabelViewerControl
{
    public class AddDataRowRenderingLayer : BaseRenderingLayer, IRenderingLayer
    {
        public static string NAME = "Add Data Row";
        protected ImageSource _plusSignImage;

        public AddDataRowRenderingLayer()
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
            // Both conditions are needed: an invisible layer, or a sticker off the sheet, draws
            // nothing.
            if (IsVisible && StickerInfo.IsOnSheet)
            {
                RenderDetails(dc);
            }
        }

        protected override void RenderDetails(DrawingContext dc)
        {
            double imageEdge = 20;
            double x1 = (StickerInfo.Width - imageEdge) / 2;
            // Centres the square inside width by opaque height. For example, width 100, height 60
            // and TransparentHeight 10 give x1 40 and y1 15, so the image fills (40,15)–(60,35).
            double y1 = (StickerInfo.Height - StickerInfo.TransparentHeight - imageEdge) / 2;

            Point ptUL = new Point(x1, y1);
            Point ptLR = new Point(x1 + imageEdge, y1 + imageEdge);
            Rect rec = new Rect(ptUL, ptLR);

            dc.DrawImage(PlusSignImage, rec);
        }

        protected ImageSource PlusSignImage
        {
            get
            {
                if (_plusSignImage == null)
                {
                    _plusSignImage = ImageSourceHelper.FromResource("DYMO.WPFCommon", "Resources/Images/AddDataRowsPlus.png");
                }
                return _plusSignImage;
            }
        }


        #region Clone
        public object Clone()
        {
            var clone = new AddDataRowRenderingLayer();
            CloneHelper(clone);
            return clone;
        }
        #endregion
    }
}
