/*
 * Specializes DragDropDataProperties to LabelObject payloads for the toolbox and adds no members.
 */
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.AttachedProperties;

namespace DYMO.WPFCommon.Controls
{
  public class ToolboxDragDropProperties: DragDropDataProperties<LabelObject>
  {
  }
}
