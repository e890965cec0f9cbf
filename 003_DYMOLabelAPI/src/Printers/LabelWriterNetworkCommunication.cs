/*
 * Talks to a LabelWriter over raw TCP using a host and port. A connection probe sets IsConnected,
 * status reads send the read command, and print jobs can take a printer lock before writing print
 * data. Each operation opens its own TcpClient through OpenClient, bounded by a 15-second timeout,
 * and disposes it afterwards. The shared TcpClientInUse flag makes the probe and status reads
 * stand aside while a print job holds a connection. A timer clears the probe's cached result every
 * 50 seconds so that the port is probed again.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common;
using DYMO.PrinterCommands;

namespace DYMO.LabelAPI.Printers
{
  internal sealed class LabelWriterNetworkCommunication : LabelWriterRollDetectionPrinterCommunication
  {
    internal LabelWriterNetworkCommunication(string printerName,
                                             string driverName,
                                             IPrinterCommunicationDecorator printerCommDecorator,
                                             IPrintDecorator printDecorator,
                                             string connString) :
      base(printerName, driverName, printerCommDecorator, printDecorator)
    {
      // connString must hold the host, then the port, separated by ';'. For example, "host;9100"
      // gives HostName "host" and Port 9100. With no second part the indexing throws, and a
      // non-numeric port makes int.Parse throw.
      var delim = new char[] { ';' };
      var retval = connString.Split(delim);
      HostName = retval[0];
      Port = int.Parse(retval[1]);
      // Due time 0 and period 50000 ms clear the flag at once and then every 50 seconds. After a
      // successful probe, UpdateConnectionStatus skips probing for up to 50 seconds. A failed
      // probe leaves the flag false, so the next call probes again.
      _checkConnectionTimer = new Timer(p =>
      {
        _isConnectionChecked = false;
      }, /*initial state*/ null, /*due time*/0, /*period*/ 50000);
    }

    protected override Task UpdateConnectionStatus()
    {
      // Probing is skipped while a cached success still holds or while a print job has the in-use
      // flag set.
      if (_isConnectionChecked || TcpClientInUse)
      {
        return Task.CompletedTask;
      }

      try
      {
        // Opening and closing the client only proves the port accepts connections; a failure
        // reports the printer disconnected.
        using (var tcpcl = new TcpClient(HostName, Port))
        {
          TcpClientInUse = true;
          IsConnected = true;
          _isConnectionChecked = true;
        }
        return Task.CompletedTask;
      }
      catch (Exception ex)
      {
        Console.WriteLine(ex);
        IsConnected = false;
      }
      finally
      {
        TcpClientInUse = false;
      }

      return Task.CompletedTask;
    }

    protected override async Task<ICommandResult<PrinterStatus>> SendStatusCommand()
    {
      ICommandResult<PrinterStatus> result = EmptyCommandResult<PrinterStatus>.New();

      var statusCommand = PrinterStatusCommand<Lw550PrinterStatus>.GetReadCommand();
      try
      {
        // Throwing here lands in the silent catch below, so a status read during a print job
        // returns the empty result without logging.
        if (TcpClientInUse)
        {
          throw new DYMOTcpClientInUseException();
        }

        using (var tcpClient = await OpenClient())
        {
          using (var statusStream = tcpClient.GetStream())
          {
            tcpClient.ReceiveBufferSize = statusCommand.GetResponseLength();
            result = await ExecuteCommand(statusCommand, statusStream);
          }
        }
      }
      catch (DYMOTcpClientInUseException)
      {
      }
      catch (Exception ex)
      {
        // Any other failure is logged, and the empty result created above is returned instead of
        // an exception.
        DYMOLog.Info(ex.Message, "This might be failed if the communication is not established.");
      }

      return result;
    }

    internal async Task<bool> SendDataToPrinter(byte[] prnData, int prnDataLength, bool islockRequired = false)
    {
      // The flag is set before connecting, so probes and status reads return early for the whole
      // job. The finally block clears it on every exit path, including the early false return.
      TcpClientInUse = true;
      var lockCommand = PrinterStatusCommand<Lw550PrinterStatus>.GetLockCommand();
      var gotLock = false;
      var success = false;
      try
      {
        // OpenClient returns null on timeout; the job then reports false.
        using (var client = await OpenClient())
        {
          if (client == null)
          {
            return false;
          }
          using (var printStream = client.GetStream())
          {

            if (islockRequired)
            {
              // The lock command gets up to three attempts. An attempt is retried when the reply
              // is incomplete or the printer is not idle. After three misses gotLock stays false,
              // nothing is written, and the method returns false.
              for (var i = 0; i < 3; i++)
              {
                _ = lockCommand.GetRequestBytes();
                _ = new byte[lockCommand.GetResponseLength()];
                try
                {
                  client.ReceiveBufferSize = lockCommand.GetResponseLength();
                  var result = await ExecuteCommand(lockCommand, printStream);
                  if (result.RawResponse == null)
                  {
                    continue;
                  }
                  // The lock counts as taken only when the reply shows job ID 0, print head Ok and
                  // status Idle.
                  if (result.Result.PrintJobID == 0 && result.Result.PrintHeadStatus == EPrintHeadStatus.Ok && result.Result.PrintStatus == EPrintStatus.Idle)
                  {
                    gotLock = true;
                    break;
                  }
                }
                catch (SocketException ex)
                {
                  DYMOLog.Error(ex);
                }
                catch (Exception ex)
                {
                  DYMOLog.Error(ex);
                }
              }
            }
            else
            {
              gotLock = true;
            }

            if (gotLock)
            {
              var writeTask = printStream.WriteAsync(prnData, 0, prnData.Length);
              // The write is raced against _timeout (15000 ms). Success requires the write to
              // finish first and to have run to completion.
              var completedTask = await Task.WhenAny(writeTask, Task.Delay(_timeout));
              success = completedTask == writeTask && writeTask.Status == TaskStatus.RanToCompletion;
            }
          }
        }
      }
      finally
      {
        TcpClientInUse = false;
      }
      return success;
    }

    /// <summary>
    /// Writes the request, then does a single read. A result is built only when that one read
    /// returns exactly the expected number of bytes; otherwise null is returned. Socket and other
    /// exceptions are logged and also give null.
    /// </summary>
    private async Task<ICommandResult<TResult>> ExecuteCommand<TResult>(BaseCommand<TResult> command, NetworkStream stream)
    {
      var requestBytes = command.GetRequestBytes();
      var expectedResponseLength = command.GetResponseLength();
      var responseBuffer = new byte[expectedResponseLength];

      ICommandResult<TResult> result = null;
      try
      {
        stream.Write(requestBytes, 0, requestBytes.Length);
        var newlyReadLength = await stream.ReadAsync(responseBuffer, 0, expectedResponseLength);

        if (newlyReadLength == expectedResponseLength)
        {
          result = command.GetResult(responseBuffer);
          result.RawResponse = responseBuffer;
        }
      }
      catch (SocketException ex)
      {
        DYMOLog.Error(ex);
      }
      catch (Exception ex)
      {
        DYMOLog.Error(ex);
      }

      if (result != null)
        result.RawResponse = responseBuffer;

      return result;
    }

    private async Task<TcpClient> OpenClient()
    {
      // The socket timeouts and the connect race all use the same 15000 ms.
      var newTcpClient = new TcpClient { SendTimeout = _timeout, ReceiveTimeout = _timeout };
      try
      {
        var connecTask = newTcpClient.ConnectAsync(HostName, Port);

        // If the delay wins, null is returned instead of the client. A SocketException while
        // connecting also gives null.
        var completedTask = await Task.WhenAny(connecTask, Task.Delay(_timeout));
        if (completedTask == connecTask)
        {
          await connecTask;
          return newTcpClient;
        }
      }
      catch (SocketException ex)
      {
        DYMOLog.Error(ex);
      }

      return null;
    }
    internal readonly string HostName;
    internal readonly int Port;
    /// <summary>
    /// Set by print jobs and by the probe; status reads and probes return early while it is true.
    /// </summary>
    internal bool TcpClientInUse;

    private readonly int _timeout = 15000;
    private Timer _checkConnectionTimer;
    private bool _isConnectionChecked;
  }
}
