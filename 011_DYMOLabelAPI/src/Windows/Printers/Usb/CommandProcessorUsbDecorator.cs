/*
 * Routes each command to one of two USB command processors, and the choice is made again on every
 * call. A managed processor is used when the printer name matches a connected USB device of a
 * supported model; otherwise CommandProcessorUSB is addressed by printer name. Both processors are
 * cached only through weak references, so an instance is reused while something else keeps it
 * alive and is rebuilt after collection. The same selection also backs
 * CreateLowLevelCommandProcessor.
 */
using System;
using System.Threading.Tasks;
using DYMO.PrinterCommands;
using DYMO.PrinterCommands.Processors;
using DYMO.PrinterCommands.Throttlers;


namespace DYMO.LabelAPI.Windows.Printers.Usb
{
    internal class CommandProcessorUsbDecorator : CommandProcessor, ILowLevelCommandProcessorProvider
    {
        private readonly string _printerName;
        private readonly CommandThrottler _commandThrottler;
        /// <summary>
        /// These are weak references, so the decorator never keeps a processor alive on its own.
        /// </summary>
        private WeakReference<CommandProcessorUSB> _usbProcessor;
        private WeakReference<DYMO.LabelAPI.Printers.Usb.ManagedCommandProcessorUsb> _managedUsbProcessor;

        public CommandProcessorUsbDecorator(string printerName, CommandThrottler commandThrottler = null)
        {
            _printerName = printerName;
            _commandThrottler = commandThrottler;
        }

        public override Task<ICommandResult<TResult>> ProcessCommand<TResult>(BaseCommand<TResult> command)
        {
            return GetActualCommandProcessor().ProcessCommand(command);
        }

        private CommandProcessor GetActualCommandProcessor()
        {
            // Building the helper and calling IsSupported re-enumerates the connected USB
            // printers, so every command pays for a device scan.
            var printerDeviceHelper = new UsbPrinterDeviceHelper(_printerName);
            if (printerDeviceHelper.IsSupported())
            {
                if (_managedUsbProcessor == null ||
                    !_managedUsbProcessor.TryGetTarget(out DYMO.LabelAPI.Printers.Usb.ManagedCommandProcessorUsb managedCommandProcessorUSB))
                {
                    managedCommandProcessorUSB =
                        new DYMO.LabelAPI.Printers.Usb.ManagedCommandProcessorUsb(printerDeviceHelper, _commandThrottler);
                    _managedUsbProcessor =
                        new WeakReference<DYMO.LabelAPI.Printers.Usb.ManagedCommandProcessorUsb>(managedCommandProcessorUSB);
                }

                return managedCommandProcessorUSB;
            }

            if (_usbProcessor == null ||
                !_usbProcessor.TryGetTarget(out CommandProcessorUSB commandProcessorUSB))
            {
                commandProcessorUSB = new CommandProcessorUSB(_printerName, _commandThrottler);
                _usbProcessor = new WeakReference<CommandProcessorUSB>(commandProcessorUSB);
            }

            return commandProcessorUSB;
        }

        public ILowLevelCommandProcessor CreateLowLevelCommandProcessor()
        {
            // Returns null when the chosen processor does not implement
            // ILowLevelCommandProcessorProvider.
            return (GetActualCommandProcessor() as ILowLevelCommandProcessorProvider)?.CreateLowLevelCommandProcessor();
        }
    }
}
