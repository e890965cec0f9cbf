/*
 * Contract for printing a bitmap through a communications protocol, with a callback reporting
 * whether the printer has an error.
 */
using System;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.LabelAPI.Interfaces
{
    public interface IPRNConverter
    {
        void PrintBitmap(DYMOBitmap bitmap, ICommunicationsProtocol protocol, PrintParameters printParameters, Func<bool> printerHasErrorAction);
    }
}
