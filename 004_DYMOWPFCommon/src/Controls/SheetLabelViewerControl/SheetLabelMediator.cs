/*
 * Holds one shared label, data table and set of field mappings, and notifies subscribers through
 * MediatorPropertyChanged with an EChangeType naming which of the three was set. Callers reach it
 * through Instance, which creates the object on first access. The label is stored as a clone and
 * replaced only when it differs, while data and mappings raise the event on every assignment.
 */
using System;
using System.Windows;

namespace DYMO.WPFCommon.Controls.SheetLabelViewerControl
{
	public class SheetLabelMediator
	{
		private static SheetLabelMediator _instance = null;
		
		private DYMO.CALROREX.Runtime.Label _label;
		private System.Data.DataTable _dataTable;
		private WPFCommon.DataSourceClasses.DataMappingListCollection _mappings;

		public static SheetLabelMediator Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new SheetLabelMediator();
				}
				return _instance;
			}
		}

		public SheetVisualCollection SheetVisualCollection
		{
			get;
			set;
		}

		public DYMO.CALROREX.Runtime.Label Label 
		{
			get
			{
				return _label;
			}
			set
			{
				// A first assignment always counts as a change; after that, change is judged by
				// Equals against the stored label.
				bool changed = false;
				if (_label == null)
				{
					changed = true;
				}
				else if (!_label.Equals(value))
				{
					changed = true;
				}
				if (changed)
				{
					_label = value.Clone();

					OnPropertyChanged(EChangeType.Label);
				}
			}
		}

		public System.Data.DataTable DataTable
		{
			get { return _dataTable; }
			set
			{
				// The event fires even when the same table is assigned again.
				_dataTable = value;

				OnPropertyChanged(EChangeType.Data);
			}
		}

		public WPFCommon.DataSourceClasses.DataMappingListCollection DataMappings
		{
			get { return _mappings; }
			set
			{
				_mappings = value;

				OnPropertyChanged(EChangeType.Mappings);
			}
		}

		public enum EChangeType
		{
			Label,
			Data,
			Mappings,
		}

		public event EventHandler<SheetLabelMediatorChangeEventArgs> MediatorPropertyChanged;

		private void OnPropertyChanged(EChangeType changeType)
		{
			// With no subscribers the new value is stored without notification.
			if (MediatorPropertyChanged != null)
			{
				SheetLabelMediatorChangeEventArgs args = new SheetLabelMediatorChangeEventArgs(changeType);

				MediatorPropertyChanged(this, args);
			}
		}
	}
}
