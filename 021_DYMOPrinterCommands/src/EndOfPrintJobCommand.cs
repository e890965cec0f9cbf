/*
 * Sends a fixed two-byte escape sequence, needs no lock and expects no reply. GetResult ignores
 * any bytes passed to it and returns an empty result.
 */
namespace DYMO.PrinterCommands {
    public class EndOfPrintJobCommand : BaseCommand<EndOfPrintJob> {
        public static EndOfPrintJobCommand GetWriteCommand() {
            return new EndOfPrintJobCommand();
        }

        public override bool RequiresLock => false;

        public override byte[] GetRequestBytes() {
            return new byte[] {0x1B, 0x51};
        }

        public override int GetResponseLength() {
            return 0;
        }

        public override ICommandResult<EndOfPrintJob> GetResult(byte[] resultBytes) {
            return EmptyCommandResult<EndOfPrintJob>.New();
        }
    }
}
