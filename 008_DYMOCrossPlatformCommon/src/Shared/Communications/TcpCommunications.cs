using System.Net.Sockets;
using DYMO.CrossPlatform.Common.Enums;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using System;
using System.Threading.Tasks;

namespace DYMO.CrossPlatform.Common.Shared.Communications
{
    /// <summary>
    /// TCP communications stack.
    /// </summary>
    [DYMOCommunicationsExport(typeof(ICommunicationsProtocol), ECommunicationMethods.TCP)]
    public class TcpCommunications : ICommunicationsProtocol
    {
        /// <summary>
        /// The same 15 s limit applies to connecting, sending and receiving.
        /// </summary>
        private const int TIMEOUT_MS = 15000;

        private TcpClient _client;

        /// <summary>
        /// Opens a TCP connection for communications.
        /// </summary>
        /// <param name="connectionString">The string containing the options for creating a connection.</param>
        public async Task Open(string connectionString)
        {
            // connectionString must be "host;port"; a missing port throws
            // IndexOutOfRangeException, and a non-numeric one throws FormatException, and neither
            // is caught here.
            var connectionStringSplit = connectionString.Split(';');
            var connectionSuccessful = true;
            try
            {
                _client = new TcpClient();
                _client.ReceiveTimeout = TIMEOUT_MS;
                _client.SendTimeout = TIMEOUT_MS;
                var connectionTask = _client.ConnectAsync(connectionStringSplit[0], Int32.Parse(connectionStringSplit[1]));

                // Success requires the connect to finish before the delay and to run to
                // completion; a connect that faults or times out is not awaited.
                connectionSuccessful = await Task.WhenAny(connectionTask, Task.Delay(TIMEOUT_MS)) == connectionTask
                    && connectionTask.Status == TaskStatus.RanToCompletion;
            }
            catch (SocketException ex)
            {
                DYMOLog.Error(ex);
                connectionSuccessful = false;
            }

            if (!connectionSuccessful)
            {
                throw new DYMOCommunicationException(string.Format("Unable to connect to TCP endpoint with address {0}", connectionStringSplit[0]));
            }
        }

        /// <summary>
        /// Close the connection
        /// </summary>
        public void Close()
        {
            if (_client != null && _client.Connected)
            {
                _client.Close();
                _client = null;
            }
        }

        /// <summary>
        /// Reads a stream of bytes from the supported communications protocol.
        /// </summary>
        /// <param name="inBytes">The buffer to read the bytes into.</param>
        /// <param name="byteCount">The number of bytes to read from the input stream.</param>
        /// <param name="channel">The channel to read from.</param>
        /// <returns>Number of bytes read.</returns>
        public int Read(byte[] inBytes, int byteCount, EChannels channel)
        {
            if (_client == null || !_client.Connected)
                throw new DYMOCommunicationException("Socket is closed. Cannot read");

            int bytesRead = 0;

            try
            {
                // The socket buffer is resized to each request size before reading.
                _client.ReceiveBufferSize = byteCount;
                // A single Read can return fewer bytes than requested even while the connection is
                // healthy.
                var stream = _client.GetStream();
                int n;
                while (bytesRead < byteCount && (n = stream.Read(inBytes, bytesRead, byteCount - bytesRead)) > 0)
                    bytesRead += n;
            }
            catch (Exception ex)
            {
                LogAndThrowNetworkException(ex, "Error reading from printer");
            }

            // A short read closes the connection, so the caller must Open again before any further
            // I/O.
            if (bytesRead < byteCount)
            {
                Close();
                throw new DYMOCommunicationException(string.Format("Unable to read all bytes. Expected: {0}, Actual: {1}", byteCount, bytesRead));
            }

            return bytesRead;
        }

        /// <summary>
        /// Writes a stream of bytes to the supported communications protocol.
        /// </summary>
        /// <param name="outBytes">The bytes to be written.</param>
        /// <param name="byteCount">The number of bytes to write from the input stream.</param>
        /// <param name="channel">The channel to write to.</param>
        public void Write(byte[] outBytes, int byteCount, EChannels channel)
        {
            if (_client == null || !_client.Connected)
                throw new DYMOCommunicationException("Socket is closed. Cannot write");

            try
            {
                _client.GetStream().Write(outBytes, 0, byteCount);
            }
            catch (Exception ex)
            {
                LogAndThrowNetworkException(ex, "Error writing to printer");
            }
        }

        private void LogAndThrowNetworkException(Exception ex, string message)
        {
            // Only I/O and disposed-object failures become DYMOCommunicationException; others are
            // wrapped in a plain Exception.
            if (ex is System.IO.IOException || ex is ObjectDisposedException)
            {
                DYMOLog.Error(ex);
                throw new DYMOCommunicationException(message, ex);
            }
            else
            {
                throw new Exception("Unhandled exception occurs", ex);
            }
        }
    }
}
