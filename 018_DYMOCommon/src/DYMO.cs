/*
 * Declares a combinable market-region flag set and a disposable contract that also exposes
 * Disposing and Disposed events.
 */
using System;

namespace DYMO.Common
{
    [Flags]
    public enum MarketRegion : int
    {
        None = 0x0,
        America = 1 << 0,
        EMEA = 1 << 1,
        Australia = 1 << 2,
        US = 1 << 3,
        China = 1 << 4,
        /// <summary>
        /// All sets the low 28 bits, covering every defined region.
        /// </summary>
        All = 0x0FFFFFFF
    }

    public interface IEventedDisposable : IDisposable
    {
        event EventHandler<EventArgs> Disposing;
        event EventHandler<EventArgs> Disposed;
    }
}
