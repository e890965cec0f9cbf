/*
 * Exposes the Type that holds metadata for the implementer.
 */
using System;

namespace DYMO.CrossPlatform.Common.Interfaces
{
	public interface IMetadataType
	{
		Type MetadataType { get; }
	}
}
