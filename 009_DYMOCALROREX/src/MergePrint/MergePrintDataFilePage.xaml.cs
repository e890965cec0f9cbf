/*
 * Lets the user pick a data file for merge printing, lists the tables it contains, and previews
 * which objects on the current label can take merged data. Setting FileName, either from the
 * browse dialog or from the wizard's existing data source, reloads Tables through its change
 * callback. Activate pulls state from the wizard, refreshes the controls, draws dashed outlines
 * over the mergeable objects and decides whether Next is enabled. Deactivate writes a new
 * DataSource back to the wizard, built from the chosen file and table. The change-layout button
 * swaps the label but keeps the data source's file, table and mappings.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Shapes;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.DataSourceClasses;
using Thickness = System.Windows.Thickness;

namespace DYMO.CALROREX.MergePrint
{
	public partial class MergePrintDataFilePage : Page, IWizardPage
	{
		public string FileName
		{
			get { return (string)GetValue(FileNameProperty); }
			set { SetValue(FileNameProperty, value); }
		}

		/// <summary>
		/// Registered with a null default; FileNameChanged runs on every change, including the
		/// assignments in UpdateData and BrowseButton_Click.
		/// </summary>
		public static DependencyProperty FileNameProperty =
			DependencyProperty.Register("FileName", typeof(string), typeof(MergePrintDataFilePage),
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, FileNameChanged));

		/// <summary>
		/// Holds the table names read from the current file by FileNameChanged, or null when
		/// FileName is null or empty.
		/// </summary>
		public List<string> Tables
		{
			get { return (List<string>)GetValue(TablesProperty); }
			set { SetValue(TablesProperty, value); }
		}

		public static DependencyProperty TablesProperty =
			DependencyProperty.Register("Tables", typeof(List<string>), typeof(MergePrintDataFilePage),
				new FrameworkPropertyMetadata());

		/// <summary>
		/// A null or empty name clears Tables without querying anything. Otherwise the tables are
		/// read with the wizard's OLE DB settings and the first one is selected, so a multi-table
		/// file already has a selection.
		/// </summary>
		private static void FileNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MergePrintDataFilePage dp = d as MergePrintDataFilePage;
			string fileName = e.NewValue as string;
			if (String.IsNullOrEmpty(fileName))
			{
				dp.Tables = null;
				return;
			}
			dp.Tables = OleDbUtils.GetTableNames(dp._wizard.OleDbSettings, fileName);
			if (dp.Tables.Count > 0)
			{
				dp.TablesListBox.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Supplies the OLE DB settings, label, printers and current data source, and receives the
		/// rebuilt DataSource on Deactivate.
		/// </summary>
		private readonly MergePrintWizard _wizard;

		public MergePrintDataFilePage(MergePrintWizard wizard)
		{
			_wizard = wizard;
			InitializeComponent();
		}

		#region IWizardPage Members

		public FrameworkElement PageElement
		{
			get { return this; }
		}

		/// <summary>
		/// UpdateData must run first: it restores FileName and the table selection, which
		/// UpdateControls uses to count list items and UpdateButtons uses to check the file and
		/// table.
		/// </summary>
		public void Activate()
		{
			UpdateData();
			UpdateControls();
			UpdateAvailabelObjectsPreview();
			UpdateButtons();
		}

		private void UpdateAvailabelObjectsPreview()
		{
			// The Rectangle children are copied into a list before removal, because removing items
			// while enumerating Children would break the enumeration. Clearing old outlines keeps
			// repeated activations or layout changes from stacking them.
			var rectangles = new List<Rectangle>(LabelPreviewGrid.Children.OfType<Rectangle>());
			foreach (var rect in rectangles)
			{
				LabelPreviewGrid.Children.Remove(rect);
			}
			var label = _wizard.LabelToPrint;
			var availableObjects = MergePrintWizard.GetAvailableObjects(label);
			var visitor = new CreateObjectBorderVisitor(this, availableObjects);
			label.Visit(visitor);
		}

		/// <summary>
		/// Draws one dashed outline on the preview grid per object name; the label's concrete type
		/// decides which Visit method runs.
		/// </summary>
		private class CreateObjectBorderVisitor : ILabelVisitor
		{
			private readonly MergePrintDataFilePage _page;
			private readonly IEnumerable<string> _objectNames;

			public CreateObjectBorderVisitor(MergePrintDataFilePage page, IEnumerable<string> objectNames)
			{
				_page = page;
				_objectNames = objectNames;
			}

			public void VisitDieCutLabel(DieCutLabel label)
			{
				foreach (var objectName in _objectNames)
				{
					string name = objectName;
					// First throws if a name has no matching object, so every name from
					// GetAvailableObjects must exist in ObjectInfos.
					var objectInfo = label.ObjectInfos.First(oi => oi.LabelObject.Name == name);
					var bounds = objectInfo.Bounds;
					CreateBoundsRect(objectName, bounds);
				}
			}

			public void VisitContinuousLabel(ContinuousLabel label)
			{
				// Laying out a continuous label needs render params. They come from a temporary
				// DrawingVisual context for the current printer and flow direction; nothing is
				// drawn into the visual.
				DrawingVisual visual = new DrawingVisual();
				ContinuousLabel.RenderParams renderParams;
				using (DrawingContext dc = visual.RenderOpen())
				{
					renderParams = LabelTemplateUtils.GetLabelTemplateRenderParams(label, _page._wizard.Printers.CurrentPrinter, dc, _page.FlowDirection) as ContinuousLabel.RenderParams;
				}

				CellLayoutManager.Cell cells = label.DoLayout(renderParams);
				foreach (var objectName in _objectNames)
				{
					var cell = MergePrintWizard.FindCellForObject(objectName, cells);
					var bounds = cell.ObjectBounds;
					// Cell bounds are shifted right by the leader and down by half the
					// non-printable width. Example: Width 100 and PrintableWidth 80 give a
					// vertical offset of 10.
					bounds.Offset(renderParams.ContinuousLabelMetrics.Leader,
						(renderParams.ContinuousLabelMetrics.Width - renderParams.ContinuousLabelMetrics.PrintableWidth) * 0.5);
					CreateBoundsRect(objectName, bounds);
				}
			}

			/// <summary>
			/// The outline grows by 1 on each side so the 1-unit stroke sits just outside the
			/// object. Example: bounds at (10,20) sized 50x30 give a margin of (9,19) and a size of
			/// 52x32. Top-left alignment makes the margin act as a position within the grid.
			/// </summary>
			private void CreateBoundsRect(string objectName, Rect bounds)
			{
				Rectangle boundsRectangle = new Rectangle
				{
					StrokeThickness = 1,
					Width = bounds.Width + 2,
					Height = bounds.Height + 2,
					Margin = new Thickness(bounds.Left - 1, bounds.Top - 1, 0, 0),
					HorizontalAlignment = HorizontalAlignment.Left,
					VerticalAlignment = VerticalAlignment.Top,
					Stroke = Brushes.Black,
					StrokeDashArray = new DoubleCollection(new double[] { 10, 2 }),
					Fill = Brushes.Transparent
				};
				_page.LabelPreviewGrid.Children.Add(boundsRectangle);
			}
		}

		/// <summary>
		/// Restores the page from the wizard's data source, then drops the file if its extension is
		/// not one of the wizard's chosen file type.
		/// </summary>
		private void UpdateData()
		{
			DataSource dataSource = _wizard.DataSource;
			if (dataSource != null)
			{
				FileName = OleDbUtils.GetFileNameFromConnectionString(dataSource.ConnectionString, dataSource.TableName);
				// This runs after the FileName assignment, which refills Tables and selects index
				// 0, so the saved table replaces that default selection.
				TablesListBox.SelectedItem = dataSource.TableName;
			}
			OleDbFileTypeInfo oleDbFileType = _wizard.FileTypeInfo;
			if (oleDbFileType != null && !oleDbFileType.Extensions.Contains(OleDbUtils.FileExtensionToOleDbExtension(System.IO.Path.GetExtension(FileName))))
			{
				FileName = null;
			}
		}

		/// <summary>
		/// Falls back to the wizard's file type when no file is chosen yet.
		/// </summary>
		private OleDbFileTypeInfo FileTypeInfo
		{
			get
			{
				if (String.IsNullOrEmpty(FileName))
				{
					return _wizard.FileTypeInfo;
				}
				return OleDbUtils.GetFileType(_wizard.OleDbSettings, FileName);
			}
		}

		private void UpdateControls()
		{
			LabelPreview.LabelTemplate = _wizard.LabelToPrint;
			LabelPreview.Printers = _wizard.Printers;

			// The warning border shows only when a label exists but has no objects that can take
			// merged data; with no label it stays hidden.
			if (_wizard.LabelToPrint != null && !MergePrintWizard.HasAvailableObjects(_wizard.LabelToPrint))
			{
				InvalidLayoutBorder.Visibility = Visibility.Visible;
			}
			else
			{
				InvalidLayoutBorder.Visibility = Visibility.Hidden;
			}

			if (_wizard.DataSource != null)
			{
				LabelLayoutNameTextBlock.Text = _wizard.DataSource.LabelLayoutName;
			}

			Visibility visibility = Visibility.Visible;
			// With one table or none there is nothing to choose, so the tables grid collapses.
			if (TablesListBox.Items.Count <= 1)
			{
				visibility = Visibility.Collapsed;
			}
			TablesGrid.Visibility = visibility;
			if (TablesListBox.Visibility == Visibility.Visible)
			{
				TablesListBox.Focus();
			}
		}

		/// <summary>
		/// Next needs three things: a file, a selected table unless the type is one table per file
		/// or unknown, and a label with available objects.
		/// </summary>
		private void UpdateButtons()
		{
			bool isNextEnabled = !String.IsNullOrEmpty(FileName);
			if (isNextEnabled)
			{
				OleDbFileTypeInfo fileTypeInfo = FileTypeInfo;
				if (fileTypeInfo != null && !fileTypeInfo.FileType.IsOneTablePerFile)
				{
					isNextEnabled = TablesListBox.SelectedItem != null;
				}
			}

			if (isNextEnabled)
			{
				isNextEnabled = MergePrintWizard.HasAvailableObjects(_wizard.LabelToPrint);
			}
			_wizard.WizardForm.NextButton.IsEnabled = isNextEnabled;
		}

		/// <summary>
		/// Deactivates the page.
		/// </summary>
		public void Deactivate()
		{
			UpdateDataSource();
		}

		/// <summary>
		/// Returns and leaves the wizard's data source unchanged if any of these is missing: a
		/// file, a known file type, a table name, or an existing DataSource to copy the label and
		/// mappings from.
		/// </summary>
		private void UpdateDataSource()
		{
			if (String.IsNullOrEmpty(FileName))
			{
				return;
			}
			OleDbFileTypeInfo fileType = OleDbUtils.GetFileType(_wizard.OleDbSettings, FileName);
			if (fileType == null)
			{
				return;
			}
			string tableName;
			// One-table-per-file types ignore the list box and use the first table name read from
			// the file.
			if (fileType.FileType.IsOneTablePerFile)
			{
				List<string> tableNames = OleDbUtils.GetTableNames(_wizard.OleDbSettings, FileName);
				if (tableNames.Count == 0)
				{
					return;
				}
				tableName = tableNames[0];
			}
			else
			{
				tableName = TablesListBox.SelectedItem as string;
			}
			if (String.IsNullOrEmpty(tableName) || _wizard.DataSource == null)
			{
				return;
			}
			string dataSourceName = _wizard.DataSource.Name;
			if (String.IsNullOrEmpty(dataSourceName))
			{
				dataSourceName = _wizard.GenerateDataSourceName();
			}
			string providerName = OleDbUtils.GetOleDbProviderName();
			// The header-line flag is read from the old connection string so the rebuilt string
			// keeps it.
			bool hasHeaderLine = false;
			if (_wizard.DataSource != null)
			{
				hasHeaderLine = OleDbUtils.HasHeaderLine(_wizard.DataSource.ConnectionString);
			}
			string connectionString = OleDbUtils.GetConnectionString(_wizard.OleDbSettings, FileName, hasHeaderLine);
			_wizard.DataSource = new DataSource(
				_wizard.DataSource.LabelFileName,
				_wizard.DataSource.LabelLayoutName,
				_wizard.DataSource.Label,
				dataSourceName,
				providerName,
				connectionString,
				tableName,
				_wizard.DataSource.DataMappings);
		}

		/// <summary>
		/// Builds the open-dialog filter: an all-files entry first, from the localized
		/// AllDataFilesFilter template with every extension, then one "Name (*.a;*.b)|*.a;*.b" pair
		/// per type. Example: Text {csv,txt} gives "Text (*.csv;*.txt)|*.csv;*.txt|".
		/// </summary>
		private string GetOpenDialogFilterForAllSupportedDataFormats()
		{
			StringBuilder filterBuilder = new StringBuilder();
			StringBuilder extensionsBuilder = new StringBuilder();
			foreach (OleDbFileTypeInfo fileType in _wizard.OleDbSettings.AvailableFileTypes)
			{
				StringBuilder extensionsFileBuilder = new StringBuilder();
				foreach (string extension in fileType.Extensions)
				{
					extensionsFileBuilder.AppendFormat("*.{0};", extension);
					extensionsBuilder.AppendFormat("*.{0};", extension);
				}
				if (extensionsFileBuilder.Length > 0)
				{
					// Drops the trailing ';' from this type's extension list.
					extensionsFileBuilder.Remove(extensionsFileBuilder.Length - 1, 1);
				}
				filterBuilder.Append(String.Format("{0} ({1})|{1}|", fileType.Name, extensionsFileBuilder));
			}
			if (extensionsBuilder.Length > 0)
			{
				extensionsBuilder.Remove(extensionsBuilder.Length - 1, 1);
				filterBuilder.Insert(0, String.Format(MergePrintLoc.AllDataFilesFilter, extensionsBuilder));
			}
			// Drops the '|' left after the last pair.
			if (filterBuilder.Length > 0)
			{
				filterBuilder.Remove(filterBuilder.Length - 1, 1);
			}

			return filterBuilder.ToString();
		}

		/// <summary>
		/// Opens at the last folder used, or the Desktop if none is saved, and stores the chosen
		/// folder back. Assigning FileName reloads the tables before the controls and buttons are
		/// refreshed.
		/// </summary>
		private void BrowseButton_Click(object sender, RoutedEventArgs e)
		{
			Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
			string selectedFolder = Properties.Settings.Default.MergePrintSelectFileFolder;
			if (String.IsNullOrEmpty(selectedFolder))
			{
				selectedFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			}
			dlg.InitialDirectory = selectedFolder;
			dlg.Multiselect = false;
			dlg.CheckFileExists = true;
			dlg.CheckPathExists = true;
			dlg.RestoreDirectory = true;
			dlg.DereferenceLinks = true;
			dlg.Filter = GetOpenDialogFilterForAllSupportedDataFormats();
			if (dlg.ShowDialog().Value)
			{
				Properties.Settings.Default.MergePrintSelectFileFolder = System.IO.Path.GetDirectoryName(dlg.FileName);
				FileName = dlg.FileName;
				UpdateControls();
				if (TablesListBox.Visibility == Visibility.Visible)
				{
					TablesListBox.Focus();
				}
				UpdateButtons();
			}
		}

		private static string GetSelectedFileTypeFilter(OleDbFileTypeInfo fileType)
		{
			StringBuilder sb = new StringBuilder();
			foreach (string extension in fileType.Extensions)
			{
				sb.AppendFormat("*.{0};", extension);
			}
			if (sb.Length > 0)
			{
				sb.Remove(sb.Length - 1, 1);
			}
			return String.Format("{0} ({1})|{1}", fileType.Name, sb);
		}

		/// <summary>
		/// Multi-table types need a selection before Next, so each selection change re-checks the
		/// buttons.
		/// </summary>
		private void TablesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			UpdateButtons();
		}

		#endregion

		/// <summary>
		/// A template is offered only if it exists, its market region is included, it has at least
		/// one available object and the wizard supports it.
		/// </summary>
		private bool LayoutFilter(TemplateInfo ti)
		{
			return ti.LabelTemplate != null &&
				L10n.IsIncluded(ti.MarketRegion) &&
				MergePrintWizard.GetAvailableObjects(ti.LabelTemplate).Count > 0 &&
				_wizard.IsLabelSupported(ti.LabelTemplate);
		}

		/// <summary>
		/// Saved labels and templates are filtered by the same rules; the workspace label is
		/// offered only if it has available objects.
		/// </summary>
		private void ChangeLayoutButton_Click(object sender, RoutedEventArgs e)
		{
			MergePrintChangeLayoutForm dialog = new MergePrintChangeLayoutForm();
			dialog.Owner = _wizard.WizardForm.Window;

			dialog.Printers = _wizard.Printers;
			dialog.SavedLabels = _wizard.SavedLabels.Where(sli => sli.Label != null
				&& MergePrintWizard.GetAvailableObjects(sli.Label).Count > 0
				&& _wizard.IsLabelSupported(sli.Label));
			dialog.RecentTemplates = _wizard.RecentTemplates.Where(LayoutFilter);
			dialog.AllTemplates = _wizard.LabelTemplateManager.Templates.Where(LayoutFilter);
			if (_wizard.WorkspaceLabel != null && MergePrintWizard.GetAvailableObjects(_wizard.WorkspaceLabel).Count > 0)
			{
				dialog.WorkspaceLabel = _wizard.WorkspaceLabel;
				dialog.WorkspaceLabelLayoutName = _wizard.WorkspaceLabelLayoutName;
			}

			if (!dialog.ShowDialog().Value)
			{
				return;
			}

			DataSource ds = _wizard.DataSource;
			// The chosen label is saved to the data source's label file before the DataSource is
			// replaced, keeping its file, table and mappings.
			dialog.SelectedLabel.Save(ds.LabelFileName);
			_wizard.DataSource = new DataSource(ds.LabelFileName, dialog.SelectedLabelLayoutName, dialog.SelectedLabel,
				ds.Name, ds.ProviderName, ds.ConnectionString, ds.TableName, ds.DataMappings);
			_wizard.UpdateSelectedPrinter(dialog.SelectedLabel);
			UpdateControls();
			UpdateAvailabelObjectsPreview();
			UpdateButtons();
		}
	}
}
