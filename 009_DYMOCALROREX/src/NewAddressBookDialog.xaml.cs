/*
 * A dialog that collects a folder, a file name and a content type (addresses or data) for a new
 * address book. Text-change handlers enable OK only while the name is non-empty and has no invalid
 * file-name characters; the location handler also requires the folder to exist. On OK, the
 * location is rebuilt from its text box with a trailing backslash, the full name gets an .ABX
 * extension if it lacks one, and an existing file triggers an overwrite prompt. The caller reads
 * Location, AddressBookFilename and IsDataAddressBook after the dialog returns true.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.IO;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Interaction logic for NewAddressBookDialog.xaml
    /// </summary>
    public partial class NewAddressBookDialog : CalrorexDialog
    {
        /// <summary>
        /// Filled once from Path.GetInvalidFileNameChars, which includes path separators, so a name
        /// cannot point into a subfolder.
        /// </summary>
        private char[] _invalidFileNameChars;
        private string _location = string.Empty;
        private string _addressBookFileName = string.Empty;
        ObservableCollection<AddressBookContentItem> _abContentTypes;

        public NewAddressBookDialog()
        {
            InitializeComponent();

            _invalidFileNameChars = Path.GetInvalidFileNameChars();

            _abContentTypes = new ObservableCollection<AddressBookContentItem>();
            // The second argument marks the data item; IsDataAddressBook reads it back from the
            // selected entry.
            _abContentTypes.Add(new AddressBookContentItem(Properties.Resources.AddressBookContentTypeAddresses, false));
            _abContentTypes.Add(new AddressBookContentItem(Properties.Resources.AddressBookContentTypeData, true));
            FormatComboBox.DataContext = _abContentTypes; 
        }

        protected override void OnHelp(EventArgs e)
        {
            CalrorexHelp.Show(CalrorexHelp.NewAddressBookDialog);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            FileName.Focus();
            // Covers a name set through AddressBookFilename before the window appears; this check
            // tests only for emptiness.
            okButton.IsEnabled = (CheckIfNameIsEmpty(FileName.Text.Trim())) ? false : true;
        }

        public string Location
        {
            get { return _location; }
            // Writing the text box can raise FileLocation_TextChanged, which recomputes whether OK
            // is enabled.
            set { _location = value; FileLocation.Text = _location; }
        }

        public string AddressBookFilename
        {
            get
            {
                // Example: location "C:\Books\" and name " Work " give "C:\Books\Work.ABX".
                // "Work.abx" is left as it is because of the ToUpper comparison, and "Work.txt"
                // becomes "Work.txt.ABX".
                string filename = Path.Combine(_location, FileName.Text.Trim());
                if (Path.GetExtension(filename).ToUpper() != ".ABX")
                {
                    filename += ".ABX";
                }
                return filename;
            }
            set { this.FileName.Text = value; }
        }


        public bool IsDataAddressBook
        {
            get
            {
                AddressBookContentItem item = FormatComboBox.SelectedItem as AddressBookContentItem;

                // With nothing selected, the book is treated as an addresses book.
                if (item == null)
                {
                    return false;
                }

                return item.IsData;
            }
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();

            if (!String.IsNullOrEmpty(_location))
                dlg.SelectedPath = _location;

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                Location = dlg.SelectedPath;
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // Read back from the text box so that a typed path wins over a Browse result.
            _location = FileLocation.Text.Trim();

            if (!string.IsNullOrEmpty(_location))
            {
                if (!_location.EndsWith("\\"))
                    _location += "\\";
            }
            else
            {
                // An empty location becomes "\", so Path.Combine yields a path at the root of the
                // current drive, for example "\Work.ABX".
                _location = "\\";
            }

            // Each access to AddressBookFilename recomputes the path from the normalized _location
            // and the current name.
            if (File.Exists(AddressBookFilename))
            {
                MessageBoxResult mbox = MessageBox.Show(String.Format(Properties.Resources.AddressBookNewFileExist, Path.GetFileName(AddressBookFilename)),
                   Properties.Resources.AddressBookTitle, MessageBoxButton.YesNo, MessageBoxImage.Warning);
                // No keeps the dialog open with focus on the name; Yes falls through to
                // DialogResult, and the existing file is not touched here.
                if (mbox == MessageBoxResult.No)
                {
                    FileName.Focus();
                    return;
                }
            }

            DialogResult = true;
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// The OK state depends on whichever text box changed last, so a valid name can re-enable
        /// OK while the location is invalid.
        /// </summary>
        private void FileName_TextChanged(object sender, TextChangedEventArgs e)
        {
            string FileNameText = FileName.Text.Trim();
            if (CheckIfNameIsEmpty(FileNameText))
            {
                okButton.IsEnabled = false;
                return;
            }

            if (CheckIfAnyInvalidChars(_invalidFileNameChars, FileNameText))
            {
                okButton.IsEnabled = false;
                return;
            }

            okButton.IsEnabled = true;
        }

        private void FileLocation_TextChanged(object sender, TextChangedEventArgs e)
        {
            string LocationText = FileLocation.Text.Trim();
            string NameText = FileName.Text.Trim();
            // Unlike FileName_TextChanged, this also requires the trimmed location to exist as a
            // directory.
            if (!string.IsNullOrEmpty(LocationText) && Directory.Exists(LocationText)
                && !CheckIfNameIsEmpty(NameText) && !CheckIfAnyInvalidChars(_invalidFileNameChars, NameText))
            {
                okButton.IsEnabled = true;
                return;
            }
            okButton.IsEnabled = false;
        }

        private bool CheckIfAnyInvalidChars(char[] chToExclude, string testStr)
        {
            // IndexOfAny returns -1 only when none of the characters occur in testStr.
            if (testStr.IndexOfAny(chToExclude) != -1)
                return true;

            return false;
        }

        private bool CheckIfNameIsEmpty(string testStr)
        {
            return string.IsNullOrEmpty(testStr);
        }
    }

    /// <summary>
    /// A combo-box entry whose ToString supplies the displayed text and whose IsData flag picks the
    /// data or addresses format.
    /// </summary>
    internal class AddressBookContentItem
    {
        private string _itemName;
        private bool _isdata;

        public AddressBookContentItem(string itemName, bool isdata)
        {
            _itemName = itemName;
            _isdata = isdata;
        }

        public override string ToString()
        {
            return _itemName;
        }

        public bool IsData
        {
            get { return _isdata; }
        }
    }
}
