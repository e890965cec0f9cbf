namespace DYMO.PrinterCommands.Commands.UpdateProtocol
{
    /// <summary>
    /// Error codes of the firmware update, carried by <see cref="DYMOPrinterCommandException"/>.
    /// </summary>
    public static class FWResult
    {
        public const int IncorrectResponseAfterSendingStartFWTransfer = 101;
        public const int IncorrectResponseAfterFWTransfer = 102;
    }
}
