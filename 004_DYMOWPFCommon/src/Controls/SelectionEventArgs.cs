using System;
using System.Windows;

namespace DYMO.WPFCommon.Controls {
	/// <summary>
	/// Event args that are passed in selectionChanged event for Style text field
	/// This contains the Bounds where the selection occurs.
	/// </summary>
	public class SelectionEventArgs : EventArgs {
		/// <summary>
		/// bounds in which the selection occurs
		/// </summary>
		public Rect bounds {
			get { return _bounds; }
			set { _bounds = value; }
		}

		public bool isRightClick {
			get { return _isRightClick; }
			set { _isRightClick = value; }
		}

		/// <summary>
		/// Bounds stay empty unless a value is passed in. Right click defaults to false.
		/// </summary>
		private Rect _bounds = Rect.Empty;
		private bool _isRightClick = false;

		/// <summary>
		/// The source argument is not stored.
		/// </summary>
		public SelectionEventArgs(Object source, Rect newbounds, bool _IsRightClick = false) {
			this.bounds = newbounds;
			this.isRightClick = _IsRightClick;
		}
	}
}
