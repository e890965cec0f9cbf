namespace DYMO.WPFCommon.Controls
{
	#region Unit
	/// <summary>
	/// Measuremenet units
	/// </summary>
	public enum Unit
	{
		/// <summary>
		/// Centimeter
		/// </summary>
		Cm,

		/// <summary>
		/// Inch
		/// </summary>
		Inch
	}
	#endregion Unit
}
