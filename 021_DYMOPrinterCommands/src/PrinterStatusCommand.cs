namespace DYMO.PrinterCommands {
    /// <summary>
    /// A command for retrieving printer status.
    /// </summary>
    /// <typeparam name="TStatus">A type that implements <see cref="IPrintStatus"/></typeparam>
    public class PrinterStatusCommand<TStatus> : BaseCommand<TStatus> where TStatus : IPrintStatus, new() {
        private readonly ELock _lockType;
        private readonly int _statusSize;

        internal PrinterStatusCommand(ELock lockType) {
            _lockType = lockType;
            // A throwaway instance is made only to learn the reply size, which is why new() is
            // required.
            _statusSize = new TStatus().StatusSize;
        }

        /// <summary>
        /// Returns an instance of a read command which will not lock the printer.
        /// Returns an instance of <see cref="PrinterStatusCommand{TStatus}"/>
        /// </summary>
        public static PrinterStatusCommand<TStatus> GetReadCommand() {
            return new PrinterStatusCommand<TStatus>(ELock.NoLock);
        }

        /// <summary>
        /// Returns an instance of a read command which will lock the printer.
        /// Returns an instance of <see cref="PrinterStatusCommand{TStatus}"/>
        /// </summary>
        public static PrinterStatusCommand<TStatus> GetLockCommand() {
            return new PrinterStatusCommand<TStatus>(ELock.Lock);
        }

        /// <inheritdoc />
        public override bool RequiresLock => false;

        /// <inheritdoc />
        public override byte[] GetRequestBytes() {
            // The third byte is the ELock value, which chooses between a plain read and a read
            // that locks the printer.
            return new byte[] {0x1B, 0x41, (byte) _lockType};
        }

        /// <inheritdoc />
        public override int GetResponseLength() {
            return _statusSize;
        }

        /// <inheritdoc />
        public override ICommandResult<TStatus> GetResult(byte[] resultBytes) {
            var result = new PrinterStatusCommandResult<TStatus>();
            result.ParseResultBytes(resultBytes);

            return result;
        }
    }
}
