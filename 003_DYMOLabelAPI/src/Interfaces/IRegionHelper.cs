/*
 * Contract that reports the current region, a geographic name, and whether the region is the US.
 */
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Enums;
using Resources = DYMO.LabelAPI.Resources.Resource_en;

namespace DYMO.LabelAPI.Interfaces
{
	public interface IRegionHelper
	{
		EDYMO_Region Region { get; }
		string GeoName { get;}
		bool IsRegionUS { get; }
	}
}
