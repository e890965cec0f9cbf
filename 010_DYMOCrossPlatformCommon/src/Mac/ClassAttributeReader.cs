/*
 * Looks up the DYMOExport attribute on a given type by reflection and returns the first match, or
 * null when the type carries none.
 */
using System;
using System.Linq;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.CrossPlatform.Common.Mac
{
	public class ClassAttributeReader : IClassAttributeReader<DYMOExportAttribute>
	{
		public DYMOExportAttribute GetAttribute(Type classWithAttributes)
		{
			// Passing true makes the lookup include attributes inherited from base classes.
			var oAttributes = classWithAttributes.GetCustomAttributes(typeof(DYMOExportAttribute), true)
			                                     .Cast<DYMOExportAttribute>();

			return (null != oAttributes && oAttributes.Count() > 0 ? oAttributes.First() : null);
		}
	}
}
