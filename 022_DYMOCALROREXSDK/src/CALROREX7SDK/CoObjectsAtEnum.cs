/*
 * Presents the base Int32 enumeration as the SDK objects-at enumerator, adding no behavior.
 */
using System.Collections;
using System.Collections.Generic;


namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
    internal class CoObjectsAtEnum : CoEnumInt32Impl, ISDKObjectsAtEnum, System.Collections.IEnumerable
    {
        public CoObjectsAtEnum()
            : base()
        {

        }
    }
}
