using System;
using System.Reflection;

namespace DYMO.CrossPlatform.Common.Helpers
{
	public static class ResourceHelper
	{
		/// <summary>
		/// Returns the string of a resource class (the static property named resourceName),
		/// or resourceName itself when the class has no such string.
		/// </summary>
		public static string GetResourceLookup(Type resourceType, string resourceName)
		{
			PropertyInfo property = resourceType?.GetProperty(resourceName ?? string.Empty, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if (property != null && property.PropertyType == typeof(string))
			{
				return (string)property.GetValue(null, null);
			}
			return resourceName;
		}
	}
}
