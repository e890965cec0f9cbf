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
                        // A single ReadAsync may return fewer bytes than asked for; whatever the
                        // buffer holds is parsed.
                        var readTask = networkStream.ReadAsync(responseBuffer, 0, responseLength);
                        // On timeout the read task is not cancelled, and the empty result is
                        // returned.
                        if (await Task.WhenAny(readTask, Task.Delay(_commandTimeout)) == readTask) {
                            result = command.GetResult(responseBuffer);
                            result.RawResponse = responseBuffer;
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
