/*
 * Gathers display names for the die-cut label types that the given printers support, adding a
 * landscape and then a portrait name for each type.
 */
using System.Collections;
using System.Collections.Generic;


using DYMO.Common;
using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
    internal class CoLabelList : CoEnumStringImpl, ISDKLabelList, System.Collections.IEnumerable
    {
        internal CoLabelList( Printers printers )
        {
            LabelTypes ltypes = new LabelTypes( printers );

            foreach ( LabelType lt in ltypes.Types )
            {
                // Label types whose info is not die-cut add nothing, so the list may be empty.
                if ( lt.LabelInfo.Info is DieCutLabelInfo )
                {
                    _list.Add( CALROREX7LabelType.GetUserFriendlyName( lt, PaperOrientation.Landscape ) );
                    _list.Add( CALROREX7LabelType.GetUserFriendlyName( lt, PaperOrientation.Portrait ) );
                }
            }
        }
    }
}
