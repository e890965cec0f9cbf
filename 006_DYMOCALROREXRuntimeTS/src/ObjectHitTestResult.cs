/*
 * Lists the label parts a hit test can report; none is zero.
 */
namespace DYMO.CALROREX.Runtime.TS
{
	/// <summary>
	/// ObjectHitTest result
	/// </summary>
	public enum ObjectHitTestResult
	{
		none = 0,
		label_leader = 1,
		label_trailer = 2,
		text = 3,
		barcode = 4,
        clipart = 5         
	}

}
