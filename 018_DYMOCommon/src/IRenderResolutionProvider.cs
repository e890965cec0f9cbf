/*
 * Exposes a readable and writable render resolution that may be null.
 */
using System;

namespace DYMO.Common
{
	public interface IRenderResolutionProvider
	{
		Nullable<Resolution> RenderResolution
		{
			get;
			set;
		}
	}
}
