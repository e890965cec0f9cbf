/*
 * Backs a colour picker combo box. ColorItem holds one entry, and its "more" flag marks an entry
 * that opens the system colour dialog instead of showing a swatch. ColorCollection starts with
 * transparent, white, a run of greys and black, and puts any new colour at the front.
 * ColorComboBox binds the list, adds unknown colours on demand, and raises ColorChanged when the
 * selection changes. It remembers the selection from when the drop-down opened so that cancelling
 * the colour dialog can restore it.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DYMO.CALROREX
{
	public class ColorItem
	{
		Color _color;
		String _text;
		String _tooltip;
                bool _more;

        /// <summary>
        /// Takes any colour as given, alpha included, and sets the "more" flag from the caller.
        /// </summary>
        public ColorItem(Color color, string text, string tooltip, bool more)
		{
			_color = color;
			_text = text;
			_tooltip = tooltip;
                        _more = more;
		}

		/// <summary>
		/// Tranparency may be skipped.
		/// </summary>
		public ColorItem(byte r, byte g, byte b, string text, string tooltip) {
			// Alpha is fixed at 255, so colours made this way are fully opaque.
			_color = Color.FromArgb(255, r, g, b);
			_text = text;
			_tooltip = tooltip;
                        _more = false;
		}

		public Color Color {
			get { return _color; }
		}

		public String Text {
			get { return _text; }
		}

		public String ToolTip {
			get { return _tooltip; }
		}

		public Brush ColorBrush {
			get {
			    if (_more)
			    {
				// A "more" entry has no swatch brush; a binding to it gets null.
				return null;
			    }
	        	    // Each read creates a new brush.
	        	    SolidColorBrush brush = new SolidColorBrush(_color);
			    return brush;
			}
		}

                public bool IsMore {
                        get { return _more;}
                }
	}

	/// <summary>
	/// Point of interest. Collection of "standard" colors.
	/// </summary>
	public class ColorCollection : ObservableCollection<ColorItem>
	{
		public ColorCollection()
		{
                        // Transparent comes first as the "none" choice; all other items are
                        // opaque, so the two kinds never match each other in FindColorItem.
                        Add(new ColorItem(System.Windows.Media.Colors.Transparent,
                                          Properties.Resources.ComboColorNone,
                                          Properties.Resources.ComboColorNoneTooltip, false));
			Add(new ColorItem(255, 255, 255, Properties.Resources.ComboColorWhite, Properties.Resources.ComboColorWhiteTooltip));
			Add(new ColorItem(225, 225, 225, null, null));
			Add(new ColorItem(200, 200, 200, null, null));
			Add(new ColorItem(192, 192, 192, null, null));
			Add(new ColorItem(178, 178, 178, null, null));
			Add(new ColorItem(155, 155, 155, null, null));
			Add(new ColorItem(127, 127, 127, null, null));
			Add(new ColorItem(100, 100, 100, null, null));
			Add(new ColorItem(78, 78, 78, null, null));
			Add(new ColorItem(27, 27, 27, null, null));
			Add(new ColorItem(0, 0, 0, null, Properties.Resources.ComboColorBlackTooltip));
		}

		/// <summary>
		/// Linear search by exact Color equality, alpha included; returns null when nothing
		/// matches.
		/// </summary>
		public ColorItem FindColorItem(Color color)
		{
			foreach (ColorItem item in this) {
				if (item.Color == color)
					return item;
			}
			return null;
		}

		public ColorItem InsertNewColorItem(Color color)
		{
			ColorItem item = new ColorItem(color, null, null, false);
			// Index 0 puts custom colours before the "none" entry.
			Insert(0, item);
			return item;
		}
	}

	/// <summary>
	/// Logic of color combobox
	/// </summary>
	public partial class ColorComboBox : UserControl
	{
		public event EventHandler ColorChanged;

		public ColorComboBox()
		{
			InitializeComponent();
			_colorColl = new ColorCollection();
			this.colorComboCtrl.DataContext = _colorColl;
		}

		ColorCollection _colorColl;
                ColorItem _selectedColor;

		public Color SelectedColor
		{
			get
			{
                                ColorItem item = this.colorComboCtrl.SelectedItem as ColorItem;
                                if (item != null)
                                {
				    return item.Color;
                                }
				// With nothing selected, the getter reports white rather than transparent.
				return Colors.White;
			}
			set
			{
                                // Setting an unknown colour adds it to the list first, so the
                                // combo box always has an item to select.
                                ColorItem item = _colorColl.FindColorItem(value);
                                if (item == null)
                                {
				    item = _colorColl.InsertNewColorItem(value);
                                }
				this.colorComboCtrl.SelectedItem = item;
			}
		}

		private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboBox comboBox = sender as ComboBox;
                        ColorItem item = comboBox.SelectedItem as ColorItem;
                        // Choosing the "more" entry opens the WinForms colour dialog instead of
                        // keeping that entry selected.
                        if (item != null && item.IsMore)
                        {
                            System.Windows.Forms.ColorDialog colorDialog = new System.Windows.Forms.ColorDialog();
                            colorDialog.AllowFullOpen = true;
                            if(colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                System.Drawing.Color newColor = colorDialog.Color;
                                // FromRgb gives alpha 255, so a picked colour can match the
                                // built-in opaque items, for example 127,127,127 finds the
                                // existing grey.
                                Color color = System.Windows.Media.Color.FromRgb(newColor.R, newColor.G, newColor.B);;
		                ColorItem colorItem = _colorColl.FindColorItem(color);
                                if (colorItem == null)
                                {
				    colorItem = _colorColl.InsertNewColorItem(color);
                                }
				// Setting SelectedItem runs this handler again for the new item, and that inner
				// call raises ColorChanged for it.
				this.colorComboCtrl.SelectedItem = colorItem;
                            }
                            else
                            {
 		                // On cancel, restores the item remembered when the drop-down opened; the
 		                // re-entered handler raises ColorChanged for it, and this call returns
 		                // without raising it again.
 		                this.colorComboCtrl.SelectedItem = _selectedColor;
                                return;
                            }
                        }
			if (ColorChanged != null)
			    {
				ColorChanged(this, e);
			    }
		}

                private void colorComboCtrl_DropDownOpened(object sender, EventArgs e)
                {
			ComboBox comboBox = sender as ComboBox;
                        // Remembers the current item so a cancelled colour dialog can put it back.
                        _selectedColor = comboBox.SelectedItem as ColorItem;
                }

	}
}
