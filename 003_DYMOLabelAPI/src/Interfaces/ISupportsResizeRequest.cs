/*
 * Contract for raising an event when a layout manager asks for a change in size.
 */
using System;

namespace DYMO.LabelAPI.Interfaces
{
    public interface ISupportsResizeRequest
    {
        event EventHandler<LayoutManagerSizeChangeRequestArgs> SizeChangeRequest;
    }
}
