/*
 * XML capabilities for a layout manager, adding the Type that implements the manager.
 */
using System;

namespace DYMO.CrossPlatform.Common.Interfaces
{
	public interface ILayoutManagerCapabilities : IXMLCapabilities
	{
		Type ManagerType { get; }
	}
}
