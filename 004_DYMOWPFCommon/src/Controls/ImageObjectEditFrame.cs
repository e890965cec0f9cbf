/*
 * Supplies the formatting bar of an image object's edit frame and keeps the bar's model in step
 * with the selection. Before binding the model as the bar's data context, GetFormattingControl and
 * RefreshFormattingControl both reload it with this frame's image and the selected image objects
 * of the label edit frame.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.Controls.FormattingBarControls;
using DYMO.WPFCommon.Controls.FormattingBarControls.Views;
using DYMO.WPFCommon.HelperClasses;
using Thickness = System.Windows.Thickness;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>
    /// Edit frame of an image object; its formatting bar sets rotation, outline and picture.
    /// </summary>
    public class ImageObjectEditFrame : ObjectEditFrame<ImageObject>
    {
        private readonly ImageFormattingModel _formattingModel = new ImageFormattingModel();

        public ImageObjectEditFrame(ImageObject obj, Rect bounds)
            : base(obj, bounds)
        {
        }

        public override Control GetFormattingControl()
        {
            RefreshFormattingData();
            return new ImageFormattingBar { Name = "EditImageBar", Margin = new Thickness(5), DataContext = _formattingModel };
        }

        public override void RefreshFormattingControl(Control content)
        {
            // A bar of any other type is left untouched.
            if (content is ImageFormattingBar)
            {
                RefreshFormattingData();
                content.DataContext = _formattingModel;
            }
        }

        private void RefreshFormattingData()
        {
            // The mediator's label edit frame is used first, and the visual parent only when that
            // is null; with neither, the model gets null for the selected objects.
            LabelEditFrame frame = LabelEditFrameMediator.Instance.LabelEditFrame ?? VisualTreeHelpers.FindVisualParent<LabelEditFrame>(this);
            _formattingModel.SetObjects(LabelObject, frame == null
                ? null
                : from o in frame.editobjectFramlist.ObjectEditFramList
                  where o.IsSelected && o.LabelObject is ImageObject
                  select o.LabelObject);
        }
    }
}
