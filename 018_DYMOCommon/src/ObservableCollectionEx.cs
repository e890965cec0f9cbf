/*
 * An ObservableCollection whose Clear reports the removed items in a Remove notification instead
 * of the base class's Reset.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace DYMO.Common
{
	public class ObservableCollectionEx<T> : ObservableCollection<T>
	{
		public ObservableCollectionEx() { }

		public ObservableCollectionEx(IEnumerable<T> collection) : base(collection) { }

		public ObservableCollectionEx(List<T> list) : base(list) { }

		protected override void ClearItems()
		{
			CheckReentrancy();   
			// Copied before clearing, since the notification must carry the old items, starting at
			// index 0.
			List<T> removedItems = new List<T>(this); 
			Items.Clear();
			OnPropertyChanged(new PropertyChangedEventArgs("Count"));
			OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedItems, 0));
		}

	}
}
