/*
 * Provides the editing frame for a shape object on a label and supplies its formatting bar. A
 * single ShapeFormattingModel serves as the bar's DataContext, and its colors and target objects
 * are reloaded before the bar is created and whenever a ShapeFormattingBar is refreshed. Colors
 * come from the enclosing LabelEditFrame's palette when one is found, otherwise from the shape
 * itself. The model also receives every selected shape in that frame, so formatting can apply to
 * the whole selection.
 */
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.Controls.FormattingBarControls;
using DYMO.WPFCommon.Controls.FormattingBarControls.Views;
using DYMO.WPFCommon.HelperClasses;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Thickness = System.Windows.Thickness;

namespace DYMO.WPFCommon.Controls
{
    public class ShapeObjectEditFrame : ObjectEditFrame<ShapeObject>
    {
        /// <summary>
        /// Created once per frame and reused; each refresh overwrites its colors and objects
        /// instead of building a new model.
        /// </summary>
        ShapeFormattingModel _formattingModel;

        public ShapeObjectEditFrame( ShapeObject obj, Rect bounds )
            : base( obj, bounds )
        {
            _formattingModel = new ShapeFormattingModel();
        }

        public override Control GetFormattingControl()
        {
            // Loads current data first so the new bar is bound to up-to-date colors and selection.
            RefreshFormattingData();

            return new ShapeFormattingBar
            {
                Name = "EditShapeBar",
                MinHeight = 40,
                MinWidth = 120,
                Margin = new Thickness( 5 ),
                DataContext = _formattingModel
            };
        }

        public override void RefreshFormattingControl( Control content )
        {
            // Any other control type is left untouched.
            if ( content is ShapeFormattingBar )
            {
                RefreshFormattingData();
                content.DataContext = _formattingModel;
            }
        }

        protected override void UpdateAspectRatio()
        {
            // Shapes always keep their aspect ratio; the line flags change only when an object
            // exists, otherwise they keep earlier values.
            IsAspecRatio = true;
            if ( LabelObject != null )
            {
                IsHorizonLine = LabelObject.ShapeType == ShapeType.HorizontalLine;
                IsVerticalLine = LabelObject.ShapeType == ShapeType.VerticalLine;
            }
        }

        private void RefreshFormattingData()
        {
            // The mediator's frame wins; the visual tree search upward from this control is only a
            // fallback.
            LabelEditFrame frame = LabelEditFrameMediator.Instance.LabelEditFrame;

            if ( frame == null )
            {
                frame = VisualTreeHelpers.FindVisualParent<LabelEditFrame>( this );
            }

            if ( frame != null && frame.LabelColors != null )
            {
                _formattingModel.ForegroundColor = frame.LabelColors.ForegroundColor;
                _formattingModel.BackgroundColor = frame.LabelColors.BackgroundColor;
            }
            else
            {
                // Used when no frame or no label palette exists, so the shape's own colors are
                // shown.
                _formattingModel.ForegroundColor = LabelObject.ForegroundColor;
                _formattingModel.BackgroundColor = LabelObject.BackgroundColor;
            }

            // Without a frame, null goes in place of a selection; otherwise the query collects
            // every selected frame holding a ShapeObject, possibly including this one.
            _formattingModel.SetObjects( LabelObject, frame == null
                                 ? null
                                 : from o in frame.editobjectFramlist.ObjectEditFramList
                                   where o.IsSelected && o.LabelObject is ShapeObject
                                   select o.LabelObject
                                 );
        }
    }
}
