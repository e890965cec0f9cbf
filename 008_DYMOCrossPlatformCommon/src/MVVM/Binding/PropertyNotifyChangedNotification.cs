/*
 * Turns PropertyChanged events for one named property of an INotifyPropertyChanged host into
 * OnValueChanged raises. It subscribes in the constructor and unsubscribes in Dispose; until
 * Dispose, the host's event holds a reference to this object.
 */
using DYMO.CrossPlatform.Common.MVVM.Binding;
using System;
using System.ComponentModel;

namespace DYMO.CrossPlatform.Common.MVVM.Binding
{
    public class PropertyNotifyChangedNotification : IPropertyChangedNotification, IDisposable
    {
        protected INotifyPropertyChanged Host
        {
            get;
            set;
        }

        protected string PropertyName
        {
            get;
            set;
        }

        public PropertyNotifyChangedNotification(INotifyPropertyChanged host, string propName)
        {
            Host = host;
            PropertyName = propName;

            RegisterEvents();
        }

        private void RegisterEvents()
        {
            Host.PropertyChanged += Host_PropertyChanged;
        }

        private void UnRegisterEvents()
        {
            Host.PropertyChanged -= Host_PropertyChanged;
        }

        private void Host_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Exact, case-sensitive match, so an event raised with a null or empty name, which
            // INotifyPropertyChanged uses for all properties, is ignored unless PropertyName holds
            // that same value.
            if (e.PropertyName == PropertyName)
            {
                if (OnValueChanged != null)
                    OnValueChanged(Host, EventArgs.Empty);
            }
        }

        #region IPropertyChangedNotification
        public event EventHandler OnValueChanged;
        #endregion

        #region IDisposable Support
        public void Dispose()
        {
            UnRegisterEvents();
        }
        #endregion
    }
}
