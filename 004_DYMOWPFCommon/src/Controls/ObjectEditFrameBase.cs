/*
 * Abstract WPF control base that registers four bubbling routed events and exposes each as a CLR
 * event. The event add and remove accessors forward to AddHandler and RemoveHandler, so a handler
 * attached on an ancestor element receives these events as they bubble up from any derived frame.
 * Nothing in this class raises them.
 */
using System.Windows;
using System.Windows.Controls;
using DYMO.Common;

namespace DYMO.WPFCommon.Controls
{
	public abstract class ObjectEditFrameBase : Control
	{
		#region Constructors

		static ObjectEditFrameBase()
		{
			// Registration runs once per type, before any static field is read, so every field is
			// set before an instance subscribes; registering the same name and owner again would
			// throw.
			ObjectFrameChangedEvent = EventManager.RegisterRoutedEvent(
				"ObjectFrameChanged", RoutingStrategy.Bubble, typeof( ObjectEditEventHandler ),
				typeof( ObjectEditFrameBase ) );

			OnObjectManipulateEvent = EventManager.RegisterRoutedEvent(
				"OnObjectManipulate", RoutingStrategy.Bubble, typeof( ObjectManipulateEventHandler ),
				typeof( ObjectEditFrameBase ) );

			OnObjectFrameSelectionChangedEvent = EventManager.RegisterRoutedEvent(
				"OnObjectFrameSelectionChanged", RoutingStrategy.Bubble, typeof( ObjectSelectionChangedEventHandler ),
				typeof( ObjectEditFrameBase ) );

			OnObjectFrameIsSelectedChangedEvent = EventManager.RegisterRoutedEvent(
				"OnObjectFrameIsSelectedChanged", RoutingStrategy.Bubble, typeof( ObjectFrameIsSelectedChangedEventHandler ),
				typeof( ObjectEditFrameBase ) );
		}

		/// <summary>
		/// Protected, so only subclasses can construct a frame.
		/// </summary>
		protected ObjectEditFrameBase()
		{	
		}

		#endregion Constructors

		#region Events

		public static readonly RoutedEvent ObjectFrameChangedEvent;

		public event ObjectEditEventHandler OnObjectFrameChanged
		{
			// The handler is kept in this element's routed-event store, not in a delegate field.
			add { AddHandler( ObjectFrameChangedEvent, value ); }
			remove { RemoveHandler( ObjectFrameChangedEvent, value ); }
		}

		public static readonly RoutedEvent OnObjectManipulateEvent;
		public event ObjectManipulateEventHandler OnObjectManipulate
		{
			add { AddHandler(OnObjectManipulateEvent, value); }
			remove { RemoveHandler(OnObjectManipulateEvent, value); }
		}

		public static readonly RoutedEvent OnObjectFrameSelectionChangedEvent;

		public event ObjectSelectionChangedEventHandler OnObjectFrameSelectionChanged
		{
			add { AddHandler(OnObjectFrameSelectionChangedEvent, value); }
			remove { RemoveHandler(OnObjectFrameSelectionChangedEvent, value); }
		}

		public static readonly RoutedEvent OnObjectFrameIsSelectedChangedEvent;

		public event ObjectFrameIsSelectedChangedEventHandler OnObjectFrameIsSelectedChanged
		{
			add { AddHandler(OnObjectFrameIsSelectedChangedEvent, value); }
			remove { RemoveHandler(OnObjectFrameIsSelectedChangedEvent, value); }
		}

		#endregion Events
	}
}
