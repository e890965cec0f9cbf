/*
 * Produces drag data of type T from a source element.
 */
using System.Windows;
using DYMO.WPFCommon.Controls;

namespace DYMO.WPFCommon.HelperClasses.DragDropHelpers
{
	public interface ISetDragData<T>
	{
		IDragDropData<T> SetDragData(UIElement source);
	}
}
