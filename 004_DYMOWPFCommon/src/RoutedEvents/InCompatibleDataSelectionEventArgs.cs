/*
 * Carries a message and an element name along with a WPF routed event; the constructor hands the
 * event to the base class and both strings stay writable afterward.
 */
namespace DYMO.WPFCommon.RoutedEvents
{
    using System.Windows;


    public class InCompatibleDataSelectionEventArgs : RoutedEventArgs
    {
        public InCompatibleDataSelectionEventArgs(RoutedEvent routedEvent, string msg, string elementName) : base(routedEvent)
        {
            this.Message = msg;
            this.ElementName = elementName;
        }

        public string Message
        {
            get;
            set;
        }

        public string ElementName
        {
            get;
            set;
        }
    }
}
