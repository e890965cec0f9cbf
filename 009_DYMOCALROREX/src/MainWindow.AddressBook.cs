using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DYMO.AddressFixer;
using DYMO.CALROREX.AddressBook;
using DYMO.CALROREX.AddressBook.ImportWizard;
using DYMO.CALROREX.MergePrint;
using DYMO.CALROREX.Properties;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.DataSourceClasses;
using MergePrintDataSource = DYMO.CALROREX.MergePrint.DataSource;

namespace DYMO.CALROREX
{
    /// <summary>
    /// The address book panel (book list, search, edit, file as, delete), its sources (address book
    /// files, Outlook contacts), import and export, label text saved into the book, the default
    /// return address, address fixing (001) and the merge print entries of the File menu.
    /// </summary>
    public partial class MainWindow
    {
        // The texts an address object shows before any address is put in: its default text and
        // the placeholder while no address is selected. In-place editing starts blank on them.
        private static readonly string ctDymoAddr1 = Strings.ObjectDefaultText_Address;
        private static readonly string ctDymoAddr2 = Strings.AddressBookAdoner_NoAddressesSelected;

        private readonly AddressBookManager _addressBook = new AddressBookManager();
        private EditedAddress _editedAddress = new EditedAddress(false);
        private bool _addressFilterMatchAll = true;
        private bool _isUpdatingAddressEditor;

        #region Books and sources

        /// <summary>
        /// Opens the last used source and hooks the panel to the book and the print manager.
        /// </summary>
        private void InitAddressBook()
        {
            AddressListBox.ItemsSource = _addressBook.Addresses;
            CollectionViewSource.GetDefaultView(_addressBook.Addresses).Filter = o => ((AddressBookEntry)o).Matches(SearchWords, _addressFilterMatchAll);
            _addressBook.Addresses.CollectionChanged += (s, e) => UpdateAddressCounts();
            PrintManager.Addresses = AddressListBox.SelectedItems;
            CurrentLabel.UpdateTemplate += (s, e) => PrintManager.VariableWidgetNames = LabelTemplateUtils.GetPasteTargets(CurrentLabel.LabelTemplate).Select(o => o.Name).ToList();

            if (Settings.Default.AddressBookUseOutlook)
                LoadOutlookContacts();
            else if (!string.IsNullOrEmpty(Settings.Default.AddressBookFileName) && File.Exists(Settings.Default.AddressBookFileName))
                OpenAddressBook(Settings.Default.AddressBookFileName);

            int index = Settings.Default.AddressBookSelectedEntryIndex;
            if (index >= 0 && index < AddressListBox.Items.Count)
                AddressListBox.SelectedIndex = index;
            ReloadAddressBooksList();
        }

        /// <summary>
        /// The book list: recent books, Outlook contacts, then "Browse...".
        /// </summary>
        private void ReloadAddressBooksList()
        {
            var items = new List<object>();
            if (Settings.Default.AddressBooksMruList != null)
                items.AddRange(Settings.Default.AddressBooksMruList.Where(File.Exists).Select(f => new ComboBoxItem { Content = Path.GetFileNameWithoutExtension(f), Tag = f }));
            items.Add(new ComboBoxItem { Content = Properties.Resources.AddressBookListCBItemOutlook, Tag = AddressBookFormat.Outlook });
            items.Add(new ComboBoxItem { Content = Properties.Resources.AddressBookListCBItemBrowse });

            AddressBooksList.SelectionChanged -= AddressBooksList_SelectionChanged;
            AddressBooksList.ItemsSource = items;
            AddressBooksList.SelectedItem = items.Cast<ComboBoxItem>().FirstOrDefault(i => _addressBook.Adapter != null &&
                (_addressBook.Adapter.Format == AddressBookFormat.Outlook ? i.Tag is AddressBookFormat : Equals(i.Tag, _addressBook.FileName)));
            AddressBooksList.SelectionChanged += AddressBooksList_SelectionChanged;
        }

