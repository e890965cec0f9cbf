/*
 * Weak event manager for a DataGrid's CellEditEnding event, attaching the base class's
 * DeliverEvent on StartListening and detaching it on StopListening.
 */
using System.Windows.Controls;

namespace DYMO.WPFCommon.WeakEventManagers
{
	public sealed class DataGridCellEditEndingManager : DYMO.WPFCommon.WeakEvent.WeakEventManagerBase<DataGridCellEditEndingManager, DataGrid>
	{
		protected override void StartListening(DataGrid source)
		{
			source.CellEditEnding += (DeliverEvent);
		}

		protected override void StopListening(DataGrid source)
		{
			source.CellEditEnding -= (DeliverEvent);
		}
	}
}
