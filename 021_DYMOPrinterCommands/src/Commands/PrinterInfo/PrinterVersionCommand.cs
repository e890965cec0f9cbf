/*
 * Sends the two-byte version request and turns the reply into a TVersion. The command builds one
 * throwaway TVersion only to learn how many reply bytes to expect. GetResult hands the bytes to a
 * result object, whose ParseResultBytes delegates to the factory. The factory picks the parser by
 * the exact TVersion type.
 */
namespace DYMO.PrinterCommands.Commands.PrinterInfo
{
    public class PrinterVersionCommand<TVersion> : BaseCommand<TVersion> where TVersion : PrinterVersionBase, new()
    {
        /// <summary>
        /// For both shown version types this is the 34-byte marshalled struct size.
        /// </summary>
        private readonly int _responseLength = new TVersion().GetResponseLength();
        public override bool RequiresLock => false;

        public override byte[] GetRequestBytes()
        {
            // Esc V, with no parameters.
            return new byte[] { 0x1B, 0x56 };
        }

        public override int GetResponseLength()
        {
            return _responseLength;
        }

        public override ICommandResult<TVersion> GetResult(byte[] resultBytes)
        {
            var result = new PrinterVersionCommandResult<TVersion>();
            result.ParseResultBytes(resultBytes);
            return result;
        }
    }

    public class PrinterVersionCommandResult<TVersion> : CommandResult<TVersion> where TVersion : PrinterVersionBase
    {
        public override void ParseResultBytes(byte[] rawBytes)
        {
            Result = PrinterVersionCommandResultFactory.Create<TVersion>(rawBytes);
        }
    }

    public static class PrinterVersionCommandResultFactory
    {
        /// <summary>
        /// Matching is on the exact type, so a subclass of either version class, or any other T,
        /// reaches NotImplementedException.
        /// </summary>
        public static T Create<T>(byte[] rawBytes) where T: class
        {
            if (typeof(T) == typeof(PrinterVersionLw5))
            {
                return PrinterVersionLw5.FromData(rawBytes) as T;
            }

            if (typeof(T) == typeof(PrinterVersionLm640))
            {
                return PrinterVersionLm640.FromData(rawBytes) as T;
            }

            throw new System.NotImplementedException();
        }
    }
}
