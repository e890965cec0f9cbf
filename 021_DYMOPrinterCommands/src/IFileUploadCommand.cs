/*
 * Turns uploaded data into a sequence of command frames.
 */
using System.Collections.Generic;

namespace DYMO.PrinterCommands
{
    public interface IFileUploadCommand
    {
        IEnumerable<CommandFileFrameData> GetWriteCommands(byte[] data);
    }
}
