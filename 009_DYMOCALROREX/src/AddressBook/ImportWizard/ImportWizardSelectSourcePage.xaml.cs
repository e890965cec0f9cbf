/*
 * Lists the import file types the user can start from and passes the chosen one on to the file
 * page under "OleDbFileTypeInfo". The list is built once from OleDbSettings.Default, and only
 * types with one of two accepted Ids are kept. On load the page reports itself valid whenever that
 * list is non-empty. It takes nothing from the shared dictionary.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using DYMO.WPFCommon.DataSourceClasses;
using OleDbSettings = DYMO.WPFCommon.DataSourceClasses.DYMO_OleDbSettings;

namespace DYMO.CALROREX.AddressBook.ImportWizard
{
	public partial class ImportWizardSelectSourcePage : UserControl, IWizardPage
	{
		private WizardPageInfo _pageInfo;
		private DataSourcesCollection _dataSourcesColl;

		public ImportWizardSelectSourcePage(WizardPageInfo pageInfo, FlowDirection flow)
		{
			this.FlowDirection = flow;
			InitializeComponent();
			_pageInfo = pageInfo;
			_dataSourcesColl = new DataSourcesCollection(OleDbSettings.Default);
			DataSourcesList.DataContext = _dataSourcesColl;
		}

		#region IWizardPage Members

		public event PageValidatedHandler PageValidatedEvent;

		public UserControl UserConrrol
		{
			get { return this; }
		}

		public void ActivatePage()
		{
			DataSourcesList.Focus();
		}

		public int HelpTopicID
		{
			get { return 1019; }
		}

		public WizardPageInfo PageInfo
		{
			get { return _pageInfo; }
		}

		public void GetPageProperties(Dictionary<String, Object> properties)
		{
            DataSourceItem item = DataSourcesList.SelectedItem as DataSourceItem;
			// With nothing selected the dictionary is left untouched, so a type stored earlier
			// stays in place.
			if (item != null)
			{
                if (properties.ContainsKey("OleDbFileTypeInfo"))
                {
                    properties["OleDbFileTypeInfo"] = item.FileType;
                }
                else
                    properties.Add("OleDbFileTypeInfo", item.FileType);
			}
		}

		public void SetPageProperties(Dictionary<String, Object> values)
		{

		}

        public bool ValidateProperties()
        {
            return true;
        }

		public void SerializeProperties() 
		{

		}
		#endregion

		private void Page_Loaded(object sender, RoutedEventArgs e)
		{
			if (PageValidatedEvent != null)
			{
				// Validity depends only on whether any type is listed, not on a selection having
				// been made.
				PageValidatedEvent(_dataSourcesColl.Count > 0);
			}
		}
	}

	public class DataSourceItem
	{
		private OleDbFileTypeInfo _fileType;

		public DataSourceItem(OleDbFileTypeInfo fileType)
		{
			_fileType = fileType;
		}

		public OleDbFileTypeInfo FileType
		{
			get { return _fileType; }
		}

		public override string ToString()
		{
			//add localized string for CSV type
			if (_fileType.Id == "Text")
			{
				return Properties.Resources.AddressBookImportWizardCSVFilter;
			}
			return _fileType.Name;
		}
	}

	public class DataSourcesCollection : ObservableCollection<DataSourceItem>
	{
		public DataSourcesCollection(OleDbSettings settings)
		{
			foreach (OleDbFileTypeInfo typeInfo in settings.AvailableFileTypes)
			{
				// Only entries with one of the two accepted Ids are added, in the order
				// AvailableFileTypes yields them.
				if (typeInfo.Id == "Excel")
				{
                    Add(new DataSourceItem(typeInfo));
                }
                else if (typeInfo.Id == "Text")
                {
					Add(new DataSourceItem(typeInfo));
				}
			}
		}
	}
}
