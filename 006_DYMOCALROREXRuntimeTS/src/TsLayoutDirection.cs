/*
 * Three layout directions; LeftToRight is first and is the default value.
 */
namespace DYMO.CALROREX.Runtime.TS
{
	public enum TsLayoutDirection
	{
		LeftToRight,
		Mirrored,
		Vertical
	}


}
