/*
 * Carries the kind of dimension change to handlers of a dimension-changed event.
 */
namespace DYMO.CALROREX.Runtime
{
    using System;
    

	public class DimensionChangedEventArgs : EventArgs
    {
		public DimensionChangedEventArgs(DimensionChangeType type)
		{
			Type = type;
		}

		public DimensionChangeType Type { get; set; }
	}
}
