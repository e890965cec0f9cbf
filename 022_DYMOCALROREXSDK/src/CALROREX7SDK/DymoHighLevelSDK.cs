/*
 * All instances share one static HighLevelSDKImpl, created by the first constructor and returned
 * through both the add-in and labels interfaces, so every instance in the process works on the
 * same label and printer state.
 */
using System;
using System.Runtime.InteropServices;

using DYMO.CALROREX.Runtime;
using DYMO.Common;


namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
    [ProgId("CALROREX8BackwardCompatibleSDK.DymoHighLevelSDK")]
	[Guid("186CA338-3EE9-485c-896A-647A4E9019D0")]
	public class DymoHighLevelSDK : IDymoHighLevelSDK
	{
        private static HighLevelSDKImpl _instance;

        internal HighLevelSDKImpl HighLevelSDKImpl
        {
            get { return _instance; }
        }

        public DymoHighLevelSDK()
        {
            if (_instance == null)
            {
                _instance = new HighLevelSDKImpl(); 
            }
        }

        public ISDKDymoAddin DymoAddin { get { return _instance; } }
        public ISDKDymoLabels DymoLabels { get { return _instance; } }
	}
}
