/*
 * Serves the label-engine interface from one static LowLevelSDKImpl. The first construction builds
 * it from the shared high-level implementation, so both SDK objects act on the same current label
 * and printer.
 */
using System.Runtime.InteropServices;

namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
    [ProgId("CALROREX8BackwardCompatibleSDK.DymoLowLevelSDK")]
	[Guid("02305AB2-5682-4ae8-BF88-4681A62ED55C")]
	public class DymoLowLevelSDK : IDymoLowLevelSDK
	{
        private static LowLevelSDKImpl _instance;

        public DymoLowLevelSDK()
        {
            if (_instance == null)
            {
                DymoHighLevelSDK hlSDK = new DymoHighLevelSDK();
                _instance = new LowLevelSDKImpl(hlSDK.HighLevelSDKImpl);
            }
        }

        public ISDKLabelEngine LabelEngine { get { return _instance; } }
	}
}
