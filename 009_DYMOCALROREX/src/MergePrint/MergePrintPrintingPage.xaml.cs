/*
 * Wizard page that lists the data table's non-empty rows and lets the user select, sort and
 * preview them on the label. It then prints the selected rows. Activate builds the grid view and
 * the first-row preview, and moves the page's print controls into the wizard's next-button slot;
 * Deactivate reverses that swap and stores the edited data source name. Selection changes drive
 * the preview and the label count, while the previous/next buttons move the preview without
 * changing the selection. Printing puts the selected rows in list order, turns them into text
 * records and hands them to the label printing routine.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Linq;
using System.ComponentModel;
using System.Collections;
using DYMO.CALROREX.Runtime;
using Label = DYMO.CALROREX.Runtime.Label;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.CALROREX.MergePrint
{
    /// <summary>
    /// Interaction logic for MergePrintPrintingPage.xaml
    /// </summary>
    public partial class MergePrintPrintingPage : Page, IWizardPage
    {
        #region Private Fields

        /// <summary>
        /// Owning wizard; supplies the data source, data table, label template, printers and form
        /// buttons that this page reads and changes.
        /// </summary>
        private readonly MergePrintWizard _wizard;

        #endregion

        #region Constructors

        public MergePrintPrintingPage(MergePrintWizard wizard)
        {
            _wizard = wizard;

            InitializeComponent();
        }

        #endregion

        #region Implementation of IWizardPage

        public FrameworkElement PageElement
        {
            get { return this; }
        }

        #endregion

        #region IWizardPage implementation

        /// <summary>
        /// Order matters here: the list must be rebuilt before the preview, because
        /// UpdateLabelPreview checks the preview index against the list's item count.
        /// </summary>
        public void Activate()
        {
            DataSourceName = _wizard.DataSource.Name;

            Printers = _wizard.Printers;

            LabelPreview.LabelTemplate = _wizard.LabelToPrint;
            LabelPreview.Printers = _wizard.Printers;

            UpdateDataTableView();
            _previewRowIndex = 0;
            UpdateLabelPreview();

            DataTableListView.Focus();

            // Swaps the wizard's Next button for this page's print controls; Deactivate puts the
            // Next button back and removes the print controls.
            BottomGrid.Children.Remove(PrintButtonGrid);
            _wizard.WizardForm.NextButtonContainer.Children.Remove(_wizard.WizardForm.NextButton);
            _wizard.WizardForm.NextButtonContainer.Children.Add(PrintButtonGrid);
            // Measuring against a near-unbounded size gives the preview's natural width, which
            // then fixes the preview column's width so the data grid cannot squeeze it.
            PreviewBorder.Measure(new Size(1000000, 1000000));
            DataAnpPreviewGrid.ColumnDefinitions[2].Width = new GridLength(PreviewBorder.DesiredSize.Width);
        }

        /// <summary>
        /// Printer currently chosen in the wizard's printer list, read at the time of each call.
        /// </summary>
        public CalrorexPrinter Printer
        {
            get { return _wizard.Printers.CurrentPrinter; }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Row of the list shown in the preview; -1 or any out-of-range value shows the unmerged
        /// template.
        /// </summary>
        private int _previewRowIndex = -1;
        /// <summary>
        /// True when every row in the list is selected; the selection handler keeps it up to date.
        /// </summary>
        public static DependencyProperty IsSelectedAllProperty = DependencyProperty.Register(
            "IsSelectedAll", typeof(Boolean), typeof(MergePrintPrintingPage), new FrameworkPropertyMetadata());

        public static DependencyProperty DataSourceNameProperty = DependencyProperty.Register(
            "DataSourceName", typeof(String), typeof(MergePrintPrintingPage), new FrameworkPropertyMetadata());

        public static DependencyProperty PrintersProperty = DependencyProperty.Register(
            "Printers", typeof(Printers), typeof(MergePrintPrintingPage), new FrameworkPropertyMetadata());

        public Boolean IsSelectedAll
        {
            get { return (Boolean)GetValue(IsSelectedAllProperty); }
            set { SetValue(IsSelectedAllProperty, value); }
        }

        /// <summary>
        /// Data source name shown to the user; when non-empty at Deactivate it becomes the rebuilt
        /// data source's name.
        /// </summary>
        public string DataSourceName
        {
            get { return (string)GetValue(DataSourceNameProperty); }
            set { SetValue(DataSourceNameProperty, value); }
        }

        public Printers Printers
        {
            get { return (Printers)GetValue(PrintersProperty); }
            set { SetValue(PrintersProperty, value); }
        }

        /// <summary>
        /// Builds a fresh grid view with a checkbox selection column first. After it comes one text
        /// column per data table column, bound by column name and titled with its caption. Rows
        /// whose values are all null or empty are left out, so list indexes need not match data
        /// table row indexes.
        /// </summary>
        private void UpdateDataTableView()
        {
            GridView gridView = new GridView();

            GridViewColumn dt = new GridViewColumn();
            dt.CellTemplate = (Resources["SelectionColumnDataTemplate"] as DataTemplate);
            dt.HeaderTemplate = (Resources["SelectionColumnHeaderTemplate"] as DataTemplate);
            gridView.Columns.Add(dt);

            foreach (DataColumn col in _wizard.DataTable.Columns)
            {
                gridView.Columns.Add(new GridViewColumn
                {
                    Header = col.Caption,

                    DisplayMemberBinding = new Binding(col.ColumnName),
                    HeaderTemplate = (Resources["ColumnHeaderTemplate"] as DataTemplate)
                });
            }

            DataTableListView.View = gridView;

            
            //filter empty table row
            var tableRows = new List<DataRowView>();
            foreach (DataRowView row in _wizard.DataTable.DefaultView)
            {
                if (!IsRowEmpty(row.Row))
                    tableRows.Add(row);
            }
            // The empty binding makes ItemsSource follow the DataContext itself, so assigning the
            // filtered list as DataContext fills the list; Sort later reads that same list back
            // from DataContext.
            BindingOperations.SetBinding(DataTableListView, ItemsControl.ItemsSourceProperty, new Binding());
            DataTableListView.DataContext = tableRows;
        }

        /// <summary>
        /// A row counts as empty only when every value is null or prints as an empty string; DBNull
        /// prints as an empty string, so rows of all DBNull are empty too.
        /// </summary>
        private static bool IsRowEmpty(DataRow row)
        {
            foreach (var val in row.ItemArray)
            {
                if (val != null && !String.IsNullOrEmpty(val.ToString()))
                    return false;
            }

            return true;
        }


        /// <summary>
        /// Runs whenever the wizard leaves this page, including when the form closes. The Next
        /// button is re-added only if it is still detached, since adding an element that already
        /// has a parent would throw.
        /// </summary>
        public void Deactivate()
        {
            _wizard.SaveDataSourceChecked = SaveDataSourceCheckBox.IsChecked.Value;

            if (_wizard.WizardForm.NextButton.Parent == null)
            {
                _wizard.WizardForm.NextButtonContainer.Children.Add(_wizard.WizardForm.NextButton);
            }

            _wizard.WizardForm.NextButtonContainer.Children.Remove(PrintButtonGrid);

            UpdateDataSource();
        }

        /// <summary>
        /// The data source is rebuilt rather than edited. Every field is copied from the old one
        /// and only the name may change, falling back to the old name when the text is empty.
        /// </summary>
        private void UpdateDataSource()
        {
            DataSource ds = _wizard.DataSource;

            _wizard.DataSource = new DataSource(ds.LabelFileName, ds.LabelLayoutName, ds.Label,
                !String.IsNullOrEmpty(DataSourceName) ? DataSourceName : ds.Name,
                ds.ProviderName, ds.ConnectionString, ds.TableName, ds.DataMappings);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Starts with every listed row selected, so by default every non-empty row is printed.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            DataTableListView.SelectAll();
        }

        /// <summary>
        /// SelectedIndex is -1 when nothing is selected, which makes the preview show the unmerged
        /// template. IsSelectedAll compares counts, so an empty list with nothing selected still
        /// counts as all selected.
        /// </summary>
        private void DataTableListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _previewRowIndex = DataTableListView.SelectedIndex;
            UpdateLabelPreview();

            IsSelectedAll = DataTableListView.SelectedItems != null && DataTableListView.SelectedItems.Count == DataTableListView.Items.Count;

            TotalNumberOfLabelToPrintTextBlock.Text = String.Format(MergePrintPrintingPageLoc.TotalNumberOfLabelToPrintTextBlock_Text,
                DataTableListView.SelectedItems != null ? DataTableListView.SelectedItems.Count : 0);

        }

        /// <summary>
        /// Clones the template before merging so preview data never overwrites the wizard's label.
        /// Each mapping writes the chosen row's mapped text into the label object named by its
        /// target field; mappings with no matching object are only traced. The counter is
        /// one-based: index 2 of 10 rows reads "3/10", and index -1 reads "0/10".
        /// </summary>
        private void UpdateLabelPreview()
        {
            Label labelToPrint;

            int rowIndex = _previewRowIndex;
            if (rowIndex < 0 || rowIndex >= DataTableListView.Items.Count)
            {
                labelToPrint = _wizard.LabelToPrint;
            }
            else
            {
                labelToPrint = _wizard.LabelToPrint.Clone();

                ITextRecord textRecord = DataMapping.DatabaseRecordToTextRecord((DataTableListView.Items[rowIndex] as DataRowView).Row);
                foreach (IDataMapping mapping in _wizard.DataSource.DataMappings)
                {
                    LabelObject labelObject = labelToPrint[mapping.TargetFieldName];
                    if (labelObject != null)
                    {
                        labelObject.TextData = mapping.Map(textRecord);
                    }
                    else
                    {
                        Trace.TraceWarning("UpdateLabelPreview.MergePrintMappingPage: unable to find label object on a label from mapping '{0}'",
                            mapping.TargetFieldName);
                    }
                }
            }

            LabelPreview.LabelTemplate = labelToPrint;
            CurrentRecordLabel.Text = string.Format("{0}/{1}", rowIndex + 1, DataTableListView.Items.Count);
        }

        /// <summary>
        /// If the print UI returns false, the method stops before any tracking, label saving or
        /// leaving the wizard.
        /// </summary>
        private void PrintButton_Click(object sender, RoutedEventArgs e)
        {
            if (!LabelTemplateUtils.PrintLabelUI(_wizard.LabelToPrint, this.Printers.CurrentPrinter, GetTextSetToPrint(), 1, this.FlowDirection, false, null))
            {
                return;
            }

            if (_wizard.DataTrackingSession != null)
            {
                // Tracking reports one label per selected row.
                LabelTemplateUtils.TrackPrinting(_wizard.DataTrackingSession, _wizard.Printers.CurrentPrinter, _wizard.LabelToPrint, DataTableListView.SelectedItems.Count);
            }

            if (_wizard.DataSource != null && _wizard.DataSource.Label != null && !String.IsNullOrEmpty(_wizard.DataSource.LabelFileName))
            {
                // save label if it contains counter objects
                if (_wizard.DataSource.Label.LabelObjects.Count(o => o is CounterObject) > 0)
                {
                    _wizard.DataSource.Label.Save(_wizard.DataSource.LabelFileName);
                }
            }

            // Leaves the wizard through its Cancel method once printing has gone through.
            _wizard.Cancel();
        }

        #endregion

        #region Implementation

        /// <summary>
        /// SelectedItems holds rows in the order they were picked, so they are reordered by their
        /// position in the list; after a sort, labels print in the sorted order the user sees.
        /// </summary>
        private IEnumerable<ITextRecord> ConvertSelectedDatabaseRecordsToTextRecords()
        {
            return from DataRowView row in
                       from DataRowView row in DataTableListView.SelectedItems
                       orderby DataTableListView.Items.IndexOf(row)
                       select row
                   select DataMapping.DatabaseRecordToTextRecord(row.Row);
        }

        #endregion

        /// <summary>
        /// Moves the preview one row back and does nothing at the first row; the selection is left
        /// unchanged.
        /// </summary>
        private void PreviousRecordButton_Click(object sender, RoutedEventArgs e)
        {
            int checkNext = _previewRowIndex - 1;
            if (checkNext >= 0 && checkNext < DataTableListView.Items.Count)
            {
                _previewRowIndex = checkNext;
                UpdateLabelPreview();
            }
        }

        /// <summary>
        /// Same as the previous-record button but forward; stops at the last row.
        /// </summary>
        private void NextRecordButton_Click(object sender, RoutedEventArgs e)
        {
            int checkNext = _previewRowIndex + 1;
            if (checkNext >= 0 && checkNext < DataTableListView.Items.Count)
            {
                _previewRowIndex = checkNext;
                UpdateLabelPreview();
            }
        }

        /// <summary>
        /// Selected rows in list order, passed through the data source's GetData before they reach
        /// the printer.
        /// </summary>
        private IEnumerable<ITextRecord> GetTextSetToPrint()
        {
            return _wizard.DataSource.GetData(ConvertSelectedDatabaseRecordsToTextRecords());
        }

        /// <summary>
        /// Clicking the same header again flips the direction, and a different header starts
        /// ascending. The padding header is ignored, and so is the selection column, because it has
        /// no display binding.
        /// </summary>
        private void DataTableListView_ColumnHeaderClick(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader column = e.OriginalSource as GridViewColumnHeader;

            if (column == null)
                return;

            if (column.Role == GridViewColumnHeaderRole.Padding)
                return;

            ListSortDirection newDirection;
            var binding = column.Column.DisplayMemberBinding as Binding;

            if (binding == null)
                return;

            string sortBy = binding.Path.Path;

            if (column != _lastHeaderClicked)
            {
                newDirection = ListSortDirection.Ascending;

            }
            else
            {
                newDirection = _lastDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;

            }

            Sort(sortBy, newDirection);

            // When sorting moves to another column, the previously sorted column's header loses
            // its header template.
            if (_lastHeaderClicked != null && _lastHeaderClicked != column)
            {
                _lastHeaderClicked.Column.HeaderTemplate = null;
            }

            _lastHeaderClicked = column;
            _lastDirection = newDirection;

        }
        /// <summary>
        /// Last sorted header and direction, kept for the toggle logic in the header click handler.
        /// </summary>
        private GridViewColumnHeader _lastHeaderClicked = null;
        private ListSortDirection _lastDirection = ListSortDirection.Ascending;
        /// <summary>
        /// Sorts a copy of the DataContext list, which keeps the original filtered order, so every
        /// sort starts from that order and leaves it untouched. Null and DBNull sort before real
        /// values when ascending and after them when descending; two nulls or two DBNulls compare
        /// equal. Other values use Comparer.Default, so a numeric column puts 3 before 10 but a
        /// text column puts "10" before "3".
        /// </summary>
        private void Sort(string sortBy, ListSortDirection direction)
        {
            if (string.IsNullOrEmpty(sortBy))
                return;

            List<DataRowView> dataSource = DataTableListView.DataContext as List<DataRowView>;

            if (dataSource == null)
                return;

            if (dataSource.Count == 0)
                return;

            if (!dataSource[0].Row.Table.Columns.Contains(sortBy))
                return;
            // The selection is captured before the items are replaced and re-added afterwards,
            // because replacing ItemsSource drops the old selection.
            var selectedRows = new List<DataRowView>(DataTableListView.SelectedItems.Cast<DataRowView>());
            dataSource = new List<DataRowView>(dataSource);
            int fieldIndex = dataSource[0].Row.Table.Columns.IndexOf(sortBy);


            dataSource.Sort(delegate(DataRowView rv1, DataRowView rv2)
            {
                object val1 = rv1[fieldIndex];
                object val2 = rv2[fieldIndex];

                if ((val1 == null && val2 == null) ||
                    (val1 is DBNull && val2 is DBNull))
                {
                    return 0;
                }

                int result;
                if (val1 == null || val1 is DBNull)
                {
                    result = -1;
                }
                else if (val2 == null || val2 is DBNull)
                {
                    result = 1;
                }
                else
                {
                    result = Comparer.Default.Compare(val1, val2);
                }

                if (direction == ListSortDirection.Descending)
                {
                    result = -result;
                }

                return result;
            });


            // Assigning ItemsSource directly replaces the DataContext binding set up earlier; the
            // DataContext list itself stays in its unsorted order.
            DataTableListView.ItemsSource = null;
            DataTableListView.ItemsSource = dataSource;

            DataTableListView.SelectedItems.Clear();
            foreach (var v in selectedRows)
            {
                DataTableListView.SelectedItems.Add(v);
            }


        }

        /// <summary>
        /// Checked selects every row and unchecked clears the selection; the selection handler then
        /// updates IsSelectedAll, the preview and the count.
        /// </summary>
        private void SelectionColumnHeadercheckBox_Clicked(object sender, RoutedEventArgs e)
        {
            CheckBox headerCheckBox = sender as CheckBox;
            if (headerCheckBox.IsChecked.Value) { DataTableListView.SelectAll(); }
            else { DataTableListView.SelectedItem = null; }
        }

        /// <summary>
        /// Marking the event handled stops the default mouse handling, and the drop-down is then
        /// opened directly.
        /// </summary>
        private void SelectPrinterComboBox_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            //open SelectPrinterComboBox by clicking on it
            e.Handled = true;
            SelectPrinterComboBox.IsDropDownOpen = true;

        }

    }
}
