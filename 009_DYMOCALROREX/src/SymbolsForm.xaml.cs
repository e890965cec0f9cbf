/*
 * Runs a dialog for choosing a font and then a character from that font. On load, the font combo
 * box is filled with system fonts and its first entry is selected. Each font selection rebuilds
 * the SymbolPanel with one SymbolElement for each code point the glyph typeface maps, then selects
 * the first cell. The Insert button, or a double-click in the panel through InsertSymbol, raises
 * OnInsertSymbol with the selected character and font name. Closing raises OnInsertSymbolFormClose
 * with the selected index and font name, the same kinds of values the SymbolIndex and
 * FontFamilyName setters accept.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;

namespace DYMO.CALROREX {
	/// <summary>
	/// Interaction logic for SymbolsForm.xaml
	/// </summary>
	public partial class SymbolForm : CalrorexDialog {
		public delegate void InsertSymbolNotificationHandler(object sender, string symbol, string fontFamilyName);
		public delegate void InsertSymbolIndexNotificationHandler(object sender, int index, string fontFamilyName);

		/// <summary>
		/// Raised by InsertSymbol and by the Insert button; it is null when nothing subscribes,
		/// hence the null checks.
		/// </summary>
		public event InsertSymbolNotificationHandler OnInsertSymbol;
		/// <summary>
		/// Raised only from Window_Closed.
		/// </summary>
		public event InsertSymbolIndexNotificationHandler OnInsertSymbolFormClose;

		/// <summary>
		/// Stays null until Window_Loaded runs, so the FontFamilyName setter works only after the
		/// window has loaded.
		/// </summary>
		private FontInfoCollection _fontColl;
		private SubsetInfoCollection _subsetColl;

		public SymbolForm() {
			InitializeComponent();
		}

		protected override void OnHelp(EventArgs e) {
			CalrorexHelp.Show(1042);
		}

		#region Methods
		private void Window_Loaded(object sender, RoutedEventArgs e) {
			// Requires Owner to be set before the window loads. The copied FlowDirection is what
			// SymbolElement checks to mirror its text.
			this.FlowDirection = this.Owner.FlowDirection;
			
			// Fill the available fonts
			_fontColl = new FontInfoCollection();
			FontComboBox.DataContext = _fontColl;
			// Setting the index raises FontComboBox_SelectionChanged, which fills the panel with
			// the first font's characters.
			FontComboBox.SelectedIndex = 0;			
		}

		public string Symbol {
			get {
				// Returns an empty string when no cell is selected.
				SymbolElement selectedElement = SymbolMapPanel.Selected as SymbolElement;
				if( selectedElement != null) {
					return selectedElement.ToString();
				}
				return string.Empty;
			}
		}

		public int SymbolIndex {
			// The getter returns -1 when nothing is selected; the setter ignores values outside 0
			// to Children.Count − 1.
			get { return SymbolMapPanel.SelectedIndex; }
			set { SymbolMapPanel.SelectedIndex = value; }
		}

		public string FontFamilyName {
			get {
				FontInfoItem item  = FontComboBox.SelectedItem as FontInfoItem;
				if( item != null) {
					return item.FontFamilyName;
				}
				return string.Empty;				
			}
			set {
				// The match ignores case. An unknown name leaves the current font unchanged; a
				// match changes the selection and so rebuilds the panel.
				FontInfoItem item = _fontColl.FindFontInfoItem( value);
				if( item != null) {
					FontComboBox.SelectedItem = item;
				}
			}
		}

		/// <summary>
		/// SymbolPanel calls this on a double-click after finding the form by name.
		/// </summary>
		public void InsertSymbol() {
			if( OnInsertSymbol != null) {
				OnInsertSymbol(this, Symbol, FontFamilyName);								
			}
		}

		public bool IsInsertEnabled {
			set {
				InsertButton.IsEnabled = value;				
			}
		}

		private void InitializeSymbolPanel(string fontFamilyName, GlyphTypeface gtypeface) {
			_subsetColl = new SubsetInfoCollection();
        
			FontFamily family = new FontFamily(fontFamilyName);			
			Typeface typeface = new Typeface(family, FontStyles.Normal,FontWeights.Normal, FontStretches.Normal);
			SymbolMapPanel.Children.Clear();

			// Populate the SymbolMapPanel With SymbolElements contained in the typeface.
			int i = 0;
			// The wait cursor is restored in the finally block even if building the panel throws.
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			try {
				// Keys are Unicode code points. ConvertFromUtf32 returns two chars for values
				// above U+FFFF; for example, 0x1F600 gives a surrogate pair. Because i counts only
				// added elements, each CellIndex equals the child's position, which the
				// SelectedIndex setter relies on through Children[value].
				foreach( int cell in  gtypeface.CharacterToGlyphMap.Keys) {
					string character = char.ConvertFromUtf32(cell);
					if( string.IsNullOrEmpty(character)) {
						continue;
					}

					SymbolElement symbolElement = new SymbolElement(i++, character, typeface);
					SymbolMapPanel.Children.Add(symbolElement);					
				}
				// Layout runs before selecting so that DesiredSize and ActualWidth are available
				// when ScroolToSelected computes the column count.
				SymbolMapPanel.UpdateLayout();

				SymbolMapPanel.SelectedIndex = 0;
			}
			finally {
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;				
			}						
		}

		#endregion

		#region UI Event Handlers
		private void FontComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			// A null or non-FontInfoItem selection leaves the panel as it is.
			FontInfoItem fontItem = ((ComboBox)sender).SelectedItem as FontInfoItem;
			if (fontItem != null) {
				InitializeSymbolPanel(fontItem.FontFamilyName, fontItem.Typeface);
			}
		}

		private void InsertButton_Click(object sender, RoutedEventArgs e) {
			if (OnInsertSymbol != null) {
				OnInsertSymbol(this, Symbol, FontFamilyName);
			}
		}

		private void CloseButton_Click(object sender, RoutedEventArgs e) {
			Close();
		}

		private void Window_Closed(object sender, EventArgs e) {
			if (OnInsertSymbolFormClose != null) {
				// Reports -1 as the index if no cell is selected.
				OnInsertSymbolFormClose(this, SymbolMapPanel.SelectedIndex, FontFamilyName);
			}
		}
		#endregion
	}

	/// <summary>
	/// Pairs a family name with the glyph typeface of its first typeface. ToString supplies the
	/// name shown in the combo box.
	/// </summary>
	public class FontInfoItem {
		private string _name;
		private GlyphTypeface _gtypeface;

		public FontInfoItem(string name, GlyphTypeface gtypeface) {
			_name = name;
			_gtypeface = gtypeface;
		}

		public override string ToString() { return _name; }

		public string FontFamilyName { get { return _name; } }
		public GlyphTypeface Typeface { get { return _gtypeface; } }
	}

	public class FontInfoCollection : ObservableCollection<FontInfoItem> {
		public FontInfoCollection() {
			// Only each family's first typeface is tried; families with no typefaces, or with no
			// glyph typeface, are left out of the list.
			foreach (FontFamily family in Fonts.SystemFontFamilies) {
				FamilyTypefaceCollection familyTypeFaces = family.FamilyTypefaces;
				if (familyTypeFaces.Count > 0) {
					FamilyTypeface familyTypeface = familyTypeFaces[0];
					Typeface typeface = new Typeface(family, familyTypeface.Style, familyTypeface.Weight, familyTypeface.Stretch);

					GlyphTypeface gtypeface;
					if (typeface.TryGetGlyphTypeface(out gtypeface)) {
						Add(new FontInfoItem(family.Source, gtypeface));
					}
				}
			}
		}

		/// <summary>
		/// returns the FontInfoItem object for the specified font family name
		/// </summary>
		public FontInfoItem FindFontInfoItem(string fontFamilyName) {
			foreach( FontInfoItem item in this) {
				// The comparison ignores case and the first match is returned; null means no
				// match.
				if( string.Compare( item.FontFamilyName, fontFamilyName, true) == 0) {
					return item;
				}
			}
			return null;
		}
	}

	public class SubsetInfoItem {
		private System.Globalization.UnicodeCategory _cat;

		public SubsetInfoItem(System.Globalization.UnicodeCategory cat) {
			_cat = cat;
		}

		/// <summary>
		/// Returns the enum member name, for example "UppercaseLetter".
		/// </summary>
		public override string ToString() { return Enum.GetName(typeof(System.Globalization.UnicodeCategory), _cat); }

		public System.Globalization.UnicodeCategory Category { get { return _cat; } }
	}

	public class SubsetInfoCollection : ObservableCollection<SubsetInfoItem> {
		public SubsetInfoCollection() {
		}

		/// <summary>
		/// A linear scan keeps each category at most once; adding a duplicate does nothing.
		/// </summary>
		public void AddSubset(System.Globalization.UnicodeCategory cat) {
			foreach (var it in this) {
				if (it.Category == cat) {
					return;
				}
			}
                        
			this.Add(new SubsetInfoItem(cat));
		}
	}
}
