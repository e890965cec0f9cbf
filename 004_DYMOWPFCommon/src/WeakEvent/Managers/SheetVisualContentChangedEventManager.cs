/*
 * Weak event manager for a SheetVisual's SheetChanged event, attaching the base class's
 * DeliverEvent when listening starts and detaching it when listening stops.
 */
using System;
using SheetLabelViewerControl = DYMO.WPFCommon.Controls.SheetLabelViewerControl;


namespace DYMO.WPFCommon.WeakEvent.Managers
{
    public class SheetVisualContentChangedEventManager : WeakEventManagerBase<SheetVisualContentChangedEventManager, SheetLabelViewerControl.SheetVisual>
    {
		protected override void StartListening(SheetLabelViewerControl.SheetVisual source)
		{   
			source.SheetChanged += new EventHandler<EventArgs>(DeliverEvent);
		}

		protected override void StopListening(SheetLabelViewerControl.SheetVisual source)
		{	
			// A newly created delegate still removes the one added in StartListening, because
			// delegates compare equal when their target and method match.
			source.SheetChanged -= new EventHandler<EventArgs>(DeliverEvent);
		}
	}
}
