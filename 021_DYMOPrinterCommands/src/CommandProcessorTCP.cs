using System;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace DYMO.PrinterCommands {
    /// <summary>
    /// Opens a new connection for each command and closes it afterwards.
    /// </summary>
    public class CommandProcessorTCP : CommandProcessor {
        private string _hostname;
        private int _port;
        private readonly TimeSpan _commandTimeout = TimeSpan.FromSeconds(5);

        public CommandProcessorTCP(string hostname, int port) {
            _hostname = hostname;
            _port = port;
            TryParseHostName();
        }

        /// <summary>
        /// Only "name.local" hostnames are checked. A trailing E or W on the name sets the Ethernet
        /// or WiFi flag; any other name leaves both false.
        /// </summary>
        private void TryParseHostName() {
            if (String.IsNullOrWhiteSpace(_hostname)) {
                return;
            }

            var results = _hostname.Split('.');
            if (results.Length == 2 && String.Equals(results[1], "local", StringComparison.InvariantCultureIgnoreCase)) {
                IsEthernetHost = results[0].EndsWith("E", StringComparison.InvariantCultureIgnoreCase);
                IsWifiHost = results[0].EndsWith("W", StringComparison.InvariantCultureIgnoreCase);
            }
        }

        public bool IsEthernetHost { get; private set; }
        public bool IsWifiHost { get; private set; }

        /// <summary>
        /// Reads until the reply is complete and returns its length, or 0 when the stream ends
        /// first. A control reply gives its own length in its header and may be shorter than the
        /// buffer; any other reply fills the buffer.
        /// </summary>
        private static async Task<int> ReadReplyAsync(NetworkStream stream, byte[] buffer, bool lengthInHeader) {
            var count = buffer.Length;
            var total = 0;
            while (total < count) {
                var read = await stream.ReadAsync(buffer, total, count - total);
                if (read == 0) {
                    return 0;
                }
                total += read;
                if (lengthInHeader && total > ControlCommandConstants.LengthOffset) {
                    count = Math.Min(buffer.Length, buffer[ControlCommandConstants.LengthOffset] + ControlCommandConstants.LengthOffset);
                }
            }
            return total;
        }

        public override async Task<ICommandResult<TResult>> ProcessCommand<TResult>(BaseCommand<TResult> command) {
            ICommandResult<TResult> result = EmptyCommandResult<TResult>.New();

            // Connect is synchronous and blocks until it succeeds or fails.
            var client = new TcpClient();
            try {
                client.Connect(_hostname, _port);
                using (var networkStream = client.GetStream()) {
                    var commandBytes = command.GetRequestBytes();

                    await networkStream.WriteAsync(commandBytes, 0, commandBytes.Length);

                    // A length of zero skips the read, and the result stays empty.
                    var responseLength = command.GetResponseLength();
                    var responseBuffer = new byte[responseLength];

                    if (responseLength > 0) {
                        var controlCommand = command as ControlCommand<TResult>;
                        var readTask = ReadReplyAsync(networkStream, responseBuffer, controlCommand != null);
                        // On timeout the read task is not cancelled, and the empty result is
                        // returned. A complete control reply shorter than the buffer is parsed at
                        // its own length only for a command that sizes its reply itself; for any
                        // other control command the header check of the full buffer rejects it.
                        if (await Task.WhenAny(readTask, Task.Delay(_commandTimeout)) == readTask) {
                            var replyLength = await readTask;
                            if (replyLength == responseLength || (replyLength > 0 && controlCommand != null)) {
                                if (controlCommand?.AutoDetermineResponseLength == true) {
                                    Array.Resize(ref responseBuffer, replyLength);
                                }
                                result = command.GetResult(responseBuffer);
                                result.RawResponse = responseBuffer;
                            }
                        }
                    }
                    // The raw buffer is attached even when the read timed out or was skipped.
                    result.RawResponse = responseBuffer;
                }

                return result;
            }
            finally {
                client.Close();
                client.Dispose();
            }
        }
    }
}
