using DYMO.CALROREX.MappingControls;

namespace DYMO.WPFCommon.Controls.BarcodeStrategies
{
	#region MappingsLoadedHandler
	/// <summary>
	/// MappingsLoadedHandler
	/// </summary>
	public delegate void MappingsLoadedHandler(MapEditBox box);
	#endregion MappingsLoadedHandler
}
