/*
 * Gives the barcode formatting bar a BarcodeFormattingModel, built fresh when the bar is made and
 * on each refresh, from the current label edit frame. The model holds the edited barcode, the
 * selected barcode objects, the data mapping that targets this barcode's name, and the current
 * data row. Copy and cut find the bar's data box through the mediator's formatting canvas and pass
 * its selected text to the mediator.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.Controls.FormattingBarControls;
using DYMO.WPFCommon.Controls.FormattingBarControls.Views;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.CALROREX.MappingControls;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>
    /// Edit frame of a barcode object; its formatting bar edits the barcode type, size and data.
    /// </summary>
    public class BarcodeObjectEditFrame : ObjectEditFrame<BarcodeObject>
    {
        public BarcodeObjectEditFrame(BarcodeObject obj, Rect bounds)
            : base(obj, bounds)
        {
        }

        public override Control GetFormattingControl()
        {
            return new BarcodeFormattingBar { Name = "EditBarcodeBar", BarcodeModel = CreateModel() };
        }

        public override void RefreshFormattingControl(Control content)
        {
            // A new model replaces the old one; content that is not a BarcodeFormattingBar is left
            // as it is.
            if (content is BarcodeFormattingBar)
                ((BarcodeFormattingBar)content).BarcodeModel = CreateModel();
        }

        /// <summary>
        /// Copy or cut of the text selected in the bar's data box, through the mediator, which
        /// records it for the clipboard helpers.
        /// </summary>
        public void CopyCutHandler(bool isCut)
        {
            Canvas canvas = LabelEditFrameMediator.Instance.FormattingCanvas;
            // Each step is null-guarded, so with no canvas, no bar or no data box, copy and cut do
            // nothing. The first bar on the canvas and the first MapEditBox in its visual tree are
            // used.
            BarcodeFormattingBar bar = canvas == null ? null : canvas.Children.OfType<BarcodeFormattingBar>().FirstOrDefault();
            MapEditBox box = bar == null ? null : VisualTreeHelpers.FindVisualChild<MapEditBox>(bar);
            if (box == null)
                return;
            if (isCut)
                LabelEditFrameMediator.Instance.BarcodeCutHandler(box.Selection.Text, box);
            else
                LabelEditFrameMediator.Instance.BarcodeCopyHandler(box.Selection.Text, box);
        }

        private BarcodeFormattingModel CreateModel()
        {
            // The mediator's label edit frame is preferred; otherwise the nearest LabelEditFrame
            // ancestor is used.
            LabelEditFrame frame = LabelEditFrameMediator.Instance.LabelEditFrame ?? VisualTreeHelpers.FindVisualParent<LabelEditFrame>(this);
            // Without a frame, the model has this object as its only selection and has no mapping
            // and no data row.
            if (frame == null)
                return new BarcodeFormattingModel(LabelObject, new LabelObject[] { LabelObject }, null, null, false);
            // The first mapping whose target field equals this object's name; null when none
            // matches or there is no map list.
            DataMapping mapping = frame.CurrentDataMaplist == null ? null : frame.CurrentDataMaplist.FirstOrDefault(m => m.TargetFieldName == LabelObject.Name);
            // The selection comes from the selected frames holding barcodes, so it includes this
            // barcode only while its own frame is selected.
            return new BarcodeFormattingModel(LabelObject,
                (from o in frame.editobjectFramlist.ObjectEditFramList where o.IsSelected && o.LabelObject is BarcodeObject select o.LabelObject).ToList(),
                mapping, frame.CurrentDataRow, false);
        }
    }
}
