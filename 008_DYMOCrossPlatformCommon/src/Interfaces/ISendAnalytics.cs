/*
 * Sends print analytics by tracking a DYMOPrintAnalytics event.
 */
using DYMO.CrossPlatform.Common.Helpers;

namespace DYMO.CrossPlatform.Common.Interfaces
{
	public interface ISendAnalytics
	{
		void TrackEvent( DYMOPrintAnalytics analytics );		
	}
}
