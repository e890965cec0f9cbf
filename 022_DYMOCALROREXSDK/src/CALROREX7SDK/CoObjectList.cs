/*
 * Presents the base Int32 enumeration as the SDK object list without adding behavior.
 */
using System.Collections;
using System.Collections.Generic;

namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
    internal class CoObjectList : CoEnumInt32Impl, ISDKObjectList, System.Collections.IEnumerable
    {
        public CoObjectList()
            : base()
        {

        }
    }
}
