/*
 * Declares events for the current label, its objects, selection, movement, resizing and zoom. Each
 * class only fixes the payload type of DYMOEvent and adds no members.
 */
using System.Collections.Generic;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.CrossPlatform.Services.Events
{
    /// <summary>
    /// The payload is an ELabelChangeType value, not the label itself.
    /// </summary>
    public class LabelChangedEvent : ServiceImplementations.EventService.DYMOEvent<ELabelChangeType>
    {
    }
    public class CurrentLabelChangedEvent : ServiceImplementations.EventService.DYMOEvent<ILabel<ILayoutManager>>
    {
    }

    public class CurrentLabelLockedLayoutChanged : ServiceImplementations.EventService.DYMOEvent<bool>
    {
    }


    public class CurrentLabelObjectChangedEvent : ServiceImplementations.EventService.DYMOEvent<ILabelObject>
    {
    }

    /// <summary>
    /// Carries an EnumerableCollection for several objects, while the event above carries a single
    /// ILabelObject.
    /// </summary>
    public class CurrentLabelObjectsChangedEvent : ServiceImplementations.EventService.DYMOEvent<EnumerableCollection<ILabelObject>>
    {
    }

    public class LabelObjectSelectDialogChangedEvent : ServiceImplementations.EventService.DYMOEvent<EnumerableCollection<ILabelObject>>
    {
    }


    public class LabelObjectErrorSelectedEvent : ServiceImplementations.EventService.DYMOEvent<string>
    {
    }

    /// <summary>
    /// Moving and resizing are declared as begin/finish pairs, each carrying an ILabelObject.
    /// </summary>
    public class ObjectBeginsMovingOnCurrentLabelEvent : ServiceImplementations.EventService.DYMOEvent<ILabelObject>
    {
    }

    public class ObjectFinishesMovingOnCurrentLabelEvent : ServiceImplementations.EventService.DYMOEvent<ILabelObject>
    {
    }

    public class ObjectBeginsResizingOnCurrentLabelEvent : ServiceImplementations.EventService.DYMOEvent<ILabelObject>
    {
    }

    public class ObjectFinishesResizingOnCurrentLabelEvent : ServiceImplementations.EventService.DYMOEvent<ILabelObject>
    {
    }

    /// <summary>
    /// The payload is the zoom value as a double. ZoomToFit and Zoom100 below take an object
    /// payload and carry no typed data.
    /// </summary>
    public class ZoomChangedEvent : ServiceImplementations.EventService.DYMOEvent<double>
    {
    }

    public class ZoomToFitEvent : ServiceImplementations.EventService.DYMOEvent<object>
    {
    }

    public class Zoom100Event : ServiceImplementations.EventService.DYMOEvent<object>
    {
    }

    /// <summary>
    /// The ISet&lt;string&gt; payload cannot hold the same string twice.
    /// </summary>
    public class SelectLabelObjectsEvent : ServiceImplementations.EventService.DYMOEvent<ISet<string>>
    {
    }

    public class UnSelectLabelObjectsEvent : ServiceImplementations.EventService.DYMOEvent<ISet<string>>
    {
    }

    public class SelectAllLabelObjectsEvent : ServiceImplementations.EventService.DYMOEvent<bool>
    {
    }

    public class LabelPropertiesCurrentLabelObjectsSelectedEvent : ServiceImplementations.EventService.DYMOEvent<bool>
    {
    }

    public class SetTextObjectAsTypeableEvent : ServiceImplementations.EventService.DYMOEvent<string>
    {
    }

}