        private void OpenAddressBook(string fileName)
        {
            try
            {
                _addressBook.Open(fileName);
                Settings.Default.AddressBookFileName = fileName;
                Settings.Default.AddressBookUseOutlook = false;
                if (Settings.Default.AddressBooksMruList == null)
                    Settings.Default.AddressBooksMruList = new MruList();
                Settings.Default.AddressBooksMruList.Add(fileName);
            }
            catch (Exception ex)
            {
                Trace.TraceError("OpenAddressBook '{0}': {1}", fileName, ExceptionUtils.GetExceptionTraceInfo(ex));
                MessageBox.Show(this, string.Format(Properties.Resources.AddressBookErrorLoadingMessage, fileName),
                    Properties.Resources.AddressBookTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            ShowEditedAddress(new EditedAddress(_addressBook.IsDataList));
            ReloadAddressBooksList();
        }

        /// <summary>
        /// Reads the default contacts folder of the Outlook profile behind a progress dialog.
        /// </summary>
        private void LoadOutlookContacts()
        {
            string profile = string.Empty;
            Util.GetOutlookProfiles(ref profile);
            var helper = new OutlookHelper(profile);
            OutlookFolder folder = OutlookPanel.GetDefaultContactsFolder(helper);
            if (!folder.IsFolderValid)
            {
                MessageBox.Show(this, Properties.Resources.ABOutlookErrorGettingContactsFolder, Properties.Resources.ABOutlookErrorMessageTitle,
                    MessageBoxButton.OK, MessageBoxImage.Error);
                helper.Dispose();
                return;
            }

            var loader = new AddressBookOutlookLoader(folder.Name);
            var progressDlg = new OutlookContactProgressDialog { Owner = this, Title = Properties.Resources.AddressBookOutlookTitle };
            ReadOutlookContactsNotificationHandler done = (s, p) => Dispatcher.BeginInvoke(new Action(() =>
            {
                progressDlg.Close();
                _addressBook.Load(loader);
                Settings.Default.AddressBookUseOutlook = true;
                helper.CloseApplication(false);
                helper.Dispose();
                ShowEditedAddress(new EditedAddress(false));
                ReloadAddressBooksList();
            }));
            helper.ReadOutlookContactsCompleted += done;
            helper.ReadOutlookContactsCanceled += done;
            helper.ReadOutlookContactsAsync(folder.ID, folder.Store, new OutlookProgressUIData(this, loader, progressDlg));
            progressDlg.ReportProgress(Properties.Resources.ABOutlookLoading);
            progressDlg.ShowDialog();
        }

        private void AddressBooksList_DropDownOpened(object sender, EventArgs e)
        {
            ReloadAddressBooksList();
        }

        private void AddressBooksList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = AddressBooksList.SelectedItem as ComboBoxItem;
            if (item == null)
                return;
            if (item.Tag is AddressBookFormat)
                LoadOutlookContacts();
            else if (item.Tag is string)
                OpenAddressBook((string)item.Tag);
            else
                OpenAddressBookMenuItem_Click(sender, e);
        }

        private void AddressBookSourceMenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            UseOutlookContactsMenuItem.IsEnabled = OutlookHelper.IsOutlookInstalled();
            UseOutlookContactsMenuItem.IsChecked = Settings.Default.AddressBookUseOutlook;
            UseDymoAddressBookMenuItem.IsChecked = !Settings.Default.AddressBookUseOutlook;
        }

        private void UseOutlookContactsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            LoadOutlookContacts();
        }

