/*
 * Relays item changes like SelectedObjectInfoCollection, but for SelectedTextInfo items. Inserts,
 * removals and clears attach or detach one handler, and CollectionItemChanged passes on the
 * changed item as sender with its original arguments. Beside the items it stores a horizontal
 * alignment, a vertical alignment and a fit mode for the selection as a whole. Their setters raise
 * no change notification.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DYMO.CALROREX.Runtime;

namespace DYMO.WPFCommon.Controls {
	public class SelectedTextInfoCollection : ObservableCollection<SelectedTextInfo> {

		private PropertyChangedEventHandler _innerChangeHandler;

		#region Constructor and Destructor

		/// <summary>
		/// ctor
		/// </summary>
		public SelectedTextInfoCollection() {
			_innerChangeHandler = new PropertyChangedEventHandler(item_PropertyChanged);
		}

		/// <summary>
		/// ctor
		/// </summary>
		public SelectedTextInfoCollection(IEnumerable<SelectedTextInfo> objects) : base(objects) {
			_innerChangeHandler = new PropertyChangedEventHandler(item_PropertyChanged);
			// Items given to the base constructor bypass InsertItem, so they are subscribed here.
			foreach(SelectedTextInfo item in this) {
				item.PropertyChanged += _innerChangeHandler;
			}
		}

		#endregion

		#region ObservableCollection methods

		protected override void InsertItem(int index, SelectedTextInfo item) {
			item.PropertyChanged += new PropertyChangedEventHandler(item_PropertyChanged);
			base.InsertItem(index, item);
		}
		protected override void ClearItems() {
			foreach(SelectedTextInfo item in this) {
				item.PropertyChanged -= _innerChangeHandler;
			}
			base.ClearItems();
		}
		protected override void RemoveItem(int index) {
			// Runs before base.RemoveItem, which shifts later items into this index.
			this[index].PropertyChanged -= _innerChangeHandler;
			base.RemoveItem(index);
		}


		#endregion

		#region Events

		/// <summary>
		/// Event hander for property changed for the item
		/// </summary>
		private void item_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			// With no subscribers the notification is dropped.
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


		#region Properties
		public TextAlignment HAlignment {
			get { return _hAlignment; }
			set { _hAlignment = value; }
		}

		public TextVerticalAlignment VAlignment {
			get { return _vAlignment; }
			set { _vAlignment = value; }
		}

		public TextFitMode FitMode {
			get {
				return _fitMode;
			}
			set {
				_fitMode = value;
			}
		}

		private TextAlignment _hAlignment;
		private TextVerticalAlignment _vAlignment;
		/// <summary>
		/// Defaults to ShrinkToFit; the two alignment fields start at their enum default value.
		/// </summary>
		TextFitMode _fitMode = TextFitMode.ShrinkToFit;
		#endregion


	}
}
