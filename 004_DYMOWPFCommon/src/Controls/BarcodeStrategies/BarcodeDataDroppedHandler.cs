using DYMO.WPFCommon.DataSourceClasses;
using DYMO.CALROREX.MappingControls;

namespace DYMO.WPFCommon.Controls.BarcodeStrategies
{
	#region BarcodeDataDroppedHandler
	/// <summary>
	/// BarcodeDataDroppedHandler
	/// </summary>
	public delegate void BarcodeDataDroppedHandler(StaticElement element);
	#endregion BarcodeDataDroppedHandler
}
