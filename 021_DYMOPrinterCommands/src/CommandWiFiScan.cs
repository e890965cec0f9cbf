/*
 * Builds the commands that start or poll a WiFi scan, under object id 20485 (0x5005). A write
 * sends one byte: 1 when InProgress is set and 0 otherwise. A read gets one byte back, which
 * CommandResultWiFiScan turns into InProgress. The same encoder also produces simulated replies.
 */
namespace DYMO.PrinterCommands
{
    public class CommandWiFiScan : ControlCommand<WiFiScan>
    {
        /// <summary>
        /// Null for read commands; only the write factory supplies a WiFiScan.
        /// </summary>
        private readonly WiFiScan _wiFiScan;

        private CommandWiFiScan(CommandDirection commandDirection, WiFiScan wiFiScan) :
            base(ControlCommandParameters(), commandDirection)
        {
            _wiFiScan = wiFiScan;
        }

        private static ControlCommandParameters ControlCommandParameters()
        {
            return new ControlCommandParameters
                   {
                       ObjectId = 20485,
                       AutoDetermineResponseLength = false,
                       RequiresLock = true,
                       ReadRequestPayloadLen = 0,
                       ReadResponsePayloadLen = 1,
                       WriteRequestPayloadLen = 1,
                       WriteResponsePayloadLen = 0,
                   };
        }

        public static CommandWiFiScan GetReadCommand()
        {
            return new CommandWiFiScan(CommandDirection.Read, null);
        }

        public static CommandWiFiScan GetWriteCommand(WiFiScan wiFiScan)
        {
            return new CommandWiFiScan(CommandDirection.Write, wiFiScan);
        }

        /// <summary>
        /// The sample reply reports no scan running, which is encoded as a single 0 byte.
        /// </summary>
        public WiFiScan GetSimulatedData()
        {
            return new WiFiScan
                   {
                       InProgress = false,
                   };
        }

        public byte[] GetSimulatedBytes()
        {
            return AddHeaderPrefix(GetPayloadBytes(GetSimulatedData()));
        }

        protected override byte[] GetWritePayload()
        {
            return GetPayloadBytes(_wiFiScan);
        }

        public override ICommandResult<WiFiScan> GetResult(byte[] resultBytes)
        {
            // The header bytes are checked before the payload is parsed.
            ValidateHeaderBytes(resultBytes);

            var result = new CommandResultWiFiScan();
            result.ParseResultBytes(resultBytes);

            return result;
        }

        private byte[] GetPayloadBytes(WiFiScan data)
        {
            var payload = base.GetWritePayload();

            // Both directions share this one-byte layout; the parser counts only exactly 1 as
            // true.
            payload[0] = (byte)(data.InProgress ? 1 : 0);

            return payload;
        }
    }
}
