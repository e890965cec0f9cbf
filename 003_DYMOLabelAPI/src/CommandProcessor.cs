/*
 * Runs one printer command synchronously over an ICommunicationsProtocol. The command is created
 * from its type at construction, and its raw bytes are written to the command channel. If the
 * command expects a response, exactly that many bytes are read back and decoded by the command's
 * GetResult. Callers can set up the command through CommandValue before calling ProcessCommand,
 * and the decoded result stays in ResultValue afterwards.
 */
using System;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.LabelAPI.Resources.Localization;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Utility class for executing printer commands
    /// </summary>
    internal class CommandProcessor<TCommand, TResult>
        where TCommand : BaseCommand
        where TResult : CommandResult
    {
        #region constants
        private const string PROCESS_COMMAND_FAIL = "failed to process command!";
        #endregion

        #region data members
        private ICommunicationsProtocol _printComm;
        #endregion

        #region constructors
        public CommandProcessor(ICommunicationsProtocol printComm) : this()
        {
            _printComm = printComm;
        }

        protected CommandProcessor()
        {
            // Activator.CreateInstance needs TCommand to have a public parameterless constructor,
            // or it throws.
            CommandValue = Activator.CreateInstance<TCommand>();
        }
        #endregion

        #region public properties

        public TCommand CommandValue { get; protected set; }

        public TResult ResultValue { get; protected set; }

        #endregion

        #region public methods
        /// <summary>
        /// Sends the command to the printer and reads back its result
        /// </summary>
        /// <returns></returns>
        public TResult ProcessCommand()
        {
            try
            {
                BaseCommand printCmd = CommandValue;
                // get the leader command
                byte[] cmdLeaderBuffer = printCmd.GetRawCommandData();

                // send the command
                _printComm.Write(cmdLeaderBuffer,
                    cmdLeaderBuffer.Length, EChannels.Command);

                // retrieve the response
                int responseSize = printCmd.ResponseLength;
                if (responseSize > 0)
                {
                    byte[] responseBuffer = new byte[responseSize];
                    // A short read counts as failure rather than decoding a partly filled buffer.
                    if (_printComm.Read(responseBuffer, responseSize, EChannels.Command) != responseSize)
                        throw new DYMOPrinterException(PrinterExceptionsLoc.DPEReadFailure);
                    ResultValue = (TResult)(printCmd.GetResult(responseBuffer));
                }
                else
                {
                    // Commands with ResponseLength 0 get a CommandResultEmpty, so TResult must be
                    // a type it can be cast to, or the cast throws InvalidCastException.
                    CommandResult cmdResult = new CommandResultEmpty();
                    ResultValue = (TResult)cmdResult;
                }
                return ResultValue;
            }
            catch (DYMOCommunicationException e)
            {
                // Only communication exceptions are wrapped here; other exceptions, including a
                // failing cast, propagate unchanged.
                throw new DYMOPrinterException(PrinterExceptionsLoc.DPEReadFailure, e);
            }
        }
        #endregion
    }
}
