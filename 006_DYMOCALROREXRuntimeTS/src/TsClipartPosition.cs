/*
 * Clipart sits at the label's leader or trailer end, with display names localized from
 * RuntimeTSResources.
 */
using DYMO.Common;
using DYMO.CALROREX.Runtime.TS.Resources;

namespace DYMO.CALROREX.Runtime.TS
{
	public enum TsClipartPosition
	{
        [LocalizedDescription(typeof(RuntimeTSResources), "TsClipartPosition_Leader")]
		Leader,
        [LocalizedDescription(typeof(RuntimeTSResources), "TsClipartPosition_Trailer")]
		Trailer
	}

}
