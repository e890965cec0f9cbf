/*
 * Weak event manager for a DataGrid's SelectionChanged event, attaching the base class's
 * DeliverEvent on StartListening and detaching it on StopListening.
 */
using System.Windows.Controls;

namespace DYMO.WPFCommon.WeakEventManagers
{
	public sealed class DataGridSelectionChangedManager : DYMO.WPFCommon.WeakEvent.WeakEventManagerBase<DataGridSelectionChangedManager, DataGrid>
	{
		protected override void StartListening(DataGrid source)
		{
			source.SelectionChanged += (DeliverEvent);
		}

		protected override void StopListening(DataGrid source)
		{
			source.SelectionChanged -= (DeliverEvent);
		}
	}
}
