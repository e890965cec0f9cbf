/*
 * Carries the network communications protocol over one TCP connection held in _client. Open parses
 * an "address;port" string and connects, waiting at most 15 seconds; Read and Write need an open
 * connection and use the same 15-second socket timeouts. Read either fills the requested count or
 * closes the connection and throws. Stream failures in either direction are logged and rethrown as
 * DYMOCommunicationException, and the channel argument is not used.
 */
using System;
using System.Net.Sockets;

using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Common.Enums;

namespace DYMO.CrossPlatform.Common.Shared.Communications
{
    [DYMOCommunicationsExportAttribute(typeof(ICommunicationsProtocol), ECommunicationMethods.NETWORK)]
    public class TcpCommunications : ICommunicationsProtocol
    {
        const int TIMEOUT_MS = 15000;
        TcpClient _client;

        public void Open(string connectionString)
        {
            // For "host;9100", params1[0] is the host and params1[1] the port; a string without
            // ';' or with a non-numeric port throws from int.Parse or the index, outside the
            // SocketException catch.
            string[] params1 = connectionString.Split(';');  // params = ipaddress ; port
            bool didNotTimeOut = true;

            try
            {
						_client = new TcpClient();
            _client.ReceiveTimeout = TIMEOUT_MS;
            _client.SendTimeout = TIMEOUT_MS;
						IAsyncResult connectResult = _client.BeginConnect(params1[0], int.Parse(params1[1]), null, null);
						// WaitOne returns false when 15 seconds pass without the connect
						// completing, which leads to the exception below.
						didNotTimeOut = connectResult.AsyncWaitHandle.WaitOne(TimeSpan.FromMilliseconds(TIMEOUT_MS));
						if (didNotTimeOut)
						{
							// EndConnect surfaces any error from the attempt, such as a refused
							// connection, as SocketException, which the catch turns into a failed
							// open.
							_client.EndConnect(connectResult);
						}
            }
            catch (SocketException ex)
            {
                DYMOLog.Error(ex);
                didNotTimeOut = false;
            }

            // Reached both on timeout and after a logged SocketException, so callers see one
            // exception type for either failure.
            if (!didNotTimeOut)
            {
                throw new DYMOCommunicationException(string.Format("Unable to connect to TCP endpoint with address {0}", params1[0]));
            }
        }

        public void Close()
        {
            // Does nothing if never opened or no longer connected, so it can be called more than
            // once.
            if (_client != null && _client.Connected)
            {
                _client.Close();
                _client = null;
            }
        }

        public int Read(byte[] inBytes, int byteCount, EChannels channel)
        {
            if (_client == null || !_client.Connected)
            {
                throw new DYMOCommunicationException("Socket is closed. Cannot read");
            }

            int byteRead = 0;
            try
            {
                _client.ReceiveBufferSize = byteCount;
                // A single Read may return fewer bytes than arrived in total, so reads continue
                // until the count is met or the stream ends.
                int chunk;
                while (byteRead < byteCount && (chunk = _client.GetStream().Read(inBytes, byteRead, byteCount - byteRead)) > 0)
                {
                    byteRead += chunk;
                }
            }
            catch (Exception ex)
            {
                LogAndThrowNetworkException(ex, "Error reading from printer");
            }

            //  Did we get everything?
            if (byteRead < byteCount)
            {
                // A short read means the stream ended early; closing here makes later Read or
                // Write calls fail at the closed-socket check.
                Close();
                throw new DYMOCommunicationException(string.Format("Unable to read all bytes. Expected: {0}, Actual: {1}", byteCount, byteRead));
            }
            return byteRead;
        }

        public void Write(byte[] outBytes, int byteCount, EChannels channel)
        {
            if (_client == null || !_client.Connected)
            {
                throw new DYMOCommunicationException("Socket is closed. Cannot write");
            }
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
            // Only IOException and ObjectDisposedException, raised by a broken or closed stream,
            // are wrapped; any other exception is rethrown as it is.
            if (ex is System.IO.IOException || ex is ObjectDisposedException)
            {
                DYMOLog.Error(ex);
                throw new DYMOCommunicationException(message);
            }
            else
            {
                throw ex;
            }

        }
    }
}
