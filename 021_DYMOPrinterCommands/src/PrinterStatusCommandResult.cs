/*
 * Builds the status by reflection, calling TStatus's constructor that takes the raw reply bytes.
 */
using System;

namespace DYMO.PrinterCommands {
    public class PrinterStatusCommandResult<TStatus> : CommandResult<TStatus> where TStatus : IPrintStatus {
        public override void ParseResultBytes(byte[] rawBytes) {
            Result = (TStatus) Activator.CreateInstance(typeof(TStatus), rawBytes);
        }
    }
}
