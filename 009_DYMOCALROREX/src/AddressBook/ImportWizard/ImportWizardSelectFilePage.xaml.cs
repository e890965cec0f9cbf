/*
 * Lets the user pick a file of the type chosen on the previous page, and a table inside it, then
 * hands the loaded data on as a DataTable. SetPageProperties reads "OleDbFileTypeInfo" and resets
 * the page only when the type's Id changes. Browsing opens a filtered file dialog and lists the
 * file's table names through OleDbUtils. It then selects the first table and test-loads it, so a
 * file that fails to load or has no rows is reported as invalid. GetPageProperties loads the
 * selected table under a name of the form "path:table". It skips the reload when the dictionary
 * already holds a table with that name, so the map page receives the same instance and keeps its
 * mapping.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using DYMO.WPFCommon.DataSourceClasses;
using OleDbSettings = DYMO.WPFCommon.DataSourceClasses.DYMO_OleDbSettings;
using System.Windows.Data;
using Microsoft.Win32;
using System.IO;

namespace DYMO.CALROREX.AddressBook.ImportWizard
{
	public partial class ImportWizardSelectFilePage : UserControl, IWizardPage, IWizardPageValidation
	{
		private WizardPageInfo _pageInfo;
		/// <summary>
		/// Null until the source page supplies a type. It decides the dialog filter and whether the
		/// options group is shown.
		/// </summary>
		private OleDbFileTypeInfo _fileType;
		/// <summary>
		/// Bound to TableNameComboBox and refilled on each successful browse or type change.
		/// </summary>
		private TableNamesCollection _tableNames;
		
		public ImportWizardSelectFilePage(WizardPageInfo pageInfo, FlowDirection flow)
		{
			this.FlowDirection = flow;
			InitializeComponent();
			_pageInfo = pageInfo;
			_tableNames = new TableNamesCollection();
			TableNameComboBox.DataContext = _tableNames;
		}

		#region IWizardPage Members

		public event PageValidatedHandler PageValidatedEvent;
		
		public UserControl UserConrrol
		{
			get { return this; }
		}

		public void ActivatePage()
		{
			BrowseButton.Focus();
            if (PageValidatedEvent != null)
            {
                // The selection persists between visits, so validity is re-announced each time the
                // page becomes active.
                PageValidatedEvent(ValidateSelectedTableName());
            }
		}

		public int HelpTopicID
		{
			get { return 1020; }
		}

		public WizardPageInfo PageInfo
		{
			get { return _pageInfo; }
		}

		public void GetPageProperties(Dictionary<string, object> properties)
		{
            // Uses the same format as CreateDataTable, so path "x" and table "y" give "x:y" and
            // the name identifies the file and table pair.
            String dataTableName = ComposeDataTableName(FileNameTextBox.Text, 
                                       TableNameComboBox.SelectedItem.ToString());
            //check first if the properties donesn't allready contain this data table
            if (properties.ContainsKey("DataTable"))
            {
                DataTable dataTbl = properties["DataTable"] as DataTable;
                if ((dataTbl != null) && (dataTbl.TableName == dataTableName))
                {
                    // Returning keeps the existing instance, which the map page compares by
                    // reference to decide whether to reset its mapping.
                    return;
                }
            }

            DataTable dataTable = CreateDataTable(FileNameTextBox.Text, TableNameComboBox.SelectedItem.ToString());
            if (properties.ContainsKey("DataTable"))
            {
                properties["DataTable"] = dataTable;
            }
            else
                properties.Add("DataTable", dataTable);
		}

        public void SetPageProperties(Dictionary<string, object> properties)
        {
            if (properties.ContainsKey("OleDbFileTypeInfo"))
            {
                //check first if the page does not allready have the same file type
                OleDbFileTypeInfo fileTypeInfo = properties["OleDbFileTypeInfo"] as OleDbFileTypeInfo;
                // An unchanged type Id keeps the chosen file and table as they are.
                if ((_fileType != null) && (_fileType.Id == fileTypeInfo.Id))
                {
                    return;
                }
                //the new file type is different, update it
                _fileType = properties["OleDbFileTypeInfo"] as OleDbFileTypeInfo;
            }
            else
            {
                _fileType = null;
            }
			// Hidden rather than Collapsed, so the group keeps its layout space for types that
			// hold one table per file.
			OptionsGroup.Visibility = (_fileType != null && _fileType.FileType.IsOneTablePerFile)?Visibility.Hidden:Visibility.Visible;
			// A new type clears the table list and file name, so nothing chosen under the old type
			// is carried over.
			_tableNames.UpdateTableNames(new List<String>());
			FileNameTextBox.Text = String.Empty;
        }

        public bool ValidateProperties()
        {
            return true;
        }

		public void SerializeProperties() 
		{

		}
		#endregion

        #region Event Handling

        private void TableNameComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            if (PageValidatedEvent != null)
            {
                PageValidatedEvent(ValidateSelectedTableName());
            }
		}

		private void BrowseButton_Click(object sender, RoutedEventArgs e)
		{
			//open file dialog
			Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
			if (_fileType != null)
				openFileDialog.Filter = GetSelectedFileTypeFilter(_fileType);
			// An empty remembered folder falls back to the user's Personal folder.
			if (String.IsNullOrEmpty(Properties.Settings.Default.ABImportLastUsedFolder))
			{
				openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			}
			else
			{
				openFileDialog.InitialDirectory = Properties.Settings.Default.ABImportLastUsedFolder;
			}
			// ShowDialog returns bool?, and Equals(true) is false for both false and null.
			if (openFileDialog.ShowDialog().Equals(true))
			{
				FileNameTextBox.Text = openFileDialog.FileName;
				_tableNames.UpdateTableNames(OleDbUtils.GetTableNames(OleDbSettings.Default, openFileDialog.FileName));
				//validate the content of the selected file
				bool isSelectionValid = false;
				if (_tableNames.Count > 0)
				{
					TableNameComboBox.SelectedIndex = 0;
					isSelectionValid = !String.IsNullOrEmpty(TableNameComboBox.SelectedItem.ToString());
				}
				if (isSelectionValid)
				{
					try
					{
						// A full load is done here only to check content. Any exception or an
						// empty table makes the selection invalid, and only the empty case shows a
						// message.
						DataTable dataTbl = CreateDataTable(openFileDialog.FileName, TableNameComboBox.SelectedItem.ToString());
						if (dataTbl.Rows.Count == 0)
						{
							isSelectionValid = false;
							MessageBox.Show(String.Format(Properties.Resources.AddressBookImportWizardNoRecordsMessage, openFileDialog.FileName),
											Properties.Resources.AddressBookTitleImport,
											MessageBoxButton.OK,
											MessageBoxImage.Exclamation);
						}
					}
					catch
					{
						isSelectionValid = false;
					}
				}
                if (PageValidatedEvent != null)
				    PageValidatedEvent(isSelectionValid);

				//save the last used folder
				Properties.Settings.Default.ABImportLastUsedFolder = Path.GetDirectoryName(openFileDialog.FileName);
			}
		}

		#endregion

		private String GetSelectedFileTypeFilter(OleDbFileTypeInfo fileType)
		{
			StringBuilder extentionsSB = new StringBuilder();
			foreach (String extension in fileType.Extensions)
			{
				extentionsSB.AppendFormat("*.{0};", extension);
			}
			// With Name "N" and extensions csv and txt this yields "N
			// (*.csv;*.txt;)|*.csv;*.txt;".
			return String.Format("{0} ({1})|{1}", fileType.Name, extentionsSB.ToString());
		}

		private bool ValidateSelectedTableName()
		{
			bool isValid = false;
			if (TableNameComboBox.Items.Count > 0 && TableNameComboBox.SelectedItem != null)
			{
				// Valid only when an item is selected and its text is not empty.
				isValid = !String.IsNullOrEmpty(TableNameComboBox.SelectedItem.ToString());
			}
			return isValid;
		}

		private DataTable CreateDataTable(String path, String table)
		{
			DataSource dataSource = new DataSource("",
				OleDbUtils.GetOleDbProviderName(),
                OleDbUtils.GetConnectionString(OleDbSettings.Default, path, false),
				table, 
				null);
			DataTable tbl = dataSource.GetSourceDataTable();
			// The table is renamed so GetPageProperties can tell later whether the same file and
			// table are already loaded.
			tbl.TableName = ComposeDataTableName(path, table);
			return tbl;
		}

        private String ComposeDataTableName(String path, String table)
        {
            return String.Format("{0}:{1}", path, table);
        }
	}

	public class TableNameItem
	{
		private String _name;

		public TableNameItem(String name)
		{
			_name = name;
		}

		public override string ToString()
		{
			return _name;
		}
	}

	public class TableNamesCollection : ObservableCollection<TableNameItem>
	{
		public void UpdateTableNames(List<String> tableNames)
		{
			// Clears before adding, so the list never mixes names from two files.
			Clear();
			foreach (String name in tableNames)
			{
				Add(new TableNameItem(name));
			}
		}
	}

	public class TablesCountConverter : IValueConverter
	{
		public Object Convert(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Turns a count into a bool (0 gives false, 3 gives true) only when the target is
			// bool; any other value or target passes through unchanged.
			if ((targetType == typeof(bool)) && (value is Int32))
			{
				return ((Int32)value > 0);
			}
			return value;
		}

		public Object ConvertBack(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return value;
		}
	}
}
