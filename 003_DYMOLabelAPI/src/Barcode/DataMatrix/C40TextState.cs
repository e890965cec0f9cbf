/*
 * Mutable pair of a shift value and an upper-shift flag, copied on assignment.
 */
namespace DYMO.LabelAPI.Barcode.DataMatrix
{
	internal struct C40TextState
	{
		internal int Shift { get; set; }
		internal bool UpperShift { get; set; }
	}
}