        private void UseAddressBookMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(Settings.Default.AddressBookFileName) && File.Exists(Settings.Default.AddressBookFileName))
                OpenAddressBook(Settings.Default.AddressBookFileName);
            else
                OpenAddressBookMenuItem_Click(sender, e);
        }

        private void NewAddressBookMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new NewAddressBookDialog { Owner = this, Location = AddressPanelHelper.GetDefaultAddressBookFolder() };
            dlg.AddressBookFilename = Properties.Resources.AddressBookDefaultFileName;
            if (dlg.ShowDialog() != true)
                return;
            try
            {
                AddressBookFileAdapter.Create(dlg.AddressBookFilename, dlg.IsDataAddressBook);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, string.Format(Properties.Resources.AddressBookSaveException1, dlg.AddressBookFilename, ex.Message),
                    Properties.Resources.AddressBookTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            OpenAddressBook(dlg.AddressBookFilename);
        }

        private void OpenAddressBookMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog
            {
                Filter = Properties.Resources.AddressBookOpenFilter,
                InitialDirectory = string.IsNullOrEmpty(Settings.Default.ABOpenLastUsedFolder) ? AddressPanelHelper.GetDefaultAddressBookFolder() : Settings.Default.ABOpenLastUsedFolder
            };
            if (dlg.ShowDialog(this) != true)
            {
                ReloadAddressBooksList();
                return;
            }
            Settings.Default.ABOpenLastUsedFolder = Path.GetDirectoryName(dlg.FileName);
            OpenAddressBook(dlg.FileName);
        }

        /// <summary>
        /// The import wizard's rows are mapped into the open book, which is then saved.
        /// </summary>
        private void ImportAddressBookMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_addressBook.FileName == null)
            {
                NewAddressBookMenuItem_Click(sender, e);
                if (_addressBook.FileName == null)
                    return;
            }
            var wizard = new ImportWizardFrame { Owner = this };
            if (wizard.ShowDialog() != true)
                return;
            var properties = wizard.WizardProperties;
            _addressBook.ImportRows((System.Data.DataTable)properties["DataTable"], (DataMapping)properties["MappingFields"],
                properties["ExcludeHeader"] as bool? == true, (AddressBookFileAsSort)properties["FileAsSort"]);
            SaveAddressBook();
        }

        private void ExportAddressBookMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.SaveFileDialog
            {
                Filter = Properties.Resources.AddressBookExportFilter,
                InitialDirectory = string.IsNullOrEmpty(Settings.Default.ABExportLastUsedFolder) ? AddressPanelHelper.GetDefaultAddressBookFolder() : Settings.Default.ABExportLastUsedFolder
            };
            if (dlg.ShowDialog(this) != true)
                return;
            Settings.Default.ABExportLastUsedFolder = Path.GetDirectoryName(dlg.FileName);
            var entries = AddressListBox.SelectedItems.Count > 1 ? AddressListBox.SelectedItems.Cast<AddressBookEntry>() : _addressBook.Addresses;
            try
            {
                AddressBookManager.Export(dlg.FileName, entries, Settings.Default.AddressBookExportUTF8Encoding);
            }
            catch (Exception ex)
            {
                Trace.TraceError("ExportAddressBook: {0}", ExceptionUtils.GetExceptionTraceInfo(ex));
                MessageBox.Show(this, string.Format(Properties.Resources.AddressBookExportErrorMessage, dlg.FileName),
                    Properties.Resources.AddressBookTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void SaveAddressBook()
        {
            try
            {
                _addressBook.Save();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, string.Format(Properties.Resources.AddressBookSaveException1, _addressBook.FileName, ex.Message),
                    Properties.Resources.AddressBookTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #endregion

        #region Search and selection

        private string[] SearchWords
        {
            get { return AddressSearchPattern.Text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries); }
        }

        private void ApplyAddressFilter()
        {
            CollectionViewSource.GetDefaultView(_addressBook.Addresses).Refresh();
            UpdateAddressCounts();
        }

        private void UpdateAddressCounts()
        {
            AddressListCount.Text = string.Format(Properties.Resources.AddressBookPanelEntriesCount, AddressListBox.Items.Count);
            AddressSelectedCount.Text = string.Format(Properties.Resources.AddressBookPanelSelectedCount, AddressListBox.SelectedItems.Count);
        }

        private void AddressSearchPattern_TextChanged(object sender, TextChangedEventArgs e)
        {
            ApplyAddressFilter();
        }

        private void AddressSearchClearCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AddressSearchPattern.Text = string.Empty;
        }

        private void AddressSearchPatternOptions_Click(object sender, RoutedEventArgs e)
        {
            AddressFilterOptionsMenu.IsSubmenuOpen = true;
        }

        private void AddressFilterOptionsMenuAll_Checked(object sender, RoutedEventArgs e)
        {
            _addressFilterMatchAll = true;
            ApplyAddressFilter();
        }

        private void AddressFilterOptionsMenuAny_Checked(object sender, RoutedEventArgs e)
        {
            _addressFilterMatchAll = false;
            ApplyAddressFilter();
        }

        private void AddressSelectAll_Checked(object sender, RoutedEventArgs e)
        {
            AddressListBox.SelectAll();
        }

        private void AddressSelectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            AddressListBox.UnselectAll();
        }

        private void AddressListContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            foreach (var item in AddressListContextMenu.Items.OfType<MenuItem>())
                item.IsEnabled = AddressListBox.SelectedItems.Count > 0;
        }

        private void AddressListContextMenu_SelectNone(object sender, RoutedEventArgs e)
        {
            AddressListBox.UnselectAll();
        }

        /// <summary>
        /// The selected addresses go into the label's paste targets, the last one clicked into the
        /// editor.
        /// </summary>
        private void AddressListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var entry = AddressListBox.SelectedItem as AddressBookEntry;
            if (e.AddedItems.Count > 0)
                entry = e.AddedItems[e.AddedItems.Count - 1] as AddressBookEntry ?? entry;
            ShowEditedAddress(entry != null ? new EditedAddress(entry, _addressBook.IsDataList) : new EditedAddress(_addressBook.IsDataList));
            Settings.Default.AddressBookSelectedEntryIndex = AddressListBox.SelectedIndex;
            UpdateAddressCounts();

            var selected = AddressListBox.SelectedItems.Cast<AddressBookEntry>().ToList();
            if (CurrentLabel.LabelTemplate != null && selected.Count > 0)
            {
                CurrentLabel.GlobalAddressBuffer = entry != null ? entry.Value : selected[0].Value;
                LabelTemplateUtils.PasteDataIntoTemplate(CurrentLabel.LabelTemplate, selected.Select(a => a.Value), Math.Max(0, selected.IndexOf(entry)));
                ObjectEditor_RefreshPreview(false);
            }
        }

        private void AddressListBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                AddressDeleteButton_Click(sender, e);
                e.Handled = true;
            }
        }

        private void AddressListBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = !ConfirmEditedAddressSaved();
        }

        private void AddressListBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = !ConfirmEditedAddressSaved();
        }

        #endregion

        #region Editing

        /// <summary>
        /// Asks to save a changed address before another one is shown; false when the user cancels.
        /// </summary>
        private bool ConfirmEditedAddressSaved()
        {
            if (!_editedAddress.IsModified)
                return true;
            switch (MessageBox.Show(this, Properties.Resources.AddressBookPromptAddressChanged, Properties.Resources.AddressBookTitle,
                MessageBoxButton.YesNoCancel, MessageBoxImage.Question))
            {
                case MessageBoxResult.Yes:
                    SaveEditedAddress();
                    return true;
                case MessageBoxResult.No:
                    _editedAddress.ClearModifiedFlag();
                    return true;
                default:
                    return false;
            }
        }

        private void ShowEditedAddress(EditedAddress editedAddress)
        {
            _editedAddress = editedAddress;
            _isUpdatingAddressEditor = true;
            AddressTextBox.Text = editedAddress.AddressData;
            AddressFileAsComboBox.Text = editedAddress.AddressFileAs;
            _isUpdatingAddressEditor = false;
            UpdateAddressEditButtons();
        }

        private void UpdateAddressEditButtons()
        {
            bool isBook = _addressBook.FileName != null;
            AddressSaveButton.IsEnabled = isBook && _editedAddress.IsModified && _editedAddress.AddressData.Trim().Length > 0;
            AddressCancelButton.IsEnabled = _editedAddress.IsModified;
            AddressNewButton.IsEnabled = isBook;
            AddressDeleteButton.IsEnabled = isBook && AddressListBox.SelectedItems.Count > 0;
        }

        private void SaveEditedAddress()
        {
            if (_addressBook.Adapter != null && _addressBook.Adapter.IsSample &&
                MessageBox.Show(this, Properties.Resources.AddressBookSavingIntoSampleAB, Properties.Resources.AddressBookTitle,
                    MessageBoxButton.OKCancel, MessageBoxImage.Warning) != MessageBoxResult.OK)
                return;

            string fileAs = _editedAddress.IsDefaultPermutation ? null : _editedAddress.AddressFileAs;
            AddressBookEntry entry = _editedAddress.AddressEntry;
            if (entry == null)
                entry = _addressBook.AddEntry(_editedAddress.AddressData, fileAs);
            else
                _addressBook.UpdateEntry(entry, _editedAddress.AddressData, fileAs);
            SaveAddressBook();
            ShowEditedAddress(new EditedAddress(entry, _addressBook.IsDataList));
            AddressListBox.SelectedItem = entry;
            AddressListBox.ScrollIntoView(entry);
        }

        private void AddressTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_isUpdatingAddressEditor)
                return;
            _editedAddress.AddressData = AddressTextBox.Text;
            UpdateAddressEditButtons();
        }

        private void FileAsComboBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_isUpdatingAddressEditor)
                return;
            _editedAddress.AddressFileAs = AddressFileAsComboBox.Text;
            UpdateAddressEditButtons();
        }

        private void FileAsComboBox_DropDownOpened(object sender, EventArgs e)
        {
            AddressFileAsComboBox.ItemsSource = _editedAddress.GetNamePermutationList();
        }

        private void AddressFileAsComboBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter && AddressSaveButton.IsEnabled)
            {
                SaveEditedAddress();
                e.Handled = true;
            }
        }

        private void AddressNewButton_Click(object sender, RoutedEventArgs e)
        {
            if (!ConfirmEditedAddressSaved())
                return;
            AddressListBox.UnselectAll();
            ShowEditedAddress(new EditedAddress(_addressBook.IsDataList));
            AddressTextBox.Focus();
        }

        private void AddressSaveButton_Click(object sender, RoutedEventArgs e)
        {
            SaveEditedAddress();
        }

        private void AddressCancelButton_Click(object sender, RoutedEventArgs e)
        {
            _editedAddress.ClearModifiedFlag();
            ShowEditedAddress(_editedAddress);
        }

        private void AddressDeleteButton_Click(object sender, RoutedEventArgs e)
        {
            var selected = AddressListBox.SelectedItems.Cast<AddressBookEntry>().ToList();
            if (selected.Count == 0 || _addressBook.FileName == null)
                return;
            string question = selected.Count == 1
                ? string.Format(Properties.Resources.AddressBookConfirmSingleDelete, selected[0].Header)
                : string.Format(Properties.Resources.AddressBookConfirmDelete, selected.Count);
            if (MessageBox.Show(this, question, Properties.Resources.AddressBookTitle, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;
            _addressBook.DeleteEntries(selected);
            SaveAddressBook();
            ShowEditedAddress(new EditedAddress(_addressBook.IsDataList));
        }

        #endregion

        #region Label text and the book

        /// <summary>
        /// The text of the label's first paste target (address or variable text).
        /// </summary>
        private string GetLabelAddressText()
        {
            LabelObject target = CurrentLabel.LabelTemplate == null ? null : LabelTemplateUtils.GetPasteTargets(CurrentLabel.LabelTemplate).FirstOrDefault();
            return target == null || target.TextData == null ? string.Empty : AddressEntryBuilder.FormatAddressData(target.TextData.Text, false);
        }

        private void SaveIntoAddressBookCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _addressBook.FileName != null && GetLabelAddressText().Length > 0;
        }

        private void SaveIntoAddressBookCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AddressBookEntry entry = _addressBook.AddEntry(GetLabelAddressText(), null);
            SaveAddressBook();
            ContentTabControl.SelectedItem = AddressBookTab;
            AddressListBox.SelectedItem = entry;
            AddressListBox.ScrollIntoView(entry);
        }

        private void InsertDefaultReturnAddressCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CurrentLabel.LabelTemplate != null && !string.IsNullOrEmpty(Settings.Default.DefaultReturnAddress);
        }

        /// <summary>
        /// Adds an address object holding the return address of the Preferences.
        /// </summary>
        private void InsertDefaultReturnAddressCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ObjectEditor_AddLabelObject(InsertAddressMenuItem.Tag.ToString(), new Size(192, 48), Settings.Default.DefaultReturnAddress);
        }

        private IEnumerable<AddressObject> AddressObjectsToFix
        {
            get
            {
                if (CurrentLabel.LabelTemplate == null)
                    return Enumerable.Empty<AddressObject>();
                return CurrentLabel.LabelTemplate.LabelObjects.OfType<AddressObject>().Where(o => o.TextData != null && o.TextData.Text.Trim().Length > 0);
            }
        }

        private void FixAddressObjectCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = AddressObjectsToFix.Any();
        }

        /// <summary>
        /// Sends the label's addresses to the address fixer with the Preferences' standardization
        /// and puts the fixed texts back.
        /// </summary>
        private void FixAddressObjectCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var objects = AddressObjectsToFix.ToList();
            AddressFixerSettings settings = AddressFixerSettings.Default;
            var fixer = new DYMO.AddressFixer.AddressFixer(settings.Standardization, settings.LeaveOutPunctuation, settings.MixCaseDict);
            var results = fixer.FixAddresses(this, objects.Select(o => o.TextData.Text), () => CalrorexHelp.Show(CalrorexHelp.AddressFixerDialog)).ToList();
            for (int i = 0; i < objects.Count && i < results.Count; i++)
                objects[i].TextData = new TextData(results[i]);
            ObjectEditor_RefreshPreview(false);
        }

        #endregion

        #region Merge print

        /// <summary>
        /// Lists the recent data sources above the fixed items; each starts the wizard on its source.
        /// </summary>
        private void MergePrintFromDBMenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            foreach (var old in MergePrintFromDBMenuItem.Items.OfType<MenuItem>().Where(i => i.Tag is MergePrintDataSource).ToList())
                MergePrintFromDBMenuItem.Items.Remove(old);
            int index = 0;
            foreach (MergePrintDataSource dataSource in MergePrintWizard.LoadMruDataSources())
            {
                var item = new MenuItem { Header = dataSource.Name, Tag = dataSource };
                item.Click += (s, a) => ShowMergePrintWizard(dataSource);
                item.ContextMenu = new ContextMenu();
                var delete = new MenuItem { Header = MainWindowLoc.DeleteMenuItem_Header, DataContext = dataSource };
                delete.Click += MergePrintDeleteMruItem_Click;
                item.ContextMenu.Items.Add(delete);
                MergePrintFromDBMenuItem.Items.Insert(index++, item);
            }
        }

        private void MergePrintDeleteMruItem_Click(object sender, RoutedEventArgs e)
        {
            var dataSource = ((FrameworkElement)sender).DataContext as MergePrintDataSource;
            if (dataSource == null)
                return;
            MergePrintWizard.SaveMruDataSources(MergePrintWizard.LoadMruDataSources().Where(ds => ds.Name != dataSource.Name).ToList());
            MergePrintFromDBMenuItem_SubmenuOpened(sender, e);
        }

        private void MergePrintFromDB_NewMenuItem_Click(object sender, RoutedEventArgs e)
        {
            ShowMergePrintWizard(null);
        }

        private void ShowMergePrintWizard(MergePrintDataSource dataSource)
        {
            try
            {
                var recentTemplates = new RecentTemplates();
                recentTemplates.Load(App.RecentTemplatesXmlPath);
                if (dataSource == null)
                    MergePrintWizard.ShowForNewDataSource(this, Strings.Mainwindow_MergePrintTitle, CurrentLabel.LabelTemplate, _labelFileState.CurrentLayoutName,
                        _printers, _labelTypes, _savedLabels, recentTemplates, _labelTemplateManager);
                else
                    MergePrintWizard.ShowForExistedDataSource(this, Strings.Mainwindow_MergePrintTitle, dataSource, CurrentLabel.LabelTemplate, _labelFileState.CurrentLayoutName,
                        _printers, _labelTypes, _savedLabels, recentTemplates, _labelTemplateManager);
            }
            catch (CalrorexException ex)
            {
                Trace.TraceError("MergePrint: {0}", ExceptionUtils.GetExceptionTraceInfo(ex));
                MessageBox.Show(this, Strings.MergePrint_UnableToStartMergePrint + ex.Message, Strings.Mainwindow_MergePrintTitle,
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #endregion
    }
}
