/*
 * Weak event manager for an IEventedDisposable's Disposing event: StartListening attaches the base
 * class's DeliverEvent as the handler and StopListening detaches it from the same source.
 */
using System;
using DYMO.Common;

namespace DYMO.WPFCommon.WeakEvent.Managers
{
    public sealed class DisposingEventManager : WeakEventManagerBase<DisposingEventManager, IEventedDisposable>
    {
		protected override void StartListening(IEventedDisposable source)
        {
            source.Disposing += new EventHandler<EventArgs>(DeliverEvent);
        }

        protected override void StopListening(IEventedDisposable source)
        {
            source.Disposing -= new EventHandler<EventArgs>(DeliverEvent);
        }
    }
}
