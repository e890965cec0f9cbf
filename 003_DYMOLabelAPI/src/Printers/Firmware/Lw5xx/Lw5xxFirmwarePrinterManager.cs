/*
 * Ties the generic firmware manager to the Lw5 version record and gives it an Lw5xx update
 * processor built from the same command processor and suspender.
 */
using DYMO.LabelAPI.Printers.Interfaces;
using DYMO.PrinterCommands;
using DYMO.PrinterCommands.Commands.PrinterInfo;

namespace DYMO.LabelAPI.Printers.Firmware.Lw5xx;

public class Lw5xxFirmwarePrinterManager : FirmwarePrinterManager<PrinterVersionLw5>
{
    public Lw5xxFirmwarePrinterManager(CommandProcessor commandProcessor, ICommunicationSuspender communicationSuspender) : 
        base(commandProcessor, new Lw5xxFirmwareUpdateProcessor(commandProcessor, communicationSuspender))
    {
    }
}
