using DYMO.CrossPlatform.Common.Enums;

namespace DYMO.LabelAPI.Interfaces
{
	/// <summary>
	/// Nicety so we can just use a tuple... these are really properties of the Label object
	/// but we want to punt so
	/// </summary>
	public interface IPaperInfo
	{
		/// <summary>
		/// this is usually the smaller of the two dimensions
		/// </summary>
		float Width { get; }

		/// <summary>
		/// The friendly name... usually something including the dimensions of the Label
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Returns the Margins for the paper type
		/// </summary>
		ILabelMargin Margins { get; }

		/// <summary>
		/// The platform that this specific material adheres to
		/// </summary>
		EPaperPlatform Platform { get; }

		/// <summary>
		/// What orientation is the stock usually oriented
		/// </summary>
		ELabelOrientation DefaultOrientation { get; }
	}
}
