using System.Collections;
using System.ComponentModel;

namespace DYMO.WPFCommon.HelperClasses
{
	#region IGridViewComparer
	/// <summary>
	/// IGridViewComparer
	/// </summary>
	public interface IGridViewComparer : IComparer
	{
		#region Properties
		/// <summary>
		/// PropertyName
		/// </summary>
		string PropertyName { get; set; }
		
		/// <summary>
		/// Direction
		/// </summary>
		ListSortDirection Direction { get; set; }
		#endregion Properties
	}
	#endregion IGridViewComparer
}
