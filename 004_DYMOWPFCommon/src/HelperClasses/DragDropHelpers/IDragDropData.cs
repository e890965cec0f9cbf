/*
 * Generic holder for a piece of drag data, readable and writable.
 */
using System.Windows;

namespace DYMO.WPFCommon.HelperClasses.DragDropHelpers
{
	public interface IDragDropData<T>
	{
		T Data { get; set; }
	}
}
