/*
 * Contract for a cloneable map element: its kind (StaticElement or StaticEOL) and the data mapping
 * item it holds.
 */
using System;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.DataSourceClasses
{
	#region MapElementType
	/// <summary>
	/// MapElementType
	/// </summary>
	public enum MapElementType
	{
		StaticElement,
		StaticEOL
	}
	#endregion MapElementType

	#region IMapElement
	/// <summary>
	/// IMapElement
	/// </summary>
	public interface IMapElement: ICloneable
	{
		#region Properties
		MapElementType ElementType { get; }
		DataMappingItem MappingItem { get; }
		#endregion Properties
	}
	#endregion IMapElement
}
