/*
 * Receives a drag point p over a target element.
 */
using System.Windows;

namespace DYMO.WPFCommon.HelperClasses.DragDropHelpers
{
	public interface IDragPositionable
	{
		void UpdateDragPosition(UIElement target, Point p);
	}
}
