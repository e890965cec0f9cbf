using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace DYMO.CALROREX {
	/// <summary>
	/// A simple panel that acutes as a grid of a certain width. The SymbolPanel 
	/// calculates the number of columns it can support based on its Width and
	/// the ActualWidth of the first UIElement in its children.  The panel does
	/// not actaully arrange the elements into a proper grid, the panel simply positions
	/// each element next to the other until it reachs the Width of the SymbolPanel.
	/// When it reachs the Width it starts laying out the next set of elements
	/// beginning on the next line.
	/// </summary>
	public class SymbolPanel : Panel {
		/// <summary>
		/// The selected cell. Cells read this through IsElementSelected when they render.
		/// </summary>
		private UIElement _selectedElement;

		public SymbolPanel() {

		}

		/// <summary>
		/// Return true if the specified elements is currently selected.
		/// </summary>
		public bool IsElementSelected(UIElement element) {
			return element != null && element == _selectedElement;
		}

		/// <summary>
		/// The specified UIElement that is currently selected.  Selecting a UIElement
		/// will cause the panel to fire render events.
		/// </summary>
		public UIElement Selected {
			get { return _selectedElement; }
			// Both the old and the new cell are invalidated so each redraws with the correct
			// highlight.
			set {
				if (_selectedElement != null) {
					// un-highlight the child and redraw
					_selectedElement.InvalidateVisual();
				}

				_selectedElement = value;

				if (_selectedElement != null) {
					// highlight the new element and redraw
					_selectedElement.InvalidateVisual();
				}
			}
		}

		/// <summary>
		/// The currently selected UIElement's logical cell index.
		/// </summary>
		public int SelectedIndex {
			get {
				if( _selectedElement == null) {
					return -1;
				}

				// Assumes every child is a SymbolElement; any other child type throws here.
				return ((SymbolElement) _selectedElement).CellIndex;
			}
			// also select the element and scroll it into view
			set {
                if (value >= 0 && value < Children.Count) {
                    Selected = Children[value];
                    ScroolToSelected(value, _selectedElement);                    
                }
			}
		}

		#region Panel Layout 
		/// <summary>
		/// Measure out all ofthe contained UIElements to determine
		/// </summary>
		protected override Size MeasureOverride(Size constraint) {
			// Measures the wrapped height the way ArrangeOverride places the cells. A new row
			// starts when the next cell would pass constraint.Width. For example, a width of 100
			// with 32-wide cells gives 3 per row. With an infinite width everything fits on a
			// single row.
			if (Children.Count > 0) {
				int i = 0;
				UIElement item = Children[i++];
				double width = 0;
				double height = 0;
				double x = 0;
				while (item != null) {
					// let the item determine its desired size
					item.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

					// will the new item fit on the current row
					if ((x + item.DesiredSize.Width) <= constraint.Width) {
						x += item.DesiredSize.Width;
						width = Math.Max(width, x);

						// set the actual height if its not already initialized
						if (height == 0) {
							height = item.DesiredSize.Height;
						}
					}
					else {
						// start a new row
						height += item.DesiredSize.Height;
						x = item.DesiredSize.Width;
					}

					// get the next item
					item = (i < Children.Count ? Children[i++] : null);
				}

				return new Size(width, height);
			}
			return new Size(0, 0);
		}

		/// <summary>
		/// Must wrap at exactly the same points as MeasureOverride, or cell positions and the
		/// keyboard column math stop matching.
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize) {
			if (Children.Count > 0) {
				UIElement item = Children[0];
				Point location = new Point(0, 0);
				Size size = new Size(item.DesiredSize.Width, item.DesiredSize.Height);
				item.Arrange(new Rect(location, size));

				double x = size.Width;
				double y = 0.0;

				// start at 1, since we have already sized the first item in the collection
				for (int i = 1; i < Children.Count; i++) {
					item = Children[i];
					if ((x + item.DesiredSize.Width) <= finalSize.Width) {
						location = new Point(x, y);
						x += item.DesiredSize.Width;
					}
					else {
						y += item.DesiredSize.Height;
						location = new Point(0, y);
						x = item.DesiredSize.Width;
					}
					size = new Size(item.DesiredSize.Width, item.DesiredSize.Height);
					item.Arrange(new Rect(location, size));
				}
			}

			return finalSize;
		}

		protected override void OnRender(DrawingContext dc) {
			base.OnRender(dc);
		}
		#endregion

		#region Arrow Key Handling
		/// <summary>
		/// Looks a cell up by CellIndex, not by position; returns null if no cell matches.
		/// </summary>
		private UIElement GetElement(int index) {
			UIElement newItem = null;
			foreach (UIElement item in Children) {
				if (((SymbolElement)item).CellIndex == index) {
					newItem = item;
					break;
				}
			}

			return newItem;
		}

		protected override void OnPreviewKeyDown(KeyEventArgs e) {
			if (_selectedElement == null) {
				base.OnPreviewKeyDown(e);
				return;
			}

			// calculate the columns and rows
            int columns = Convert.ToInt32(Math.Floor(this.ActualWidth / _selectedElement.DesiredSize.Width));
            
			ScrollViewer scroller = this.Parent as ScrollViewer;
			if( scroller == null) {
				base.OnPreviewKeyDown(e);
				return;
			}					

			// get the index and calculate the new index
			int index = ((SymbolElement)_selectedElement).CellIndex;
			// The number of rows visible in the viewport sets the page size for PageUp and
			// PageDown.
			int rows = Convert.ToInt32(Math.Floor(scroller.ViewportHeight / _selectedElement.DesiredSize.Height));
			int newIndex = index;

			switch (e.Key) {
				case Key.Left:
					newIndex = Math.Max(0, index - 1);
					break;
				case Key.Right:
					newIndex = Math.Min(Children.Count - 1, index + 1);
					break;
				case Key.Up:
					if ((index - columns) >= 0) {
						newIndex = index - columns;
					}
					break;
				case Key.Down:
					if ((index + columns) < Children.Count) {
						newIndex = index + columns;
					}
					break;
				case Key.PageUp:
					if ((index - (columns * rows)) >= 0) {
						newIndex = index - (columns * rows);
					}
					else {
						// Near the top, paging up moves to the same column in the first row.
						newIndex = Math.Max(0, index % columns);
					}
					break;
				case Key.PageDown:
					if ((index + (columns * rows)) < Children.Count) {
						newIndex = index + (columns * rows);
					}
					else if ((Children.Count - index) > columns) {
						int num = (Children.Count - index) - columns;
						newIndex = Children.Count - (num % columns);
						// If the computed index falls on or past Count, it steps back one row to
						// stay in the same column.
						if (newIndex >= Children.Count) {
							newIndex -= columns;
						}
					}
					break;
				case Key.Home:
					if ((Keyboard.Modifiers & ModifierKeys.Shift) > ModifierKeys.None) {
						// Shift+Home moves to the first index.
						newIndex = 0;
					}
					else {
						// Home moves to the far left of the current row.
						newIndex = Math.Max(0, index - (index % columns));
					}
					break;
				case Key.End:
					if ((Keyboard.Modifiers & ModifierKeys.Shift) > ModifierKeys.None) {
						// Shift+End moves to the last index.
						newIndex = (Children.Count - 1);
					}
					else {
						// End moves to the far right of the current row.
						newIndex = Math.Min((Children.Count - 1), ((columns - (index % columns)) + index) - 1);
					}
					break;
			}

			// The key is marked handled only when the selection actually moves; otherwise it
			// passes on, for example to the ScrollViewer.
			if (newIndex != index) {

				UIElement newItem = GetElement(newIndex);
				if (newItem != null) {
					e.Handled = true;
					Selected = newItem;
					// scroll the new item into view
					ScroolToSelected(newIndex, newItem);
					
					return;
				}
			}

			base.OnPreviewKeyDown(e);
		}

		/// <summary>
		/// The cell's position is computed from its index and the column count rather than from
		/// arranged bounds. The centre of the cell is hit-tested against the viewport, and the view
		/// scrolls only when that point hits nothing.
		/// </summary>
		private void ScroolToSelected(int newIndex, UIElement newSelected) {

			ScrollViewer scroller = this.Parent as ScrollViewer;
			if( scroller == null) {
				return;
			}

			// Make sure the new item is in view.
            double cellWidth = _selectedElement.DesiredSize.Width;
            int columns = cellWidth > 0 ? Math.Max(1, Convert.ToInt32(Math.Floor(this.ActualWidth / cellWidth))) : 1;
            int row = newIndex / columns;
            int column = newIndex - (row * columns);

			double verticalRowOffset = newSelected.RenderSize.Height / 2;
			Point putativePoint = new Point(((double)column * newSelected.RenderSize.Width) + 1, ((double)row * newSelected.RenderSize.Height) + verticalRowOffset);
			Point pointToScrollView = new Point(putativePoint.X - scroller.ContentHorizontalOffset, putativePoint.Y - scroller.ContentVerticalOffset);
			IInputElement element = scroller.InputHitTest(pointToScrollView);
			if (element == null) {
				double verticalOffset;
				if (putativePoint.Y > scroller.ExtentHeight) {
					// If the target lies past the content, the view scrolls so that the end of the
					// content sits at mid-viewport.
					verticalOffset = scroller.ExtentHeight - (scroller.ViewportHeight / 2);
				}
				else {
					// Otherwise the target row is centred in the viewport, limited so the offset
					// is never below 0.
					verticalOffset = Math.Max(0.0, (double)(putativePoint.Y - (scroller.ViewportHeight / 2)));
				}
				scroller.ScrollToVerticalOffset(verticalOffset);
			}
		}
		#endregion

		#region Mouse Button Handling
		/// <summary>
		/// Catch mouse down events before the element will see them
		/// </summary>
		protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e) {

			// Set focus on the panel so it can handle key events
			Keyboard.Focus(this);

			// determine if one of the elements was clicked
			foreach (UIElement item in Children) {
				HitTestResult result = VisualTreeHelper.HitTest(item,
					e.GetPosition(item));
				if (result != null) {
					Selected = item;
					e.Handled = true;
					break;
				}
			}

			// The second click of a double-click also reselects the clicked cell before inserting,
			// so the inserted symbol is the one under the pointer.
			if( e.ClickCount > 1) {
				// if double-click, insert the selected element
				SymbolForm symbolForm = this.FindName("InsertSymbolForm") as SymbolForm;
				if (symbolForm != null) {
					symbolForm.InsertSymbol();
				}
				e.Handled = true;
			}

			// send event to any more handlers if necessary
			if (!e.Handled) {
				base.OnPreviewMouseLeftButtonDown(e);
			}
		}
		#endregion
	}
}
