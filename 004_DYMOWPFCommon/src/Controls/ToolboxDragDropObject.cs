/*
 * Carries the LabelObject that ToolBoxDragHandler creates during a toolbox drag.
 */
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.AttachedProperties;
using DYMO.WPFCommon.HelperClasses.DragDropHelpers;

namespace DYMO.WPFCommon.Controls
{
  public class ToolboxDragDropObject : IDragDropData<LabelObject>
  {
    public LabelObject Data { get; set; }
  }
}
