/*
 * Sends a printer command through the macOS printing gateway and turns the raw reply into a typed
 * result. Each call waits on the optional throttler, runs the blocking send on a thread-pool task,
 * times it and checks the reply length. It then reports FinishCommand to the throttler whether the
 * send succeeded or threw.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common;
using DYMO.PrinterCommands;
using DYMO.PrinterCommands.Throttlers;

namespace DYMO.LabelAPI.Mac.Printers
{
    internal class CommandProcessorMac : CommandProcessor
    {
        MacPrinter _printer;
        private readonly CommandThrottler _commandThrottler;

        public CommandProcessorMac(MacPrinter printer, CommandThrottler commandThrottler)
        {
            _printer = printer;
            _commandThrottler = commandThrottler;
        }

        public override async Task<ICommandResult<TResult>> ProcessCommand<TResult>(BaseCommand<TResult> command) 
        {
            if (_commandThrottler != null)
            {
                // Wait sits outside the try, so the FinishCommand in the finally runs only for
                // commands whose wait completed.
                await _commandThrottler.Wait(command);
            }

            try
            {
                // The gateway send blocks, so it runs on the thread pool while the caller only
                // awaits it.
                return await Task.Run<ICommandResult<TResult>>(() =>
                {
                    Stopwatch stopwatch = new Stopwatch();
                    stopwatch.Start();

                    var responseLength = command.GetResponseLength();
                    // The last argument asks the gateway to read a reply only when the command
                    // expects one.
                    var response = PrintingSupportGateway.SendRawCommand(_printer, command.GetRequestBytes(), command.RequiresLock, responseLength > 0);

                    stopwatch.Stop();

                    // The result stays empty when no reply is expected or the reply length does
                    // not match.
                    ICommandResult<TResult> result = EmptyCommandResult<TResult>.New();

                    if (responseLength > 0)
                    {
                        // A reply is parsed when its length matches exactly, or, for a
                        // ControlCommand with AutoDetermineResponseLength set, at any length. If
                        // 32 bytes are expected and 30 arrive, the mismatch is logged and the
                        // empty result is kept unless auto length is on.
                        var autoLengthCommand = command as ControlCommand<TResult>;
                        //Some printers do not respond with the expected length, setting auto determine response length to true causes the command to accept valid but shorter responses
                        if ((autoLengthCommand != null && autoLengthCommand.AutoDetermineResponseLength) || response.Length == responseLength)
                        {
                            result = command.GetResult(response);
                        }
                        else
                        {
                            DYMOLog.Info($"Invalid command response length {response.Length} != {responseLength}");
                        }
                    }

                    // RTT covers only the gateway send, and the raw reply is attached even when it
                    // was not parsed.
                    result.RTT = stopwatch.Elapsed;
                    result.RawResponse = response;
                    return result;
                });
            }
            finally 
            {
                if (_commandThrottler != null)
                {
                    _commandThrottler.FinishCommand(command);
                }
            }
        }
    }
}
