using System.Windows;

namespace DYMO.WPFCommon.Controls
{
	#region Delegates
	/// <summary>
	/// Raised after the set of selected label objects has changed.
	/// </summary>
	public delegate void ObjectSelectionChangedEventHandler(object sender, ObjectSelectionChangedEventArgs e);
	#endregion Delegates

	/// <summary>
	/// Raised by an edit frame when it becomes selected, alone or as part of a multi-selection.
	/// </summary>
	public class ObjectSelectionChangedEventArgs : RoutedEventArgs
	{
		public ObjectSelectionChangedEventArgs(RoutedEvent routedEvent, object source, bool isMultiSelection)
			: base(routedEvent, source)
		{
			IsMultiSelection = isMultiSelection;
		}

		public bool IsMultiSelection { get; private set; }
	}
}
