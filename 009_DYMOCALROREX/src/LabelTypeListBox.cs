using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Represents a selectable item in a Label Type ListBox.
    /// </summary>
    public class LabelTypeListBoxItem : ListBoxItem
    {
        // Adds MouseClickAndHold Routed Event art the UIElement
        public static readonly RoutedEvent MouseClickAndHoldEvent =
            EventManager.RegisterRoutedEvent("MouseClickAndHold", RoutingStrategy.Bubble,
                typeof(RoutedEventHandler), typeof(LabelTypeListBoxItem));

        // Adds MouseClick Routed Event art the UIElement
        public static readonly RoutedEvent MouseClickEvent =
            EventManager.RegisterRoutedEvent("MouseClick", RoutingStrategy.Bubble,
                typeof(MouseButtonEventHandler), typeof(LabelTypeListBoxItem));

        /// <summary>
        /// These System.Threading timers call back on thread-pool threads. That is why the
        /// callbacks marshal to the UI thread through the Dispatcher.
        /// </summary>
        protected Timer clickAndHoldTimer;
        protected Timer clickTimer;
        protected bool bIsMouseDown = false;
        MouseButtonEventArgs argsMouseClick = null;

        /// <summary>
        /// An event raised when the mouse button is clicked and held
        /// </summary>
        public event RoutedEventHandler MouseClickAndHold
        {
            add { AddHandler(MouseClickAndHoldEvent, value); }
            remove { RemoveHandler(MouseClickAndHoldEvent, value); }
        }

        /// <summary>
        /// An event raised when the mouse button is clicked
        /// </summary>
        public event MouseButtonEventHandler MouseClick
        {
            add { AddHandler(MouseClickEvent, value); }
            remove { RemoveHandler(MouseClickEvent, value); }
        }

        /// <summary>
        /// Constructs an instance of DYMO.CALROREX.LabelTypeListBoxItem
        /// </summary>
        public LabelTypeListBoxItem()
        {
            // initializes Mouse Down and Up timers to raise Mouse Click and HOld Event on timeout
            clickAndHoldTimer = new Timer(new TimerCallback(ClickAndHoldTimerCallback));
            // A Timer built with only a callback starts disabled; it is armed later by Change.
            clickTimer = new Timer(new TimerCallback(ClickTimerCallback));
        }

        private delegate void RaiseMouseEvent();

        /// <summary>
        /// Raises the MouseClickAndHold routed event.
        /// </summary>
        void RaiseMouseClickAndHold()
        {
            RaiseEvent(new RoutedEventArgs(MouseClickAndHoldEvent, this));
        }

        /// <summary>
        /// Raises the MouseClick routed event.
        /// </summary>
        void RaiseMouseClick()
        {
            // Null until the first button release has stored arguments, so a click callback that
            // fires early raises nothing.
            if (argsMouseClick != null)
                RaiseEvent(argsMouseClick);
        }

        /// <summary>
        /// Timer callback thread function invokes RaiseMouseClickAndHold() mathod
        /// via asynchronous message on window UI thread.
        /// </summary>
        /// <param name="state">timer state</param>
        void ClickAndHoldTimerCallback(object state)
        {
            // RaiseEvent must run on the element's UI thread, so the call is queued instead of
            // made here.
            Dispatcher.BeginInvoke(
                DispatcherPriority.Normal, new RaiseMouseEvent(RaiseMouseClickAndHold));              
        }

        /// <summary>
        /// Timer callback thread function invokes RaiseMouseClick() mathod
        /// via asynchronous message on window UI thread.
        /// </summary>
        /// <param name="state">timer state</param>
        void ClickTimerCallback(object state)
        {
            Dispatcher.BeginInvoke(
                DispatcherPriority.Normal, new RaiseMouseEvent(RaiseMouseClick));
        }

        /// <summary>
        /// Mouse Left Button down override handler initializes internal state
        /// variable for Mouse Down/Up event sequence, and initializes Mouse Click and Hold
        /// timer with 250ms timeout 
        /// </summary>
        /// <param name="e">Event aggs</param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {      
            // set Down flag for detecting Up events after Mouse Down
            base.OnMouseLeftButtonDown(e);
            // Records that the press happened on this item, so the matching release is not
            // replayed as a press.
            bIsMouseDown = true;

            // start MouseDown processing
            clickAndHoldTimer.Change(250, 0);
        }

        /// <summary>
        /// Mouse Left Button Up override handler checks for Mouse Down flag, enqueues new
        /// event if Mouse Down flag is not set, and initiates processing for Mouse Click event
        /// </summary>
        /// <param name="e">Event aggs</param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // stop MouseDown processing
            clickAndHoldTimer.Change(-1, 0);

            // validate Mouse Down flag, fire event if it's set to false
            if (!bIsMouseDown)
            {
               // A release with no press seen since the last release is replayed as a press, so
               // the base ListBoxItem still selects the item.
               base.OnMouseLeftButtonDown(e);
            }
            
            base.OnMouseLeftButtonUp(e);
            bIsMouseDown = false;

            // prepare Mouse Button event agrs          
            argsMouseClick = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, MouseButton.Left);
            argsMouseClick.RoutedEvent = MouseClickEvent;
            argsMouseClick.Source = this;

            // start MouseClick processing
            clickTimer.Change(10, 0);
        }        
    }

    /// <summary>
    /// Represents a virtualized collection of DYMO.CALROREX.LabelTypeListBoxItem. 
    /// Only the visible portion of the control and some additional number of off-screen items are
    /// allocated in memory.
    /// </summary>
    public class LabelTypeListBox : ListBox
    {
        /// <summary>
        /// Provides DYMO.CALROREX.LabelTypeListBoxItem to list box.
        /// </summary>
        /// <returns>LabelTypeListBoxItem</returns>
        protected override DependencyObject GetContainerForItemOverride()
        {
            // Every generated container is the custom item, so each entry raises MouseClick and
            // MouseClickAndHold.
            return new LabelTypeListBoxItem();
        }
    }
}
