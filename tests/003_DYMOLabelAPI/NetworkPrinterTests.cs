/*
 * Tests printing to a network LabelWriter against an in-process fake printer on loopback port
 * 9100. The fake accepts each TCP connection on its own background task. A short read that begins
 * with the two bytes of the status/lock request gets a zero-filled reply of the length the command
 * expects, and every other read is appended to one job buffer shared under a lock. WaitForJob
 * polls that buffer. The tests create the printer through the network discovery agent, then check
 * either the bytes that arrive or the connection state once the fake has gone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.PrinterDiscovery;
using DYMO.PrinterCommands;
using Xunit;

namespace Tests._003
{
	/// <summary> A LabelWriter on 127.0.0.1:9100: answers status/lock requests with an idle status, records the rest. </summary>
	internal sealed class FakeNetworkPrinter : IDisposable
	{
		private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 9100);
		private readonly List<byte> _job = new List<byte>();
		private readonly CancellationTokenSource _stop = new CancellationTokenSource();

		public FakeNetworkPrinter()
		{
			_listener.Start();
			Task.Run(AcceptLoop);
		}

		private async Task AcceptLoop()
		{
			var status = PrinterStatusCommand<Lw550PrinterStatus>.GetLockCommand();
			// Only the first two bytes of the lock request are compared against each read, not the
			// whole request.
			var prefix = status.GetRequestBytes().Take(2).ToArray();
			while (!_stop.IsCancellationRequested)
			{
				TcpClient client;
				// Once Dispose stops the listener, the pending accept throws and the loop returns
				// here.
				try { client = await _listener.AcceptTcpClientAsync(); } catch { return; }
				_ = Task.Run(async () =>
				{
					using (client)
					using (var stream = client.GetStream())
					{
						var buffer = new byte[65536];
						int n;
						while ((n = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
						{
							// The n < 8 bound keeps a job chunk that happens to start with the
							// same two bytes from being taken for a status request; such a chunk
							// is recorded instead.
							if (n >= 2 && buffer[0] == prefix[0] && buffer[1] == prefix[1] && n < 8)
								await stream.WriteAsync(new byte[status.GetResponseLength()], 0, status.GetResponseLength());
							else
								lock (_job) _job.AddRange(buffer.Take(n));
						}
					}
				});
			}
		}

		public async Task<byte[]> WaitForJob(TimeSpan timeout)
		{
			// The buffer is checked every 200 ms, so a 20 s timeout gives about 100 checks. After
			// the timeout it returns whatever arrived, and the test's content asserts then report
			// the failure.
			for (var waited = TimeSpan.Zero; waited < timeout; waited += TimeSpan.FromMilliseconds(200))
			{
				// A job counts as complete once its last two bytes are ESC Q (0x1B 0x51), the
				// end-of-job pair the test also asserts.
				lock (_job)
					if (_job.Count >= 2 && _job[_job.Count - 2] == 0x1B && _job[_job.Count - 1] == 0x51)
						return _job.ToArray();
				await Task.Delay(200);
			}
			lock (_job) return _job.ToArray();
		}

		public void Dispose()
		{
			_stop.Cancel();
			_listener.Stop();
		}
	}

	[Collection("ServiceLocator")]
	public class NetworkPrinterTests
	{
		public NetworkPrinterTests()
		{
			ServiceLocator.Instance.AddAssemblyToLocator(typeof(LabelFactory).Assembly);
			ServiceLocator.Instance.AddAssemblyToLocator(typeof(DYMO.LabelAPI.Skia.SkiaDYMOBitmap).Assembly);
		}

		[Fact] // print over TCP to the printer the network discovery creates
		public async Task PrintJobReachesNetworkPrinter()
		{
			using (var fake = new FakeNetworkPrinter())
			{
				// No port is passed here; the printer reaches the fake listening on 9100.
				var printer = new NetworkDeviceDiscoveryAgent().CreatePrinter("LabelWriter on loopback", "127.0.0.1", "DYMO LabelWriter 550 Turbo");
				try
				{
					await printer.Print(PrintJobTests.LabelWithShape("30252 Address"), new PrintParameters());
					var job = await fake.WaitForJob(TimeSpan.FromSeconds(20));
					Assert.Equal(new byte[] { 0x1B, 0x73 }, job.Take(2));
					Assert.Equal(new byte[] { 0x1B, 0x45, 0x1B, 0x51 }, job.Skip(job.Length - 4));
				}
				finally
				{
					printer.Dispose();
				}
			}
		}

		[Fact] // a network printer that was reachable and then goes away is reported disconnected
		public async Task UnreachablePrinterIsDisconnected()
		{
			IPrinter printer;
			using (var fake = new FakeNetworkPrinter())
			{
				printer = new NetworkDeviceDiscoveryAgent().CreatePrinter("LabelWriter on loopback", "127.0.0.1", "DYMO LabelWriter 550 Turbo");
				// The fake stays up for this second while the printer is created, and the using
				// block disposes it before the connection is examined.
				await Task.Delay(1000);
			}
			var comm = (DYMO.LabelAPI.Printers.LabelWriterNetworkCommunication)printer.PrinterCommunication;
			try
			{
				Assert.True(comm.IsConnected);
				// the next probe period (every 50 s) starts
				typeof(DYMO.LabelAPI.Printers.LabelWriterNetworkCommunication).GetField("_isConnectionChecked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(comm, false);
				// With the checked flag cleared, this refresh probes again, and with the listener
				// stopped the printer is expected to read as disconnected.
				await comm.RefreshPrinterConnection();
				Assert.False(comm.IsConnected);
			}
			finally
			{
				printer.Dispose();
			}
		}
	}
}
