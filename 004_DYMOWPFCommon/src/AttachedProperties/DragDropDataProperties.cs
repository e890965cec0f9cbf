/*
 * Attached properties link a source element's mouse events and a target's drag events so typed
 * data moves between them through WPF's DragDrop. Setting a DragHandler hooks the source's preview
 * button-down, which stores the press point, and its preview mouse move, which starts the drag
 * once the pointer has moved far enough. Setting AllowDrop hooks DragOver and Drop on the target,
 * which accept only data stored under the IDragDropData<T> type key. Static fields are separate
 * for each closed generic type, so each T has its own properties and its own data key.
 */
using System.Windows;
using System.Windows.Input;
using DYMO.WPFCommon.HelperClasses.DragDropHelpers;

namespace DYMO.WPFCommon.AttachedProperties
{
	/// <summary>
	/// Drag and drop of T between elements: a source with a DragHandler starts a drag with the
	/// data its handler sets; a target with AllowDrop hands the dropped data to its DropHandler,
	/// and while dragging tells a positionable handler where the pointer is.
	/// </summary>
	public class DragDropDataProperties<T>
	{
		public static readonly DependencyProperty AllowDropProperty = DependencyProperty.RegisterAttached(
			"AllowDrop", typeof(bool), typeof(DragDropDataProperties<T>), new PropertyMetadata(false, OnAllowDropChanged));

		public static readonly DependencyProperty DropHandlerProperty = DependencyProperty.RegisterAttached(
			"DropHandler", typeof(IUseDragData<T>), typeof(DragDropDataProperties<T>));

		public static readonly DependencyProperty DragHandlerProperty = DependencyProperty.RegisterAttached(
			"DragHandler", typeof(ISetDragData<T>), typeof(DragDropDataProperties<T>), new PropertyMetadata(null, OnDragHandlerChanged));

		/// <summary>
		/// Press point per source element, kept only between button-down and the start of a drag;
		/// null means no press is pending.
		/// </summary>
		private static readonly DependencyProperty DragStartProperty = DependencyProperty.RegisterAttached(
			"DragStart", typeof(Point?), typeof(DragDropDataProperties<T>));

		public static bool GetAllowDrop(DependencyObject obj) { return (bool)obj.GetValue(AllowDropProperty); }

		public static void SetAllowDrop(DependencyObject obj, bool value) { obj.SetValue(AllowDropProperty, value); }

		public static IUseDragData<T> GetDropHandler(DependencyObject obj) { return (IUseDragData<T>)obj.GetValue(DropHandlerProperty); }

		public static void SetDropHandler(DependencyObject obj, IUseDragData<T> value) { obj.SetValue(DropHandlerProperty, value); }

		public static ISetDragData<T> GetDragHandler(DependencyObject obj) { return (ISetDragData<T>)obj.GetValue(DragHandlerProperty); }

		public static void SetDragHandler(DependencyObject obj, ISetDragData<T> value) { obj.SetValue(DragHandlerProperty, value); }

		private static void OnAllowDropChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			UIElement element = d as UIElement;
			if (element == null)
				return;
			// Setting UIElement.AllowDrop lets WPF raise drag events on the element. Unhooking
			// before hooking keeps a repeated true from subscribing twice, and false leaves both
			// events unhooked.
			element.AllowDrop = (bool)e.NewValue;
			element.DragOver -= Element_DragOver;
			element.Drop -= Element_Drop;
			if ((bool)e.NewValue)
			{
				element.DragOver += Element_DragOver;
				element.Drop += Element_Drop;
			}
		}

		private static void OnDragHandlerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			UIElement element = d as UIElement;
			if (element == null)
				return;
			// Unhooked first so that replacing one handler with another keeps a single
			// subscription; a null handler leaves the events unhooked.
			element.PreviewMouseLeftButtonDown -= Source_PreviewMouseLeftButtonDown;
			element.PreviewMouseMove -= Source_PreviewMouseMove;
			if (e.NewValue != null)
			{
				element.PreviewMouseLeftButtonDown += Source_PreviewMouseLeftButtonDown;
				element.PreviewMouseMove += Source_PreviewMouseMove;
			}
		}

		private static void Source_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			UIElement source = (UIElement)sender;
			// The preview event still sees the press when a child element handles the ordinary
			// MouseLeftButtonDown.
			source.SetValue(DragStartProperty, e.GetPosition(source));
		}

		private static void Source_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			UIElement source = (UIElement)sender;
			Point? start = (Point?)source.GetValue(DragStartProperty);
			// With no recorded press, for example after the drag has already started, or with the
			// button released, a move starts nothing.
			if (start == null || e.LeftButton != MouseButtonState.Pressed)
				return;
			Vector moved = e.GetPosition(source) - start.Value;
			// The drag starts once either axis reaches the system minimum. If both minimums were
			// 4, a move of (3, -2) waits and a move of (5, 0) starts the drag.
			if (System.Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance
				&& System.Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
				return;
			// Cleared before the drag, so later moves of the same press cannot start a second
			// drag.
			source.ClearValue(DragStartProperty);
			// A handler that returns null cancels the drag.
			IDragDropData<T> data = GetDragHandler(source).SetDragData(source);
			if (data != null)
				DragDrop.DoDragDrop(source, new DataObject(typeof(IDragDropData<T>), data), DragDropEffects.Copy);
		}

		private static void Element_DragOver(object sender, DragEventArgs e)
		{
			UIElement target = (UIElement)sender;
			bool hasData = e.Data.GetDataPresent(typeof(IDragDropData<T>));
			// Data of another T, or data of another kind, gets None, so the pointer shows that no
			// drop is possible.
			e.Effects = hasData ? DragDropEffects.Copy : DragDropEffects.None;
			IDragPositionable positionable = GetDropHandler(target) as IDragPositionable;
			if (hasData && positionable != null)
				positionable.UpdateDragPosition(target, e.GetPosition(target));
			// Marked handled so ancestors that also accept drops do not override Effects.
			e.Handled = true;
		}

		private static void Element_Drop(object sender, DragEventArgs e)
		{
			UIElement target = (UIElement)sender;
			IUseDragData<T> handler = GetDropHandler(target);
			IDragDropData<T> data = e.Data.GetData(typeof(IDragDropData<T>)) as IDragDropData<T>;
			// Without a handler or matching data, the drop is left unhandled and keeps bubbling.
			if (handler != null && data != null)
			{
				handler.UseDragData(target, data);
				e.Handled = true;
			}
		}
	}
}
