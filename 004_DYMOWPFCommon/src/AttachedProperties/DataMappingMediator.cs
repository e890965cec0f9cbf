using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.CALROREX.MappingControls;
using DYMO.WPFCommon.WeakEvent.Managers;
using System.Windows.Controls;

namespace DYMO.WPFCommon.AttachedProperties
{
	/// <summary>
	/// This class handles the property changes of the LabelMappingControl and ClearOnClickProperty
	/// </summary>
	public class DataMappingMediator: IWeakEventListener
	{
		/// <summary>
		/// Single listener handed to the weak event managers. It is created on first use through
		/// Instance.
		/// </summary>
		private static DataMappingMediator _instance = null;

		#region LabelMappingControlProperty

		/// <summary>
		/// Dependency property.
		/// </summary>
		public static readonly DependencyProperty LabelMappingControlProperty =
			DependencyProperty.RegisterAttached("LabelMappingControl", typeof(LM500LabelMappingControl), typeof(DataMappingMediator),
			new PropertyMetadata(LabelControlChanged));

		/// <summary>
		/// Sets the LabelMappingControlProperty property
		/// </summary>
		/// <param name="target">The target UI element that should have the MappingControl set</param>
		/// <param name="value">The value to set the MappingControl to</param>
		public static void SetLabelMappingControl(FileNameMappingControl target, LM500LabelMappingControl value)
		{
			target.SetValue(LabelMappingControlProperty, value);
		}


		/// <summary>
		/// Only one file-name control and one mapping control are tracked at a time. Attaching the
		/// property to another control replaces both references.
		/// </summary>
		private static FileNameMappingControl _fileNameControl = null; 
		private static LM500LabelMappingControl _mappingControl = null;

		/// <summary>
		/// Event handler that get's called when the LabelMappingControlProperty property changes
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void LabelControlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			FileNameMappingControl fileNameControl = d as FileNameMappingControl;

			if (fileNameControl == null)
				return;

			// The file-name control is recorded even when the new value is null. In that case no
			// mapping control is tracked.
			_fileNameControl = fileNameControl;

			_mappingControl = e.NewValue as LM500LabelMappingControl;

			if(_mappingControl != null)
			{	
				//subscribe to the mapping control events

				if(_handler == null)
					_handler = new EventHandler<FieldDataChangedEventArgs>(LMControlContainsFieldDataChanged);

				// The subscription follows the mapping control's lifetime. Nothing is attached
				// until Loaded fires, and Unloaded detaches it again.
				_mappingControl.Unloaded += (sender, args) => 
				{
					_mappingControl.ContainsFieldDataChanged -= _handler;
				};

				_mappingControl.Loaded += (sender, args) =>
				{
					_mappingControl.ContainsFieldDataChanged += _handler;
                };
			}
		}

		private static EventHandler<FieldDataChangedEventArgs> _handler = null;

		/// <summary>
		/// Event handler that gets called whgen the LargeAddrss label i.e. LM500LabelMappingControl ContainsFieldData property chnages
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private static void LMControlContainsFieldDataChanged(object sender, FieldDataChangedEventArgs e)
		{
			// Only a field being added is acted on. A change to false is ignored.
			if (e.ContainsFieldData)
			{
				//as soon as we add a field into the mapping control the mapping textbox will
				//get removed and we need to add the field to the file name mapping control
				if (_fileNameControl.ContainsFieldData.Value == false)
				{
					DataMappingFieldItem item = e.FieldItem;

					DataMapping fileNameMappping = (DataMapping)_fileNameControl.GetValue(FileNameMappingControl.FileNameMappingProperty);

					// Exactly one static text item counts as the placeholder and is removed. With
					// zero or several static items, all of them are kept.
					IEnumerable<DataMappingStaticTextItem> textItems = fileNameMappping.Items.OfType<DataMappingStaticTextItem>();

					//remove tmp textmapping item
					if (textItems.Count() == 1)
						fileNameMappping.Items.Remove(textItems.First()); //remove the item

					fileNameMappping.Items.Add(item); //add the DataMappingFieldItem

					// A new DataMapping is set rather than the edited one, because setting the
					// same instance back would not count as a property change. After the
					// unsubscribe below, only a later Loaded of the mapping control subscribes
					// again.
					DataMapping newFileNameMappping = new DataMapping(fileNameMappping.TargetFieldName, fileNameMappping.Items);

					//set the new mapping
					_fileNameControl.SetValue(FileNameMappingControl.FileNameMappingProperty, newFileNameMappping);

					//unsubscribe from the event
					_mappingControl.ContainsFieldDataChanged -= _handler;
				}
			}
		}

		#endregion LabelMappingControlProperty


		#region ClearOnClickProperty

		/// <summary>
		/// Gets the ClearOnClickProperty.
		/// </summary>
		/// <param name="obj">The mapping control used for clearing textboxes.</param>
		/// <returns></returns>
		public static LM500LabelMappingControl GetClearOnClick(DependencyObject obj)
		{
			return obj.GetValue(ClearOnClickProperty) as LM500LabelMappingControl;
		}

		/// <summary>
		/// Sets the ClearOnClickProperty
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="value"></param>
		public static void SetClearOnClick(DependencyObject obj, LM500LabelMappingControl value)
		{
			obj.SetValue(ClearOnClickProperty, value);
		}

		/// <summary>
		/// DP: ClearOnClickProperty.
		/// </summary>
		public static readonly DependencyProperty ClearOnClickProperty =
			DependencyProperty.RegisterAttached("ClearOnClick", typeof(LM500LabelMappingControl), typeof(DataMappingMediator),
			new PropertyMetadata(null, new PropertyChangedCallback(OnClearOnClickChanged)));

		/// <summary>
		/// Event handler that attaches or detaches the Checked listener on the passed checkbox.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="args"></param>
		static void OnClearOnClickChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			CheckBox cb = obj as CheckBox;

			// A null mapping control detaches the Checked listener, and any other value attaches
			// it. Both go through the weak event manager with the shared instance.
			if (args.NewValue != null)
			{
				CheckedEventManager.AddListener(cb, Instance);
			}
			else
			{
				CheckedEventManager.RemoveListener(cb, Instance);
			}
		}

		static void cb_Checked(object sender, RoutedEventArgs e)
		{
			CheckBox cb = sender as CheckBox;
			// The mapping control is read at click time, so changing the attached value later
			// takes effect without resubscribing.
			LM500LabelMappingControl mappingControl = GetClearOnClick(cb);

			mappingControl.ClearAllMapEditBoxes();
			cb.Focus();
		}
		#endregion ClearOnClickProperty

		#region IWeakEventListener Members
		public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			bool result = false;

			// Only Checked events are handled. Any other manager type is reported back as not
			// handled.
			if (managerType == typeof(CheckedEventManager))
			{
				cb_Checked(sender, e as RoutedEventArgs);
				result = true;
			}

			return result;
		}
		#endregion IWeakEventListener Members


		#region Singeltone

		/// <summary>
		/// Property used for accessign singleton instance.
		/// </summary>
		private static DataMappingMediator Instance
		{
			get
			{
				// Not synchronised. This relies on the callbacks running on the UI thread.
				if (_instance == null)
				{
					_instance = new DataMappingMediator();
				}

				return _instance;
			}
		}

		/// <summary>
		/// Singleton property. Private constructor.
		/// </summary>
		private DataMappingMediator()
		{
		}
		#endregion Singeltone

	}
}
