/*
 * Weak event manager for a ButtonBase's Click event: StartListening attaches the base class's
 * DeliverEvent to the source and StopListening detaches it.
 */
using System.Windows.Controls.Primitives;
using System.Windows;

namespace DYMO.WPFCommon.WeakEvent.Managers
{
	public class ButtonBaseClickEventManager : WeakEventManagerBase<ButtonBaseClickEventManager, ButtonBase>
	{
		protected override void StartListening(ButtonBase source)
		{
			source.Click += new RoutedEventHandler(DeliverEvent);
		}

		protected override void StopListening(ButtonBase source)
		{
			source.Click -= new RoutedEventHandler(DeliverEvent);
		}
	}
}
