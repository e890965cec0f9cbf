/*
 * Drag-and-drop data properties specialised for string data, adding no members.
 */
using DYMO.WPFCommon.AttachedProperties;
using System.Windows;

namespace DYMO.WPFCommon.Controls.FormattingBarControls
{
    public class BarcodeDragDropProperties : DragDropDataProperties<string>
    {
    }
}
