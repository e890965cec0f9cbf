/*
 * Turns any named event on a host object into an ICommandInitiated notification, forwarding each
 * raise through OnCommandInitiated with this object as sender.
 */
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.PropertyChanges;
using System;
using System.Reflection;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.CommandInitiators
{
    public class EventBasedCommandInitiated : BaseEventBasedBinding, ICommandInitiated, IDisposable
    {
        protected Delegate _eventHandlerDelegate;

        public EventBasedCommandInitiated(object host, string eventName) : base(host, eventName)
        {
        }

        protected override Delegate EventHandlerDelegate
        {
            get
            {
                if (_eventHandlerDelegate == null)
                {
                    Type eventHandlerType = EventInfo.EventHandlerType;
                    // Built once and cached because the base constructor adds this delegate and
                    // Dispose removes it; the bind ignores case and throws if the event's delegate
                    // type cannot bind to EventHandler.
                    _eventHandlerDelegate = Delegate.CreateDelegate(eventHandlerType, this, "EventHandler", true);
                }

                return _eventHandlerDelegate;
            }
        }

        private void EventHandler(object sender, EventArgs args)
        {
            if(OnCommandInitiated != null)
            {
                OnCommandInitiated(this, args);
            }
        }

        #region ICommandInitiated 
        public event EventHandler OnCommandInitiated;
        #endregion
    }
}
