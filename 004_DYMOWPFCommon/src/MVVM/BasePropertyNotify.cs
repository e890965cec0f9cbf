using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using DYMO.Common;

namespace DYMO.WPFCommon.MVVM
{
    /// <summary>
    /// This class serves as a base class that implements INotifyPropertyChange.
    /// If you need to implement this interface for your ViewModel then we recommend
    /// that you derive your ViewModel from this base class instead
    /// </summary>
    public class BasePropertyNotify : INotifyPropertyChanged
    {
        private PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// Every handler currently subscribed is recorded here so ClearPropertyChangedHandlers can detach
        /// listeners it cannot otherwise enumerate.
        /// </summary>
        private List<PropertyChangedEventHandler> _handlers = new List<PropertyChangedEventHandler>();

        /// <summary>
        /// This event is raised when the value of a property changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                lock (this)
                {
                    _handlers.Add(value);
                    _propertyChanged += value;
                }
            }

            remove
            {
                lock (this)
                {
                    // One recorded entry is dropped along with the delegate so the list tracks
                    // only current subscriptions.
                    _handlers.Remove(value);
                    _propertyChanged -= value;
                }
            }
        }

        /// <summary>
        /// This method raises the PropertyChanged event for the specified property
        /// </summary>
        /// <param name="PropertyName"></param>
        protected void OnPropertyChanged([CallerMemberName] string PropertyName = null)
        {
            // With no subscribers the delegate is null and nothing is raised.
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(PropertyName));
            }
        }

        /// <summary>
        /// This is an overloaded method that allows you to pass in a lambda expression as a parameter
        /// so that you can raise the PropertyChanged for the specified property.<para/>
        /// E.g. C#: &#32;base.OnPropertyChanged(() => Property);<para/>
        /// E.g. VB: &#32;MyBase.OnPropertyChanged(Function() Property)
        /// <para></para><para></para>
        /// <inheritdoc cref="OnPropertyChanged(string)"/>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="property"></param>
        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            OnPropertyChanged(Tools.GetMemberName(property));
        }

        /// <summary>
        /// This method checks if the specified property that is being called, is actually valid
        /// </summary>
        /// <param name="propertyName"></param>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName)
        {
            // A name passes if it is a public property or, failing that, a non-public instance
            // property; only then is an exception thrown.
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                var propInfo = this.GetType().GetProperties(BindingFlags.Instance | BindingFlags.NonPublic)
                    .FirstOrDefault(a => a.Name == propertyName);

                if (propInfo == null)
                {
                    var msg = "Invalid property name: " + propertyName;
                    throw new ArgumentException(msg);
                }
            }
        }

        /// <summary>
        /// This method clears all property changed event handlers
        /// </summary>
        public void ClearPropertyChangedHandlers()
        {
            // Goes through the event's remove accessor so each removal takes the same lock as
            // subscription.
            foreach (var eventHandler in _handlers.ToList())
            {
                this.PropertyChanged -= eventHandler;
            }
            // Emptied after the loop, since clearing while iterating would break the enumeration.
            _handlers.Clear();
        }

    }
}
