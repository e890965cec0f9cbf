/*
 * Event data for an ObjectEditFrame's drag and resize steps. The resize data extends the move data
 * with width and height changes, so a handler reads DeltaX and DeltaY the same way from either,
 * and the two delegates give the handler signatures.
 */
using System.Windows;

namespace DYMO.CALROREX
{
    /// <summary>The shift an ObjectEditFrame applied in one drag step.</summary>
    public class EditFrameMovedEventArgs : RoutedEventArgs
    {
        public EditFrameMovedEventArgs(RoutedEvent routedEvent, object source, double deltaX, double deltaY)
            : base(routedEvent, source)
        {
            DeltaX = deltaX;
            DeltaY = deltaY;
        }

        public double DeltaX { get; private set; }
        public double DeltaY { get; private set; }
    }

    /// <summary>The move and size change an ObjectEditFrame applied in one resize step.</summary>
    public class EditFrameResizedEventArgs : EditFrameMovedEventArgs
    {
        /// <summary>
        /// The X and Y shift goes to the base class, so one step can both move the frame and change
        /// its size.
        /// </summary>
        public EditFrameResizedEventArgs(RoutedEvent routedEvent, object source, double deltaX, double deltaY, double deltaWidth, double deltaHeight)
            : base(routedEvent, source, deltaX, deltaY)
        {
            DeltaWidth = deltaWidth;
            DeltaHeight = deltaHeight;
        }

        public double DeltaWidth { get; private set; }
        public double DeltaHeight { get; private set; }
    }

    public delegate void EdtFrameMovedEventHandler(object sender, EditFrameMovedEventArgs e);
    public delegate void EdtFrameResizedEventHandler(object sender, EditFrameResizedEventArgs e);
}
