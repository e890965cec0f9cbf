/*
 * Lets the user build an address layout by copying column fields from the left list into the right
 * editor, using the values of one record of the imported table as a preview. SetPageProperties
 * takes the DataTable from the wizard's shared dictionary. A different table instance resets both
 * controls, while the same instance only re-announces validity, so the user's mapping survives
 * going back and forth. Prev and Next move _activeRow and refresh the values shown in both
 * controls. Each change in the right editor reports validity and rebuilds the "file as" choices
 * from the current record. GetPageProperties writes the mapping, the header checkbox state and the
 * chosen sort back into the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DYMO.CALROREX.MappingControls;
using DataMapping = DYMO.WPFCommon.DataSourceClasses.DataMapping;

namespace DYMO.CALROREX.AddressBook.ImportWizard
{
	public partial class ImportWizardMapPage : UserControl, IWizardPage
	{
		private WizardPageInfo _pageInfo;
		private DataTable _dataTable;
		/// <summary>
		/// Index into _dataTable.Rows of the record being previewed. The navigation handlers keep
		/// it between 0 and the last row, and GetCurrentDataRow clamps it again.
		/// </summary>
		private Int32 _activeRow;
        /// <summary>
        /// Bound to FileAsSortComboBox. It holds either no entries or exactly two, the first-name
        /// form followed by the last-name form.
        /// </summary>
        private FileAsSortCollection _fileAsSortColl;
        /// <summary>
        /// Value stored under "FileAsSort". It starts as first-name and changes only when the user
        /// picks an entry in the combo box.
        /// </summary>
        private AddressBookFileAsSort _currentSort;

		public ImportWizardMapPage(WizardPageInfo pageInfo, FlowDirection flow)
		{
			this.FlowDirection = flow;
			InitializeComponent();
			_pageInfo = pageInfo;
			_activeRow = 0;
			MapCtrlRight.DisplayMode = DisplayMode.Values;

            _currentSort = AddressBookFileAsSort.AddressBookFileAsSortFirstName;
            _fileAsSortColl = new FileAsSortCollection();
            // Because the collection is observable, clearing and refilling it in
            // MapCtrlRight_ContentChanged updates the combo box without rebinding.
            FileAsSortComboBox.DataContext = _fileAsSortColl;
		}

		#region IWizardPage Members

		public event PageValidatedHandler PageValidatedEvent;
		
		public UserControl UserConrrol
		{
			get { return this; }
		}

		public void ActivatePage()
		{
            // The navigation buttons and the record label read _dataTable.Rows, so they are
            // refreshed only after a table has arrived through SetPageProperties.
            if (_dataTable != null)
            {
                this.UpdateNavigationButtons();
                UpdateRecordCountLabel();
            }
            UpdateFileAsSortControl();
		}

		public int HelpTopicID
		{
			get { return 1021; }
		}

		public WizardPageInfo PageInfo
		{
			get { return _pageInfo; }
		}

		public void GetPageProperties(Dictionary<string, Object> properties)
		{
            // Every key is overwritten when present and added otherwise, so repeated visits never
            // throw on a duplicate key.
            DataMapping dataMapping = new DataMapping("", this.MapCtrlRight.MappedItems);
            if (properties.ContainsKey("MappingFields"))
            {
                properties["MappingFields"] = dataMapping;
            }
            else
                properties.Add("MappingFields", dataMapping);



            // Stored as a nullable bool, so an indeterminate checkbox is passed on as null.
            bool? excludeHeader = ExcludeHeaderCheckBox.IsChecked;
            if (properties.ContainsKey("ExcludeHeader"))
            {
                properties["ExcludeHeader"] = excludeHeader;
            }
            else
                properties.Add("ExcludeHeader", excludeHeader);


            if (properties.ContainsKey("FileAsSort"))
            {
                properties["FileAsSort"] = _currentSort;
            }
            else
                properties.Add("FileAsSort", _currentSort);
		}

		public void SetPageProperties(Dictionary<string, Object> properties)
		{
            // A missing key yields null. The comparison below is by reference, so an equal but
            // newly loaded table still counts as different.
            DataTable dataTbl = properties.ContainsKey("DataTable") ? (properties["DataTable"] as DataTable) : (null);
            if (_dataTable != dataTbl)
            {
                _dataTable = dataTbl;
                // _activeRow is not reset for the new table; GetCurrentDataRow clamps it to the
                // new row count.
                InitUIMapControls();
            }
            else
            {
                // Same table as before, so the controls keep what the user built and only the
                // Next/Finish state is re-announced.
                if (PageValidatedEvent != null)
                    PageValidatedEvent(ValidateMapContent());
            }
		}

        public bool ValidateProperties()
        {
            return true;
        }

		public void SerializeProperties() 
		{

		}

		#endregion

		private void MapPage_Unloaded(object sender, RoutedEventArgs e)
		{

		}

		#region Event Handling

		private void PrevRecButton_Click(object sender, RoutedEventArgs e)
		{
			// Clamped at 0, so a click on the first record leaves it there.
			_activeRow = Math.Max(0, _activeRow - 1);
			//update UI
			UpdateUIMapControls();
			UpdateNavigationButtons();
            UpdateRecordCountLabel();
		}

		private void NextRecButton_Click(object sender, RoutedEventArgs e)
		{
			// Clamped at the last index. With 3 rows and _activeRow at 2, Min(3, 2) keeps it at 2.
			_activeRow = Math.Min(_activeRow + 1, _dataTable.Rows.Count - 1);
			//update UI
			UpdateUIMapControls();
			UpdateNavigationButtons();
            UpdateRecordCountLabel();
		}

		private void MapButton_Click(object sender, RoutedEventArgs e)
		{
			foreach (StaticElement seSource in MapCtrlLeft.SelectedElements)
			{
				// A clone is inserted so the right editor owns its own element and the left list
				// keeps the original.
				MapCtrlRight.InsertStaticElement(seSource.Clone() as StaticElement);
			}
		}

		private void AutoMapButton_Click(object sender, RoutedEventArgs e)
		{
			// Rebuilds the right editor from scratch with one element per column, taking the data
			// from row 0.
			MapCtrlRight.ClearContent();
			if (_dataTable != null && _dataTable.Rows.Count > 0)
			{
				// Detached while adding so that MapCtrlRight_ContentChanged does not run once per
				// column.
				MapCtrlRight.ContentChanged -= MapCtrlRight_ContentChanged;
				DataRow row = _dataTable.Rows[0];
				// The first element is added with addLine false and every later column with true.
				bool addLine = false;
                string value;
                StaticElement element;
				foreach (DataColumn col in _dataTable.Columns)
				{
                    // A DBNull cell turns into an empty string here.
                    value = row[col].ToString();
                    element = new StaticElement();
                    element.FieldName = col.ColumnName;
                    element.Data = value;
                    if (String.IsNullOrEmpty(value))
					{
                        MapCtrlRight.AddStaticElement(element, addLine);
						addLine = true;
					}
					else if (value.Contains(" "))
					{
                        MapCtrlRight.AddStaticElement(element, addLine);
						addLine = true;
					}
					else
					{
                        MapCtrlRight.AddStaticElement(element, addLine);
						addLine = true;
					}
				}
                // The elements were filled from row 0, so their values are refreshed to the record
                // currently shown.
                UpdateMapContentRight(MapCtrlRight, _dataTable.Columns, GetCurrentDataRow());
				MapCtrlRight.ContentChanged += MapCtrlRight_ContentChanged;
                // Called after the handler is reattached, so any change notification delivered
                // from here reaches MapCtrlRight_ContentChanged.
                MapCtrlRight.UpdatePendingContentChangedEvents();
			}
		}

        private void MapCtrlRight_ContentChanged(object sender, EventArgs e)
        {
            if (PageValidatedEvent != null)
                PageValidatedEvent(ValidateMapContent());

            // The sort choices are cleared on every change and rebuilt only while at least one
            // element is mapped. An empty mapping leaves the combo box empty and disabled.
            _fileAsSortColl.Clear();
            if (ValidateMapContent())
            {
                UpdateFileAsSortCollection();
            }
            UpdateFileAsSortControl();
        }
		#endregion

		private bool ValidateMapContent()
		{
			// The page counts as valid once the right editor holds at least one element.
			return MapCtrlRight.Elements.Count > 0;
		}

        private void UpdateNavigationButtons()
        {
            PrevRecButton.IsEnabled = (_activeRow > 0);
            // With a single row both buttons end up disabled.
            NextRecButton.IsEnabled = (_activeRow < (_dataTable.Rows.Count - 1));
        }

        private void UpdateRecordCountLabel()
		{
			// Passes the 1-based position and the row count. Min keeps the position within range,
			// so with 5 rows and _activeRow 4 the values are 5 and 5.
			RecordsCountLabel.Text = String.Format(ImportWizardFrameLoc.NumberOfRecords, Math.Min(_activeRow + 1, _dataTable.Rows.Count), _dataTable.Rows.Count);
		}

        private void UpdateFileAsSortControl()
        {
            // Enabled only when both choices exist. Index 0 and 1 match the order in which
            // UpdateFileAsSortCollection adds the first-name and last-name entries.
            FileAsSortComboBox.IsEnabled = (_fileAsSortColl.Count > 1);
            if (FileAsSortComboBox.IsEnabled)
            {
                FileAsSortComboBox.SelectedIndex = (_currentSort == AddressBookFileAsSort.AddressBookFileAsSortFirstName) ? 0 : 1;
            }
        }

        private void UpdateFileAsSortCollection()
        {
            DataRow row = GetCurrentDataRow();
            DataMapping dataMapping = new DataMapping("", MapCtrlRight.MappedItems);
            // Applies the current mapping to the previewed record, and the first line of the
            // result becomes the first-name choice.
            String addr = AddressEntryBuilder.MapFieldsIntoAddress(row, dataMapping);
            String firstLine = AddressEntryBuilder.GetFirstLineOfAddress(addr);
            if (!String.IsNullOrEmpty(firstLine))
            {
                _fileAsSortColl.AddItem(firstLine, AddressBookFileAsSort.AddressBookFileAsSortFirstName);
                //try to reverse the names
                List<String> parsedNames = AddressEntryBuilder.ParseNames(firstLine, true);
                if (parsedNames.Count >= 2)
                {
                    //move the second parsed name to beginning
                    String name1 = parsedNames[1];
                    parsedNames.RemoveAt(1);
                    String name2 = String.Empty;
                    foreach (String parsedName in parsedNames)
                    {
                        // Empty parsed entries are skipped so that name2 gets no doubled or
                        // leading spaces.
                        if (!String.IsNullOrEmpty(parsedName))
                        {
                            name2 += String.IsNullOrEmpty(name2) ? parsedName : " " + parsedName;
                        }
                    }
                    _fileAsSortColl.AddItem(AddressEntryBuilder.ComposeName(name1, name2, ", "), AddressBookFileAsSort.AddressBookFileAsSortLastName);
                }
                else
                {
                    // With fewer than two names a fixed resource label stands in, so the combo box
                    // still gets two entries.
                    _fileAsSortColl.AddItem(Properties.Resources.AddressBookImportSortLastName, AddressBookFileAsSort.AddressBookFileAsSortLastName);
                }
            }
        }

        /// <summary>
        /// Returns null for an empty table. Otherwise the index is clamped, so a stale _activeRow
        /// from a longer table still picks the last row.
        /// </summary>
        private DataRow GetCurrentDataRow()
        {
            DataRow row = null;
            if (_dataTable.Rows.Count > 0)
            {
                int index = Math.Min(_activeRow, _dataTable.Rows.Count - 1);
                row = _dataTable.Rows[index];
            }
            return row;
        }

		private void InitUIMapControls()
		{
			MapCtrlLeft.ClearContent();
			MapCtrlRight.ClearContent();

            if (_dataTable.Rows.Count > 0)
			{
                // The left list is built from the first row only; navigation later updates the
                // values by column name.
                InitUIMapLeftPanel(_dataTable.Columns, _dataTable.Rows[0]);
			}
			// Both buttons depend on the left list having produced at least one element.
			MapButton.IsEnabled = (MapCtrlLeft.Elements.Count > 0);
			AutoMapButton.IsEnabled = (MapCtrlLeft.Elements.Count > 0);
		}

        private void InitUIMapLeftPanel(DataColumnCollection columns, DataRow row)
        {
            if (row == null)
                return;

            object columnValue;
            foreach (DataColumn column in columns)
            {
                columnValue = row[column];
                // A column whose first-row value is DBNull gets no element in the left list.
                if (!(columnValue is DBNull))
                {
                    MapCtrlLeft.AddStaticElement(column.ColumnName, columnValue.ToString(), true);
                }
            }

            if (MapCtrlLeft.SelectedIndex == -1)
            {
                // Selecting the first element lets the Map button be enabled through the selection
                // handler.
                MapCtrlLeft.SelectedIndex = 0;
            }
        }

        private void UpdateUIMapControls()
        {
            // Both controls are updated by column name from the same current record.
            UpdateMapContent(MapCtrlLeft, _dataTable.Columns, GetCurrentDataRow());
            UpdateMapContentRight(MapCtrlRight, _dataTable.Columns, GetCurrentDataRow());
        }

		private void UpdateMapContent(MapListBox ctrl, DataColumnCollection columns, DataRow row)
		{
			if (row == null)
				return;

			object columnValue;
			foreach (DataColumn column in columns)
			{
				columnValue = row[column];
				ctrl.UpdateStaticElement(column.ColumnName, columnValue.ToString());
			}
		}

        private void UpdateMapContentRight(MapEditBox ctrl, DataColumnCollection columns, DataRow row)
        {
            if (row == null)
                return;

            object columnValue;
            foreach (DataColumn column in columns)
            {
                columnValue = row[column];
                ctrl.UpdateStaticElement(column.ColumnName, columnValue.ToString());
            }
        }

        private void MapCtrlLeft_SelectionChanged(object sender, EventArgs e)
        {
            // The Map button is enabled only while something in the left list is selected.
            if (MapCtrlLeft.SelectedElements.Count == 0)
            {
                MapButton.IsEnabled = false;
                return;
            }
            MapButton.IsEnabled = true;
        }

        private void FileAsSortComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FileAsSortItem item = FileAsSortComboBox.SelectedItem as FileAsSortItem;
            if (item != null)
            {
                // A null selection, such as after the collection is cleared, keeps the previous
                // sort.
                _currentSort = item.Sort;
            }
        }
	}

    /// <summary>
    /// Pairs the text shown for one "file as" choice with the sort value it selects; ToString
    /// supplies the text.
    /// </summary>
    internal class FileAsSortItem
    {
        private String _content;
        private AddressBookFileAsSort _sort;

        public FileAsSortItem(String content, AddressBookFileAsSort sort)
        {
            _content = content;
            _sort = sort;
        }

        public override string ToString()
        {
            return _content;
        }

        public AddressBookFileAsSort Sort
        {
            get { return _sort; }
        }
    }

    internal class FileAsSortCollection : System.Collections.ObjectModel.ObservableCollection<FileAsSortItem>
    {
        public void AddItem(String item, AddressBookFileAsSort sort)
        {
            Add(new FileAsSortItem(item, sort));
        }
    }
}
