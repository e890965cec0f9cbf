using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace DYMO.CrossPlatform.Common.MVVM
{
    /// <summary>
    /// Base implementation of INotifyPropertyChanged for view models.
    /// </summary>
    /// <remarks>
    /// <code>
    /// Example in View Model:
    /// public string Directions
    /// {
    ///     get { return _directions; }
    ///     set 
    ///     { 
    ///          SetField(ref _directions, value, "Directions");
    ///     }
    /// }
    /// </code>
    /// </remarks>
    public class BasePropertyNotify : INotifyPropertyChanged
    {
        private PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// Records every subscriber so ClearPropertyChangedHandlers can detach them. The remove
        /// accessor drops the matching entry from this list.
        /// </summary>
        private List<PropertyChangedEventHandler> _handlers = new List<PropertyChangedEventHandler>();

        public BasePropertyNotify()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                _handlers.Add(value);
                _propertyChanged += value;
            }
            remove
            {
                _handlers.Remove(value);
                _propertyChanged -= value;
            }
        }


        /// <summary>
        /// Returns false and raises nothing when the value is equal under
        /// EqualityComparer&lt;T&gt;.Default. propertyName defaults to the calling member's name.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }


        /// <summary>
        /// Raises the PropertyChanged event for the given property.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string PropertyName = null)
        {
            // Copied to a local so an unsubscribe between the null check and the call cannot leave
            // a null delegate.
            PropertyChangedEventHandler handler = _propertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(PropertyName));
        }

        /// <summary>
        /// Raises one event per name, in order. An empty array raises nothing.
        /// </summary>
        protected void OnMultiPropertyChanged(params string[] properties)
        {
            foreach (string prop in properties)
            {
                OnPropertyChanged(prop);
            }
        }

        /// <summary>
        /// Verifies in debug builds that the given name is a property of this object.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName)
        {
            // Verify that the property name matches a real 
            // property on this object.
            if (GetType().GetRuntimeProperties().SingleOrDefault(a=>a.Name==propertyName) == null)
                throw new ArgumentException("Invalid property name: " + propertyName);
        }

        /// <summary>
        /// Removing a handler that was already unsubscribed has no effect. A handler added twice is
        /// recorded twice and removed twice.
        /// </summary>
        public void ClearPropertyChangedHandlers()
        {
            foreach (PropertyChangedEventHandler pc in _handlers)
            {
                _propertyChanged -= pc;
            }
            _handlers.Clear();
        }
    }
}
