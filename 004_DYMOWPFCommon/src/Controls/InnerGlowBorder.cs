using System.Windows.Controls;

namespace DYMO.WPFCommon.Controls
{
	/// <summary>
	/// A border drawn by its template (BorderTemplates.xaml), around its content.
	/// </summary>
	public class InnerGlowBorder : ContentControl
	{
	}
}
