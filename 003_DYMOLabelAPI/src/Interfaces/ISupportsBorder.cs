/*
 * Border settings shared by labels and label objects: whether a border shows, its thickness, its
 * brush, and its dash pattern.
 */
using DYMO.CrossPlatform.Common.Enums;

namespace DYMO.LabelAPI.Interfaces
{
	public interface ISupportsBorder
	{
		bool ShowBorder { get; set; }

		float BorderThickness { get; set; }

		IDYMOBrush BorderColor { get; set; }

		EDashPattern BorderStyle { get; set; }
	}
}
