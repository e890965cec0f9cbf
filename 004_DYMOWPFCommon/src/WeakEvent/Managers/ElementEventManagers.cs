using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DYMO.CALROREX.MappingControls;

namespace DYMO.WPFCommon.WeakEvent.Managers
{
	/// <summary>
	/// Weakly forwards Loaded from a FrameworkElement.
	/// </summary>
	public class LoadedEventManager : WeakEventManagerBase<LoadedEventManager, FrameworkElement>
	{
		protected override void StartListening(FrameworkElement source)
		{
			source.Loaded += new RoutedEventHandler(DeliverEvent);
		}

		protected override void StopListening(FrameworkElement source)
		{
			source.Loaded -= new RoutedEventHandler(DeliverEvent);
		}
	}

	/// <summary>
	/// Weakly forwards Unloaded from a FrameworkElement.
	/// </summary>
	public class UnloadedEventManager : WeakEventManagerBase<UnloadedEventManager, FrameworkElement>
	{
		protected override void StartListening(FrameworkElement source)
		{
			source.Unloaded += new RoutedEventHandler(DeliverEvent);
		}

		protected override void StopListening(FrameworkElement source)
		{
			source.Unloaded -= new RoutedEventHandler(DeliverEvent);
		}
	}

	/// <summary>
	/// Weakly forwards Loaded from a FrameworkElement.
	/// </summary>
	public class FrameworkElementLoadedManager : WeakEventManagerBase<FrameworkElementLoadedManager, FrameworkElement>
	{
		protected override void StartListening(FrameworkElement source)
		{
			source.Loaded += new RoutedEventHandler(DeliverEvent);
		}

		protected override void StopListening(FrameworkElement source)
		{
			source.Loaded -= new RoutedEventHandler(DeliverEvent);
		}
	}

	/// <summary>
	/// Weakly forwards Unloaded from a FrameworkElement.
	/// </summary>
	public class FrameworkElementUnloadedManager : WeakEventManagerBase<FrameworkElementUnloadedManager, FrameworkElement>
	{
		protected override void StartListening(FrameworkElement source)
		{
			source.Unloaded += new RoutedEventHandler(DeliverEvent);
		}

		protected override void StopListening(FrameworkElement source)
		{
			source.Unloaded -= new RoutedEventHandler(DeliverEvent);
		}
	}

	/// <summary>
	/// Weakly forwards Closed from a Window.
	/// </summary>
	public class WindowClosedEventManager : WeakEventManagerBase<WindowClosedEventManager, Window>
	{
		protected override void StartListening(Window source)
		{
			source.Closed += new EventHandler(DeliverEvent);
		}

		protected override void StopListening(Window source)
		{
			source.Closed -= new EventHandler(DeliverEvent);
		}
	}

	/// <summary>
	/// Weakly forwards SourceInitialized from a Window.
	/// </summary>
	public class SourceInitializedEventManager : WeakEventManagerBase<SourceInitializedEventManager, Window>
	{
		protected override void StartListening(Window source)
		{
			source.SourceInitialized += new EventHandler(DeliverEvent);
		}

		protected override void StopListening(Window source)
		{
			source.SourceInitialized -= new EventHandler(DeliverEvent);
		}
	}

	/// <summary>
	/// Weakly forwards SelectionChanged from a Selector.
	/// </summary>
	public class SelectionChangedEventManager : WeakEventManagerBase<SelectionChangedEventManager, Selector>
	{
		protected override void StartListening(Selector source)
		{
			source.SelectionChanged += new SelectionChangedEventHandler(DeliverEvent);
		}

		protected override void StopListening(Selector source)
		{
			source.SelectionChanged -= new SelectionChangedEventHandler(DeliverEvent);
		}
	}

	/// <summary>
	/// Weakly forwards MouseLeave from a UIElement.
	/// </summary>
	public class MouseLeaveManager : WeakEventManagerBase<MouseLeaveManager, UIElement>
	{
		protected override void StartListening(UIElement source)
		{
			source.MouseLeave += new MouseEventHandler(DeliverEvent);
		}

		protected override void StopListening(UIElement source)
		{
			source.MouseLeave -= new MouseEventHandler(DeliverEvent);
		}
	}

	/// <summary>
	/// Weakly forwards PreviewMouseMove from a UIElement.
	/// </summary>
	public class PreviewMouseMoveManager : WeakEventManagerBase<PreviewMouseMoveManager, UIElement>
	{
		protected override void StartListening(UIElement source)
		{
			source.PreviewMouseMove += new MouseEventHandler(DeliverEvent);
		}

		protected override void StopListening(UIElement source)
		{
			source.PreviewMouseMove -= new MouseEventHandler(DeliverEvent);
		}
	}

	/// <summary>
	/// Weakly forwards PreviewMouseLeftButtonUp from a UIElement.
	/// </summary>
	public class PreviewMouseLeftButtonUpManager : WeakEventManagerBase<PreviewMouseLeftButtonUpManager, UIElement>
	{
		protected override void StartListening(UIElement source)
		{
			source.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(DeliverEvent);
		}

		protected override void StopListening(UIElement source)
		{
			source.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(DeliverEvent);
		}
	}

	/// <summary>
	/// Weakly forwards SelectedItemChanged from a TreeView.
	/// </summary>
	public class TVSelectedItemChangedManager : WeakEventManagerBase<TVSelectedItemChangedManager, TreeView>
	{
		protected override void StartListening(TreeView source)
		{
			source.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(DeliverEvent);
		}

		protected override void StopListening(TreeView source)
		{
			source.SelectedItemChanged -= new RoutedPropertyChangedEventHandler<object>(DeliverEvent);
		}
	}

	/// <summary>
	/// Weakly forwards Checked from a ToggleButton.
	/// </summary>
	public class CheckedEventManager : WeakEventManagerBase<CheckedEventManager, ToggleButton>
	{
		protected override void StartListening(ToggleButton source)
		{
			source.Checked += new RoutedEventHandler(DeliverEvent);
		}

		protected override void StopListening(ToggleButton source)
		{
			source.Checked -= new RoutedEventHandler(DeliverEvent);
		}
	}

	/// <summary>
	/// Weakly forwards PreviewKeyUp from a UIElement.
	/// </summary>
	public class PreviewKeyUpEventManager : WeakEventManagerBase<PreviewKeyUpEventManager, UIElement>
	{
		protected override void StartListening(UIElement source)
		{
			source.PreviewKeyUp += new KeyEventHandler(DeliverEvent);
		}

		protected override void StopListening(UIElement source)
		{
			source.PreviewKeyUp -= new KeyEventHandler(DeliverEvent);
		}
	}

	/// <summary>
	/// Weakly forwards TextChanged from a MapEditBox, raised when its mapping content changes.
	/// </summary>
	public class MapEditBoxContentChangedEventManager : WeakEventManagerBase<MapEditBoxContentChangedEventManager, MapEditBox>
	{
		protected override void StartListening(MapEditBox source)
		{
			source.TextChanged += new TextChangedEventHandler(DeliverEvent);
		}

		protected override void StopListening(MapEditBox source)
		{
			source.TextChanged -= new TextChangedEventHandler(DeliverEvent);
		}
	}
}
