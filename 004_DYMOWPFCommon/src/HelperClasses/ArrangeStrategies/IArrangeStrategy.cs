using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.Controls;

namespace DYMO.WPFCommon.HelperClasses.ArrangeStrategies
{
	#region IArrangeStrategy
	/// <summary>
	/// IArrangeStrategy
	/// </summary>
	public interface IArrangeStrategy
	{
		#region Methods
		/// <summary>
		/// CanArrange
		/// </summary>
		bool CanArrange(ELabelObjectArrangeType param, EditObjectFrameList frameList);
		
		/// <summary>
		/// Arrange
		/// </summary>
		void Arrange(DieCutLabel label, LabelObject toArrange, ELabelObjectArrangeType type);
		#endregion Methods
	}
	#endregion IArrangeStrategy
}
