/*
 * Moves a single label object within a DieCutLabel's z-order. It also decides whether such a move
 * is possible for the objects currently selected in an EditObjectFrameList.
 */
using System.Linq;
using DYMO.Common;
using DYMO.WPFCommon.Controls;
using DYMO.CALROREX.Runtime;

namespace DYMO.WPFCommon.HelperClasses.ArrangeStrategies
{
    public class StandardArrangeStrategy : IArrangeStrategy
    {
        public void Arrange(DieCutLabel label, LabelObject toArrange, ELabelObjectArrangeType type)
        {
            // Arrange types other than the four handled here leave the label unchanged.
            if (type == ELabelObjectArrangeType.SendToBack)
                label.SendToBack(toArrange);
            else if (type == ELabelObjectArrangeType.SendBackward)
                label.SendBackward(toArrange);
            else if (type == ELabelObjectArrangeType.SendForward)
                label.SendForward(toArrange);
            else if (type == ELabelObjectArrangeType.SendToFront)
                label.SendToFront(toArrange);
        }

        public bool CanArrange(ELabelObjectArrangeType param, EditObjectFrameList frameList)
        {
            if (frameList.CurrentLabel == null) return false;
            var controls = from oef in frameList.ObjectEditFramList.Cast<IObjectEditFrame<LabelObject>>() 
                           where oef.IsSelected select oef;

            // Moves apply only when exactly one edit frame is selected. With none or several
            // selected, every arrange type is disabled.
            if (controls.Count() != 1) return false;

            LabelObject toArrange = controls.First().LabelObject;

            // The position in LabelObjects is the z-order. Back moves need an index above 0 and
            // forward moves an index below the last. For example, with 3 objects the one at index
            // 2 can only move back.
            if (param == ELabelObjectArrangeType.SendToBack || param == ELabelObjectArrangeType.SendBackward)
                return frameList.CurrentLabel.LabelObjects.ToList().IndexOf(toArrange) > 0;
            else
                return frameList.CurrentLabel.LabelObjects.ToList().IndexOf(toArrange) < frameList.CurrentLabel.LabelObjects.Count() - 1;
        }
    }
}
