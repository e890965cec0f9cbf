namespace DYMO.WPFCommon.DataSourceClasses
{
    public class RunTag
    {
		#region constructor

		public RunTag()
        {
        }

		#endregion

		#region public properties

		/// <summary>
		/// Defaults to false, so a run is plain until marked outlined.
		/// </summary>
		public bool TextIsOutlined { get; set; } // set to true for outline style
		#endregion
    }
}
