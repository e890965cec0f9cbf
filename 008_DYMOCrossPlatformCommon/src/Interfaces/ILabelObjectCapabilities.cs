/*
 * XML capabilities for a label object, adding its display name, implementing Type, icon name and
 * ordering index.
 */
using System;

namespace DYMO.CrossPlatform.Common.Interfaces
{
	public interface ILabelObjectCapabilities : IXMLCapabilities 
	{
		string DisplayName { get; }		
		Type LabelObjectType { get; }	
		string IconName { get; }	
		int OrderIndex { get; }
	}
}
