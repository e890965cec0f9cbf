/*
 * Consumes drag data of type T on a target element.
 */
using System.Windows;

namespace DYMO.WPFCommon.HelperClasses.DragDropHelpers
{
	public interface IUseDragData<T>
	{
		void UseDragData(UIElement target, IDragDropData<T> dragData);
	}
}
