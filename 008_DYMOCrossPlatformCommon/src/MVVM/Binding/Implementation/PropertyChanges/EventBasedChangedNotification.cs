/*
 * Turns any named event on a host object into an IPropertyChangedNotification, forwarding each
 * raise through OnValueChanged with this object, not the host, as sender.
 */
using System;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.PropertyChanges
{
    public class EventBasedChangedNotification : BaseEventBasedBinding, IPropertyChangedNotification, IDisposable
    {
        protected Delegate _eventHandlerDelegate;

        public EventBasedChangedNotification(object host, string eventName) : base(host, eventName)
        {
        }

        protected override Delegate EventHandlerDelegate
        {
            get
            {
                if (_eventHandlerDelegate == null)
                {
                    Type eventHandlerType = EventInfo.EventHandlerType;
                    // Cached so the base class adds and removes the same delegate; the bind
                    // ignores case and throws when the event's delegate type does not fit
                    // EventHandler's signature.
                    _eventHandlerDelegate = Delegate.CreateDelegate(eventHandlerType, this, "EventHandler", true);
                }

                return _eventHandlerDelegate;
            }
        }

        private void EventHandler(object sender, EventArgs args)
        {
            if (OnValueChanged != null)
            {
                OnValueChanged(this, args);
            }
        }

        #region IPropertyChangedNotification
        public event EventHandler OnValueChanged;
        #endregion
    }
}
