/*
 * Base for bindable objects: subclasses call NotifyPropertyChanged with a property name to raise
 * PropertyChanged, which does nothing when no handler is attached.
 */
using System.ComponentModel;

namespace DrameMex
{
    /// <summary>
    /// Notifier base class implementing INotifyPropertyChanged interface
    /// </summary>
    public class NotifyBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }        
    }
}
