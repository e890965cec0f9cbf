/*
 * Weak event manager for a DataGrid's LoadingRow event, attaching the base class's DeliverEvent on
 * StartListening and detaching it on StopListening.
 */
using System.Windows.Controls;

namespace DYMO.WPFCommon.WeakEventManagers
{
	public sealed class DataGridRowLoadingManager : DYMO.WPFCommon.WeakEvent.WeakEventManagerBase<DataGridRowLoadingManager, DataGrid>
	{
		protected override void StartListening(DataGrid source)
		{
			source.LoadingRow += (DeliverEvent);
		}

		protected override void StopListening(DataGrid source)
		{
			source.LoadingRow -= (DeliverEvent);
		}
	}
}
