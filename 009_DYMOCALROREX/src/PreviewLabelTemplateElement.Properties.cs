using System.Windows;
using DYMO.CALROREX;
using DYMO.CALROREX.Runtime;

namespace DYMO.WPFCommon
{
    /// <summary>The object properties dialog of the design surface.</summary>
    public partial class PreviewLabelTemplateElement
    {
        /// <summary>Shows the properties dialog of the object; true when it was closed with OK (the object is changed).</summary>
        public bool EditObjectProperties(Window owner, LayoutInfo layoutInfo, FlowDirection flowDirection)
        {
            if (layoutInfo == null)
                return false;
            ObjectPropertiesDlg dlg = new ObjectPropertiesDlg(owner, this, layoutInfo.LabelObject, layoutInfo.ObjectBounds);
            dlg.FlowDirection = flowDirection;
            if (dlg.ShowDialog() != true)
                return false;
            UpdatePreview();
            return true;
        }

        public bool EditObjectProperties(Window owner, LabelObject labelObject)
        {
            return EditObjectProperties(owner, GetLayoutInfo(labelObject), owner.FlowDirection);
        }
    }
}
