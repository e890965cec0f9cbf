using System;
using System.Collections.Generic;

namespace DYMO.WPFCommon.HelperClasses
{
	/// <summary>
	/// Builds the selection items of a formatting bar list from an enum.
	/// </summary>
	public static class ItemDescriptorList
	{
		/// <summary>
		/// One item per value of the enum T, whose numeric value is a line thickness in points,
		/// each drawn as a line of that thickness.
		/// </summary>
		public static List<ItemDescriptor<T>> DrawLineGetListOfDescripter<T>() where T : struct
		{
			List<ItemDescriptor<T>> result = new List<ItemDescriptor<T>>();
			foreach (T value in Enum.GetValues(typeof(T)))
			{
				double points = Convert.ToDouble(value);
				result.Add(new ItemDescriptor<T> { Data = value, Header = points + " pt", SThickness = points });
			}
			return result;
		}
	}
}
