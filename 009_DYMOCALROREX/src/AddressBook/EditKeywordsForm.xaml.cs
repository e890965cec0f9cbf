/*
 * Keeps one working copy of each keyword list in _keywords, keyed by KeywordType, and points the
 * list box at the copy picked in the combo box. Add, Delete and Default change only these copies.
 * NameKeywords must be set before OK is pressed, because OK writes the copies into that dictionary
 * through its Update methods. Until then the dictionary passed in keeps its old lists.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace DYMO.CALROREX.AddressBook
{
    /// <summary>
    /// Edits the three name keyword lists (company identifiers, salutations, honoraries) on
    /// copies; only OK writes them back into NameKeywords.
    /// </summary>
    public partial class EditKeywordsForm : Window
    {
        private NameKeywordsDictionary _nameKeywords;
        /// <summary>
        /// Holds one collection per keyword type. LoadKeywords replaces these collections whole
        /// rather than refilling them, so the list box has to be pointed at the new ones.
        /// </summary>
        private readonly Dictionary<KeywordType, ObservableCollection<string>> _keywords = new Dictionary<KeywordType, ObservableCollection<string>>();

        public EditKeywordsForm()
        {
            InitializeComponent();
            Title = EditKeywordsFormLoc.DialogTitle;
            SelectKeywordsLabel.Content = EditKeywordsFormLoc.SelectKeywordsLabel;
            AddButton.Content = EditKeywordsFormLoc.AddButton;
            DeleteButton.Content = EditKeywordsFormLoc.DeleteButton;
            DefaultButton.Content = EditKeywordsFormLoc.DefaultButton;
            OKButton.Content = EditKeywordsFormLoc.OKButton;
            CancelButton.Content = EditKeywordsFormLoc.CancelButton;
            KeywordTypeComboBox.ItemsSource = new keywordTypesCollection();
        }

        public NameKeywordsDictionary NameKeywords
        {
            get { return _nameKeywords; }
            set
            {
                _nameKeywords = value;
                // Only copies the lists; the dictionary given here is not changed until OK.
                LoadKeywords(value);
            }
        }

        private void LoadKeywords(NameKeywordsDictionary keywords)
        {
            _keywords[KeywordType.CompanyIdentifiers] = new ObservableCollection<string>(keywords.CompanyIdentifiers);
            _keywords[KeywordType.Salutation] = new ObservableCollection<string>(keywords.Salutation);
            _keywords[KeywordType.Honoraries] = new ObservableCollection<string>(keywords.Honoraries);
            // Selecting the first type when none is chosen keeps CurrentKeywords from being null.
            // Without it, Add would do nothing.
            if (KeywordTypeComboBox.SelectedIndex < 0)
                KeywordTypeComboBox.SelectedIndex = 0;
            // Needed even when the selection did not change. For example, after Default the list
            // box would otherwise still show the replaced collection.
            KeywordsListBox.ItemsSource = CurrentKeywords;
        }

        /// <summary>
        /// The list of the keyword type chosen in the combo box.
        /// </summary>
        private ObservableCollection<string> CurrentKeywords
        {
            get
            {
                ObservableCollection<string> list = null;
                KeywordTypeInfo type = KeywordTypeComboBox.SelectedItem as KeywordTypeInfo;
                if (type != null)
                    _keywords.TryGetValue(type.KeywordType, out list);
                // Null when no type is selected, or before NameKeywords has loaded the lists.
                return list;
            }
        }

        private void KeywordTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            KeywordsListBox.ItemsSource = CurrentKeywords;
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            string keyword = NewKeywordTextBox.Text.Trim();
            // Blank or all-space input is ignored. A keyword already in the list is added again,
            // with no check for duplicates.
            if (keyword.Length > 0 && CurrentKeywords != null)
            {
                CurrentKeywords.Add(keyword);
                NewKeywordTextBox.Clear();
            }
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            // Removes the first equal string only, so one duplicate stays.
            if (KeywordsListBox.SelectedItem != null)
                CurrentKeywords.Remove((string)KeywordsListBox.SelectedItem);
        }

        private void DefaultButton_Click(object sender, RoutedEventArgs e)
        {
            NameKeywordsDictionary defaults = new NameKeywordsDictionary();
            defaults.RestoreDefault();
            // The defaults go into the copies only, so Cancel still leaves the dictionary as it
            // was.
            LoadKeywords(defaults);
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Each list is passed as a new List built from the collection, not as the collection
            // bound to the list box.
            _nameKeywords.UpdateCompanyIdentifiers(new List<string>(_keywords[KeywordType.CompanyIdentifiers]));
            _nameKeywords.UpdateSalutation(new List<string>(_keywords[KeywordType.Salutation]));
            _nameKeywords.UpdateHonoraries(new List<string>(_keywords[KeywordType.Honoraries]));
            // Setting DialogResult closes the dialog and reports success to the caller of
            // ShowDialog.
            DialogResult = true;
        }
    }
}
