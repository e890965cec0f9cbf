/*
 * Current printer error text and a debug-error flag, with an event that carries the new error.
 */
using System;

namespace DYMO.LabelAPI.Public.Interfaces
{
    public interface IPrinterError
    {
        string Error { get; }
        bool IsDebugError { get; }
        event EventHandler<string> PrinterErrorChanged;
    }
}
