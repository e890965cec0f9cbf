/*
 * Runs an init callback once the element has loaded, or at once if it already has, and an uninit
 * callback when it unloads; each handler detaches itself after running.
 */
using System;
using System.Windows;

namespace DYMO.WPFCommon.AttachedProperties
{
	public static class AttachedPropertiesHelper
	{
		public static void SetupPropertyOnLoad(FrameworkElement element, Action<FrameworkElement> init, Action<FrameworkElement> uninit)
		{
			RoutedEventHandler loaded = null;
			loaded = (obj, e) =>
			{
				FrameworkElement fe = (FrameworkElement)obj;
				init(fe);
				fe.Loaded -= loaded;
			};
			RoutedEventHandler unloaded = null;
			unloaded = (obj, e) =>
			{
				FrameworkElement fe = (FrameworkElement)obj;
				uninit(fe);
				// The load handler is also removed here, so an element that unloads before ever
				// loading never runs init later.
				fe.Loaded -= loaded;
				fe.Unloaded -= unloaded;
			};
			element.Unloaded += unloaded;
			if (!element.IsLoaded)
			{
				element.Loaded += loaded;
			}
			else
			{
				init(element);
			}
		}
	}
}
