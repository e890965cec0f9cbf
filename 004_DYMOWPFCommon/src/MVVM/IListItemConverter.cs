namespace DYMO.WPFCommon.MVVM
{
	#region IListItemConverter
	/// <summary>
	/// IListItemConverter
	/// </summary>
	public interface IListItemConverter
	{
		#region Methods
		/// <summary>
		/// Convert
		/// </summary>
		object Convert(object masterListItem);
		
		/// <summary>
		/// ConvertBack
		/// </summary>
		object ConvertBack(object targetListItem);
		#endregion Methods
	}
	#endregion IListItemConverter
}
