/*
 * Contract for one criterion within a filter: display text and content, the property value it
 * stands for, a settable selectable flag, and extra named options.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DYMO.WPFCommon.Controls.FilterControl
{
	#region IFilterCriteria
	/// <summary>
	/// IFilterCriteria
	/// </summary>
	public interface IFilterCriteria : INotifyPropertyChanged
	{
		#region Properties
		string DisplayString { get; }
		object DisplayContent { get; }

		/// <summary>
		/// The underlying value, apart from its display forms.
		/// </summary>
		object PropertyValue { get; }

		bool IsSelectable { get; set; }

		//Some other selectable items
		string OtherOptionsHeader { get; }
		Object SelectedOption { get; set; }
		bool OtherOptionsEnabled { get; }
		Dictionary<string, Object> OtherOptions { get; }
		#endregion Properties
	}
	#endregion IFilterCriteria
}
