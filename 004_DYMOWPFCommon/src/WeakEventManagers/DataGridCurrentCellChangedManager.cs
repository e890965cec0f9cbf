/*
 * Weak event manager for a DataGrid's CurrentCellChanged event: StartListening subscribes the base
 * class's DeliverEvent, wrapped as EventHandler<EventArgs>, and StopListening unsubscribes it from
 * the same source.
 */
using System;
using System.Windows.Controls;

namespace DYMO.WPFCommon.WeakEventManagers
{
	public sealed class DataGridCurrentCellChangedManager : DYMO.WPFCommon.WeakEvent.WeakEventManagerBase<DataGridCurrentCellChangedManager, DataGrid>
	{
		protected override void StartListening(DataGrid source)
		{
			source.CurrentCellChanged += new EventHandler<EventArgs>(DeliverEvent);
		}

		protected override void StopListening(DataGrid source)
		{
			source.CurrentCellChanged -= new EventHandler<EventArgs>(DeliverEvent);
		}
	}
}
