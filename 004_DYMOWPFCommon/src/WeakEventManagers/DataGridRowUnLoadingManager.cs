/*
 * Weak event manager for a DataGrid's UnloadingRow event, attaching the base class's DeliverEvent
 * on StartListening and detaching it on StopListening.
 */
using System.Windows.Controls;

namespace DYMO.WPFCommon.WeakEventManagers
{
	public sealed class DataGridRowUnLoadingManager : DYMO.WPFCommon.WeakEvent.WeakEventManagerBase<DataGridRowUnLoadingManager, DataGrid>
	{
		protected override void StartListening(DataGrid source)
		{
			source.UnloadingRow += (DeliverEvent);
		}

		protected override void StopListening(DataGrid source)
		{
			source.UnloadingRow -= (DeliverEvent);
		}
	}
}
