/*
 * Contract for a filter control's source: a selection mode, its filters, a view over the data,
 * search and filter headers, and a factory building an instance from an adaptee.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace DYMO.WPFCommon.Controls.FilterControl
{
	#region IFilterData
	/// <summary>
	/// IFilterData
	/// </summary>
	public interface IFilterData: INotifyPropertyChanged
	{
		#region Properties
		EFilterSelectionMode Mode { get; }
		List<IFilter> Filters { get; }
		ICollectionView Data { get; }
		string SearchFilterHeader { get; }
		string SearchFilterPropertyHeader { get; }
		string SearchFilterPropertyName { get; }
		
		string FilterHeader { get; }
		#endregion Properties
		
		#region Methods
		IFilterData createIFilterData(object adaptee);
		#endregion Methods
	}
	#endregion IFilterData
}
