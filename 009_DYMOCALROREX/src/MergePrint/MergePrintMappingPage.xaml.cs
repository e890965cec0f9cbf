using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.CALROREX.MergePrint
{
	/// <summary>
	/// Third page of the merge print wizard: which data fields go into which object of the label.
	/// Each change gives the wizard a new data source with the new mappings.
	/// </summary>
	public partial class MergePrintMappingPage : Page, IWizardPage
	{
		private readonly MergePrintWizard _wizard;

		public MergePrintMappingPage(MergePrintWizard wizard)
		{
			_wizard = wizard;
			InitializeComponent();
		}

		public FrameworkElement PageElement
		{
			get { return this; }
		}

		public void Activate()
		{
			LabelObjectsListBox.ItemsSource = MergePrintWizard.GetAvailableObjects(_wizard.LabelToPrint);
			DataFieldsListBox.ItemsSource = _wizard.DataTable.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
			if (LabelObjectsListBox.Items.Count > 0)
				LabelObjectsListBox.SelectedIndex = 0;
			UpdateControls();
		}

		public void Deactivate()
		{
		}

		private void LabelObjectsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			UpdateControls();
		}

		/// <summary>
		/// Appends the selected field to the mapping of the selected object.
		/// </summary>
		private void AddOneFieldButton_Click(object sender, RoutedEventArgs e)
		{
			var objectName = LabelObjectsListBox.SelectedItem as string;
			var fieldName = DataFieldsListBox.SelectedItem as string;
			if (objectName == null || fieldName == null)
				return;
			var mappings = _wizard.DataSource.DataMappings.ToList();
			var mapping = mappings.FirstOrDefault(m => m.TargetFieldName == objectName);
			var items = mapping != null ? mapping.Items.ToList() : new List<DataMappingItem>();
			if (items.Count > 0)
				items.Add(new DataMappingNewLineItem());
			items.Add(new DataMappingFieldItem(fieldName, null));
			mappings.Remove(mapping);
			mappings.Add(new DataMapping(objectName, items));
			SetMappings(mappings);
		}

		/// <summary>
		/// Maps the fields to the objects in order, one field each, replacing the mappings.
		/// </summary>
		private void AddFieldsAutoButton_Click(object sender, RoutedEventArgs e)
		{
			var objects = (List<string>)LabelObjectsListBox.ItemsSource;
			var fields = (List<string>)DataFieldsListBox.ItemsSource;
			var mappings = objects.Zip(fields, (o, f) => (IDataMapping)new DataMapping(o, new DataMappingItem[] { new DataMappingFieldItem(f, null) }));
			SetMappings(mappings.ToList());
		}

		private void SetMappings(IEnumerable<IDataMapping> mappings)
		{
			DataSource ds = _wizard.DataSource;
			_wizard.DataSource = new DataSource(ds.LabelFileName, ds.LabelLayoutName, ds.Label, ds.Name,
				ds.ProviderName, ds.ConnectionString, ds.TableName, mappings);
			UpdateControls();
		}

		private void UpdateControls()
		{
			var objectName = LabelObjectsListBox.SelectedItem as string;
			var mapping = _wizard.DataSource.DataMappings.FirstOrDefault(m => m.TargetFieldName == objectName);
			MappingTextBlock.Text = mapping == null ? "" : string.Join(" ", mapping.Items.OfType<IDataMappingFieldItem>().Select(i => "<" + i.FieldName + ">"));
			_wizard.WizardForm.NextButton.IsEnabled = _wizard.DataSource.DataMappings.Any();
		}
	}
}
