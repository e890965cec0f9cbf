/*
 * Attaches a handler, supplied by a derived class, to a named event on a host object through
 * reflection, and detaches that handler in Dispose.
 */
using System;
using System.Reflection;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.PropertyChanges
{
    public abstract class BaseEventBasedBinding
    {
        protected object Host
        {
            get;
            set;
        }

        protected string EventName
        {
            get;
            set;
        }

        protected EventInfo EventInfo
        {
            get;
            set;
        }

        protected abstract Delegate EventHandlerDelegate
        {
            get;
        }

        public BaseEventBasedBinding(object host, string eventName)
        {
            Host = host;
            EventName = eventName;
            EventInfo = Host.GetType().GetEvent(eventName);
            // EventInfo is set first because derived getters read its handler type; if the host
            // has no public event of that name, GetEvent returned null and this line throws.
            EventInfo.AddEventHandler(Host, EventHandlerDelegate);
        }

        #region IDisposable Support
        public void Dispose()
        {
            EventInfo.RemoveEventHandler(Host, EventHandlerDelegate);
        }
        #endregion
    }
}
