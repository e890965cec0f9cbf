/*
 * Asynchronous counterpart of CommandProcessor for an IBLECommunicationsProtocol link. The command
 * is created from its type, the link is opened, and the raw bytes are awaited onto the command
 * channel. For a non-zero ResponseLength, exactly that many bytes are awaited back and decoded.
 * The link is closed whether the exchange succeeds or fails.
 */
using System;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.LabelAPI.Resources.Localization;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Utility class for executing printer commands
    /// </summary>
    internal class CommandProcessorBLE<TCommand, TResult>
        where TCommand : BaseCommand
        where TResult : CommandResult
    {
        public CommandProcessorBLE(IBLECommunicationsProtocol commsProtocol)
        {
            _blePrintComm = commsProtocol;
            CommandValue = Activator.CreateInstance<TCommand>();
        }

        public TCommand CommandValue { get; protected set; }

        public TResult ResultValue { get; protected set; }

        protected IBLECommunicationsProtocol _blePrintComm { get;set; }

        /// <summary>
        /// Sends the command to the printer and reads back its result
        /// </summary>
        public async Task<TResult> ProcessCommand()
        {
            try
            {
                BaseCommand printCmd = CommandValue;

                // get the leader command
                byte[] cmdLeaderBuffer = printCmd.GetRawCommandData();
                // Open comes after GetRawCommandData, yet Close in the finally block still runs
                // when building the bytes throws before Open is reached.
                _blePrintComm.Open();
                // send the command
                await _blePrintComm.Write(cmdLeaderBuffer,
                    cmdLeaderBuffer.Length, EChannels.Command);

                // retrieve the response
                int responseSize = printCmd.ResponseLength;
                if (responseSize > 0)
                {
                    byte[] responseBuffer = new byte[responseSize];
                    if (await _blePrintComm.Read(responseBuffer, responseSize, EChannels.Command) != responseSize)
                        throw new DYMOPrinterException(PrinterExceptionsLoc.DPEReadFailure);

                    ResultValue = (TResult)(printCmd.GetResult(responseBuffer));
                }
                else
                {
                    CommandResult cmdResult = new CommandResultEmpty();
                    ResultValue = (TResult)cmdResult;
                }
            }
            catch (Exception e)
            {
                // Every exception, including the short-read DYMOPrinterException and a failing
                // result cast, is wrapped again in a new DYMOPrinterException.
                throw new DYMOPrinterException("Failed to process Command", e);
            }
            finally
            {
                _blePrintComm.Close();
            }
          
            // Reached only after the finally block has closed the link.
            return ResultValue;
        }
    }
}
