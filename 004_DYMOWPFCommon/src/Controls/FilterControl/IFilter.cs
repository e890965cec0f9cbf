/*
 * Contract for one filter: header and property name, a view over its criteria, a settable enabled
 * flag and a two-value equality test.
 */
using System.ComponentModel;

namespace DYMO.WPFCommon.Controls.FilterControl
{
	#region IFilter
	/// <summary>
	/// IFilter
	/// </summary>
	public interface IFilter: INotifyPropertyChanged
	{
		#region Properties
		string PropertyHeader { get; }
		string PropertyName { get; }
		ICollectionView Criteria { get; }
		bool IsEnabled { get; set; }
		#endregion Properties
		
		#region Methods
		bool AreEqual(object p1, object p2);
		#endregion Methods
	}
	#endregion IFilter
}
