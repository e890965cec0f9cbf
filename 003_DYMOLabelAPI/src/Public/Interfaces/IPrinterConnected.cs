/*
 * Connection flag, with an event that carries the new connected value.
 */
using System;

namespace DYMO.LabelAPI.Public.Interfaces
{
    public interface IPrinterConnected
    {
        bool Connected { get; }
        event EventHandler<bool> ConnectionChanged;
    }
}
