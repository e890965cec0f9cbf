/*
 * Draws one cell of the symbol grid: a background rectangle, one character centred in the cell
 * and, when selected, a dashed inner border. The element stores no selection state of its own; at
 * each render it asks its parent SymbolPanel whether it is the selected child, and the panel's
 * Selected setter calls InvalidateVisual on the old and new element so both redraw. Text is
 * mirrored for right-to-left flow.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace DYMO.CALROREX {
	/// <summary>
	/// Interaction logic for SymbolPanel.xaml
	/// </summary>
	public partial class SymbolElement : UserControl {
		/// <summary>
		/// Static and shared by every cell. It is read in the constructor for the normal background
		/// brush, and at each render for the colour of the selection border.
		/// </summary>
		public static Color backgroundColor = Colors.White;

		private string _symbol;
		private Typeface _typeface;
		/// <summary>
		/// Exposed as CellIndex; SymbolPanel uses it for SelectedIndex and for arrow-key
		/// navigation.
		/// </summary>
		private int _index;

		/// <summary>
		/// Built on the first render and reused afterwards; later renders only change its
		/// foreground brush.
		/// </summary>
		private FormattedText _elementText;
		private SolidColorBrush _selectedBackground;
		private SolidColorBrush _elementBackground;

		/// <summary>
		/// The id becomes CellIndex. SymbolForm passes sequential numbers starting at 0.
		/// </summary>
		public SymbolElement(int id, string symbol, Typeface typeface) {
			_index = id;
			_typeface = typeface;
			_symbol = symbol;

			_elementBackground = new SolidColorBrush(backgroundColor);
			_selectedBackground = SystemColors.HighlightBrush;

			InitializeComponent();
		}

		public override string ToString() { return _symbol; }

		/// <summary>
		/// The logical index of this cell in the panel.
		/// </summary>
		public int CellIndex { get { return _index; } }

		/// <summary>
		/// Draws the cell on request.
		/// </summary>
        protected override void OnRender(DrawingContext drawingContext) {
			bool selected = false;
			SymbolPanel parent;

			// If the parent is not a SymbolPanel, the cell always draws as unselected.
			parent = this.Parent as SymbolPanel;
			if (parent != null) {
				selected = parent.IsElementSelected(this);
			}

			// The rectangle is one unit smaller than the cell in each dimension; for example, a
			// 24x24 cell gives a 23x23 rectangle at (0,0).
			Rect renderBounds = new Rect(0, 0, this.ActualWidth - 1, this.ActualHeight - 1);

			DrawBackground(drawingContext, renderBounds, selected);

			FormattedText text = GetFormattedElement(renderBounds, selected);
			Point origin = GetElementOrigin(text, renderBounds);

			// check if flow direction is right to left
			if (this.FlowDirection == FlowDirection.RightToLeft) {

                // flip the text direction
                Double width = this.ActualWidth;
                Double height = 0;
				// The matrix maps x to width − x, which mirrors the cell horizontally. The origin
				// is flipped the same way first, and Pop removes the transform so the selection
				// border below is drawn unmirrored.
				drawingContext.PushTransform(new MatrixTransform(-1, 0, 0, 1, width, height));

				// flip the text origin point
				origin.X = this.ActualWidth - origin.X;
                
				// draw the text
				drawingContext.DrawText(text, origin);

				// restore the transform
				drawingContext.Pop();
			}
			else {
				drawingContext.DrawText(text, origin);
			}

            if (selected) {
				Pen pen = new Pen(new SolidColorBrush(backgroundColor), 1);
				pen.DashStyle = DashStyles.Dash;
				// Moves the rectangle one unit inward on each side, so a 23x23 rectangle at (0,0)
				// becomes 21x21 at (1,1). The dashed pen in backgroundColor then shows on top of
				// the highlight.
				renderBounds.Inflate(-1, -1);

				drawingContext.DrawRoundedRectangle(null, pen, renderBounds, 1.5, 1.5);
			}
		}

		#region DrawingContext Helper methods

		private void DrawBackground(DrawingContext dc, Rect bounds, bool selected) {
			dc.DrawRectangle(selected ? _selectedBackground : _elementBackground, null, bounds);
		}

		private FormattedText GetFormattedElement(Rect bounds, bool selected) {
			// The font size and FlowDirection are fixed when the text is first created; the
			// culture is always en-us.
			if (_elementText == null) {
				double fontSize = GetBestFitFontSize(bounds);

				_elementText = new FormattedText(_symbol,
				  new System.Globalization.CultureInfo("en-us"),
				  this.FlowDirection,
				  _typeface,
				  fontSize,
				  new SolidColorBrush(Colors.Black));
			}

			// White text on the highlight brush, black otherwise.
			_elementText.SetForegroundBrush(selected ? new SolidColorBrush(Colors.White) :
				new SolidColorBrush(Colors.Black));
			return _elementText;
		}

		/// <summary>
		/// Scales the height by 72/96 and rounds down. A 23-unit height gives floor(17.25) = 17.
		/// </summary>
		private double GetBestFitFontSize(Rect bounds) {
			double height = bounds.Height;

			// return (height * 72) / 96 and do some rounding
			return Math.Floor(72 * height / 96);
		}

		private Point GetElementOrigin(FormattedText formattedElement, Rect bounds) {
			double x, y;

			// Centres the text in the cell: bounds 23 wide with text 10 wide give x = 6.5.
			x = (bounds.Width / 2) - (formattedElement.Width / 2);
			y = (bounds.Height / 2) - (formattedElement.Height / 2);

			return new Point(x, y);
		}

		#endregion
	}

}
