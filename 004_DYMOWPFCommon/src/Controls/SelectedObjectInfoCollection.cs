/*
 * Keeps SelectedObjectInfo items and relays each item's PropertyChanged through one
 * CollectionItemChanged event, so listeners need not subscribe to every item. The insert, remove
 * and clear overrides attach or detach the handler as items enter or leave.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace DYMO.WPFCommon.Controls {
	public class SelectedObjectInfoCollection : ObservableCollection<SelectedObjectInfo> {

		/// <summary>
		/// Used for detaching; the separate delegate created in InsertItem is still removed by it,
		/// because delegates with the same target and method compare equal.
		/// </summary>
		private PropertyChangedEventHandler _innerChangeHandler;

		#region Constructor and Destructor

		/// <summary>
		/// ctor
		/// </summary>
		public SelectedObjectInfoCollection() {
			_innerChangeHandler = new PropertyChangedEventHandler(item_PropertyChanged);
		}

		/// <summary>
		/// ctor
		/// </summary>
		public SelectedObjectInfoCollection(IEnumerable<SelectedObjectInfo> objects)
			: base(objects) {
			_innerChangeHandler = new PropertyChangedEventHandler(item_PropertyChanged);
			// The base constructor copies the items without calling InsertItem, so each one is
			// subscribed here.
			foreach(SelectedObjectInfo item in this) {
				item.PropertyChanged += _innerChangeHandler;
			}
		}

		#endregion

		#region ObservableCollection methods

		protected override void InsertItem(int index, SelectedObjectInfo item) {
			item.PropertyChanged += new PropertyChangedEventHandler(item_PropertyChanged);
			base.InsertItem(index, item);
		}
		protected override void ClearItems() {
			foreach(SelectedObjectInfo item in this) {
				item.PropertyChanged -= _innerChangeHandler;
			}
			base.ClearItems();
		}
		protected override void RemoveItem(int index) {
			// Must come before the base removal, after which this index holds the next item or is
			// out of range.
			this[index].PropertyChanged -= _innerChangeHandler;
			base.RemoveItem(index);
		}


		#endregion

		#region Events

		/// <summary>
		/// Event hander for property changed for the item
		/// </summary>
		private void item_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			if(CollectionItemChanged != null) {
				CollectionItemChanged(sender, e);
			}
		}
		public delegate void InfoItemChangedHandler(object sender, PropertyChangedEventArgs e);

		/// <summary>
		/// Event that is fired when a property changed for the item in the collection
		/// </summary>
		public event InfoItemChangedHandler CollectionItemChanged;

		#endregion
	}
}
