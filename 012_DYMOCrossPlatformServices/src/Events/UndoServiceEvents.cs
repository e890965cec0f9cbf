/*
 * Undo-service events: a list of strings for changed objects, and a combinable state flag set.
 */
using System;
using System.Collections.Generic;

namespace DYMO.CrossPlatform.Services.Events
{
    public class UndoServiceObjectChangedEvent : ServiceImplementations.EventService.DYMOEvent<List<string>>
    {
    }

    /// <summary>
    /// Members use distinct bits, so UndoAvailable | RedoAvailable is 0x06. No member is zero, so
    /// default(EUndoServiceState) has no name.
    /// </summary>
    [Flags]
    public enum EUndoServiceState
    {
        Count = 0x01,
        UndoAvailable = 0x02,
        RedoAvailable = 0x04,
        InitializeStack = 0x08
    }

    public class UndoServiceStateChangedEvent : ServiceImplementations.EventService.DYMOEvent<EUndoServiceState>
    {
    }
}
