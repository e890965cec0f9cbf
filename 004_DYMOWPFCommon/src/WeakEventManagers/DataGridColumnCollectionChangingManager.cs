/*
 * Weak event manager for a RhinoDataGrid's ColumnCollectionChanging event, attaching the base
 * class's DeliverEvent when listening starts and detaching it when listening stops.
 */
using DYMO.WPFCommon.Controls;

namespace DYMO.WPFCommon.WeakEventManagers
{
	public sealed class DataGridColumnCollectionChangingManager : DYMO.WPFCommon.WeakEvent.WeakEventManagerBase<DataGridColumnCollectionChangingManager, RhinoDataGrid>
	{
		protected override void StartListening(RhinoDataGrid source)
		{
			source.ColumnCollectionChanging += (DeliverEvent);
		}

		protected override void StopListening(RhinoDataGrid source)
		{
			source.ColumnCollectionChanging -= (DeliverEvent);
		}
	}
}
