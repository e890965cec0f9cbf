using System.Windows;

namespace DYMO.WPFCommon.Controls
{
	/// <summary>
	/// Raised by a spinner when it steps its value.
	/// </summary>
	public static class SpinnerEvents
	{
		public static readonly RoutedEvent SpinEvent =
			EventManager.RegisterRoutedEvent("Spin", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SpinnerEvents));
	}
}
