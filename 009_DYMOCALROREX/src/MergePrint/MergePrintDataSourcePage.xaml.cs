/*
 * Runs the merge-print wizard page where the user picks either a recently used data source or an
 * OLE DB file type, and passes the choice back to the wizard. Activate fills a grouped, sorted
 * list from the wizard's recent sources and available file types, selects the first entry, and
 * enables Next only while something is selected. Deactivate writes the selected item onto the
 * wizard as its DataSource or FileTypeInfo. Double-clicking a selected item calls the wizard's
 * Next directly.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.CALROREX.MergePrint
{
    #region MergePrintDataSourcePage

    public partial class MergePrintDataSourcePage : Page, IWizardPage
    {
        #region Private Fields
        /// <summary>
        /// Shared wizard that supplies the lists shown here and receives the chosen data source or
        /// file type.
        /// </summary>
        readonly MergePrintWizard _wizard;
        #endregion

        #region Public Methods
        public MergePrintDataSourcePage(MergePrintWizard wizard)
        {
            _wizard = wizard;
            InitializeComponent();
        }
        #endregion

        #region IWizardPage Members
        public FrameworkElement PageElement
        {
            get { return this; }
        }

        public void Activate()
        {
            InitControls();
            UpdateButtons();
        }

        public void Deactivate()
        {
            // Each item built in InitControls carries either a data source or a file type, so at
            // most one branch below applies.
            SelectDataSourceListItem listItem = DataSourcesListBox.SelectedItem as SelectDataSourceListItem;
            if (listItem == null)
            {
                // With nothing selected, the wizard's DataSource and FileTypeInfo are left as they
                // were.
                Trace.TraceWarning("MergePrintDataSourcePage.Deactivate(): selectedItem == null");
            }
            else if (listItem.IsDataSource)
            {
                _wizard.DataSource = listItem.DataSource;
            }
            else if (listItem.IsFileType)
            {
                _wizard.FileTypeInfo = listItem.FileType;
            }
        }
        #endregion

        #region Private
        void InitControls()
        {
            // The items are built only on the first activation; later activations keep the
            // existing list and its current selection.
            if (DataSourcesListBox.ItemsSource != null)
            {
                return;
            }
            List<SelectDataSourceListItem> items = new List<SelectDataSourceListItem>();
            int index = 0;
            foreach (DataSource ds in _wizard.MruDataSources)
            {
                // Recent sources get increasing sort indexes so they keep their recent-list order,
                // e.g. three entries get 0, 1 and 2.
                items.Add( new SelectDataSourceListItem( ds, null, //index: 0, 1, 2, ...
                    index++ ) );
            }
            foreach (OleDbFileTypeInfo fileType in _wizard.OleDbSettings.AvailableFileTypes)
            {
                // File types all share int.MaxValue, so they sort after every recent source and
                // fall back to ordering by Name.
                items.Add( new SelectDataSourceListItem( null, fileType,
                    int.MaxValue ) );
            }
            CollectionViewSource viewSource = new CollectionViewSource();
            // With a null property name, the converter receives each whole item to decide its
            // group.
            viewSource.GroupDescriptions.Add( new PropertyGroupDescription( null, SelectDataSourceGroupConverter.Default ) );
            // Name only breaks ties, which happens among file types, since recent-source indexes
            // are all distinct.
            viewSource.SortDescriptions.Add( new System.ComponentModel.SortDescription( "SortIndex", System.ComponentModel.ListSortDirection.Ascending ) );
            viewSource.SortDescriptions.Add( new System.ComponentModel.SortDescription( "Name", System.ComponentModel.ListSortDirection.Ascending ) );
            Binding sourceBinding = new Binding();
            sourceBinding.Source = items;
            // The ListBox is bound to the view source rather than the raw list, so grouping and
            // sorting apply to what it shows.
            BindingOperations.SetBinding( viewSource, CollectionViewSource.SourceProperty, sourceBinding );
            Binding itemsBinding = new Binding();
            itemsBinding.Source = viewSource;
            BindingOperations.SetBinding( DataSourcesListBox, ItemsControl.ItemsSourceProperty, itemsBinding );
            // Preselecting the first sorted entry means Next starts enabled whenever any choice
            // exists.
            if (DataSourcesListBox.Items.Count > 0)
            {
                DataSourcesListBox.SelectedIndex = 0;
            }
            DataSourcesListBox.Focus();
        }

        void DataSourcesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateButtons();
        }

        void UpdateButtons()
        {
            // Next stays disabled while nothing is selected, so Deactivate normally finds an item.
            _wizard.WizardForm.NextButton.IsEnabled = (DataSourcesListBox.SelectedItem != null);
        }

        void DataSourcesListBox_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Double-clicking while nothing is selected does nothing.
            if (DataSourcesListBox.SelectedItem != null)
            {
                _wizard.Next();
            }
        }
        #endregion
    }

    /// <summary>
    /// One list row wrapping either a data source or a file type, with the other argument null;
    /// Name, IsDataSource and IsFileType depend on which one is set.
    /// </summary>
    class SelectDataSourceListItem
    {
        readonly DataSource _dataSource;
        readonly OleDbFileTypeInfo _fileType;
        readonly int _sortIndex;
        internal DataSource DataSource { get { return _dataSource; } }
        internal OleDbFileTypeInfo FileType { get { return _fileType; } }

        internal SelectDataSourceListItem( DataSource dataSource, OleDbFileTypeInfo fileType,
            int sortIndex )
        {
            _dataSource = dataSource;
            _fileType = fileType;
            _sortIndex = sortIndex;
        }

        public string Name
        {
            get
            {
                if (IsDataSource)
                {
                    return _dataSource.Name;
                }
                else
                {
                    // Any item without a data source is read as a file type, so this requires one
                    // of the two to be set.
                    return _fileType.Name;
                }
            }
        }

        public bool IsDataSource { get { return (_dataSource != null); } }

        public bool IsFileType { get { return (_fileType != null); } }

        public int SortIndex { get { return _sortIndex; } }
    }
    #endregion
}
