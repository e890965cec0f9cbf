using System;

using DYMO.WPFCommon.HelperClasses;

namespace DYMO.WPFCommon.Controls
{
	/// <summary>
	/// Fixes the item data to String; every member comes from ItemDescriptor.
	/// </summary>
	public class CableTypeDescriptor : ItemDescriptor<String>
	{
        // ** Class Body Empty on Purpose **
	}	
}
