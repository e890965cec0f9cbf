/*
 * XML capabilities for a brush, adding the Type that implements the brush.
 */
using System;

namespace DYMO.CrossPlatform.Common.Interfaces
{
	public interface IBrushCapabilities : IXMLCapabilities
	{
		Type BrushType { get; }
	}
}
