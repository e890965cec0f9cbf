/*
 * Supplies the raw channel that SecureFwUpdateCommand needs to send firmware.
 */
namespace DYMO.PrinterCommands.Processors
{
    public interface ILowLevelCommandProcessorProvider
    {
        ILowLevelCommandProcessor CreateLowLevelCommandProcessor();
    }
}
