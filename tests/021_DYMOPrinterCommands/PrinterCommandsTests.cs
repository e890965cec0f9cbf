/*
 * Exercises printer commands over a loopback TCP socket and over a fake low-level USB channel.
 * FakePrinter listens on a free port, records each request, and replies through a function,
 * optionally splitting the reply with a pause. Each SendCommand gets a fresh CommandProcessorTCP,
 * so every command uses one of the printer's served connections. FakeUsb records writes and
 * answers every read with the same three bytes ending in its Status, which drives the firmware
 * update path. Some commands' simulated replies are also parsed directly, without any transport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using DYMO.PrinterCommands;
using DYMO.PrinterCommands.Commands.PrinterInfo;
using DYMO.PrinterCommands.Commands.UpdateProtocol;
using DYMO.PrinterCommands.Processors;
using Xunit;

namespace Tests._021
{
    /// <summary>A printer on 127.0.0.1: serves a fixed number of connections, one request each; a null answer means silence, and splitAt sends a reply in two parts.</summary>
    sealed class FakePrinter : IDisposable
    {
        /// <summary>
        /// Port 0 lets the OS pick a free port; Port reads the chosen one back after Start.
        /// </summary>
        readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// Requests is filled on the listener's task and read on the test thread, so additions are
        /// made under a lock.
        /// </summary>
        public readonly List<byte[]> Requests = new List<byte[]>();
        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public FakePrinter(int connections, Func<byte[], byte[]> answer, int splitAt = 0)
        {
            _listener.Start();
            Task.Run(() =>
            {
                try
                {
                    // Exactly the given number of clients is accepted in turn, and each request is
                    // taken from a single Read of at most 512 bytes.
                    for (var i = 0; i < connections; i++)
                        using (var client = _listener.AcceptTcpClient())
                        {
                            var stream = client.GetStream();
                            var buffer = new byte[512];
                            var request = buffer.Take(stream.Read(buffer, 0, buffer.Length)).ToArray();
                            lock (Requests) Requests.Add(request);
                            var reply = answer(request);
                            // With splitAt set, the first splitAt bytes go out, then the rest
                            // after 300 ms, so the processor receives the reply in two segments.
                            if (reply != null && splitAt > 0) { stream.Write(reply, 0, splitAt); System.Threading.Thread.Sleep(300); stream.Write(reply, splitAt, reply.Length - splitAt); }
                            else if (reply != null) stream.Write(reply, 0, reply.Length);
                            // This Read blocks until the processor closes the connection, keeping
                            // it open while the reply is read.
                            stream.Read(buffer, 0, buffer.Length); // until the processor closes
                        }
                }
                catch (Exception) { } // stopped by Dispose
            });
        }

        /// <summary>
        /// Each access builds a new processor on the listener's port, and each command sent through
        /// it takes one of the served connections.
        /// </summary>
        public CommandProcessorTCP Processor => new CommandProcessorTCP("127.0.0.1", Port);
        /// <summary>
        /// Stopping the listener makes a pending AcceptTcpClient throw, which the task's catch
        /// swallows.
        /// </summary>
        public void Dispose() => _listener.Stop();
    }

    public class PrinterCommandsTests
    {
        [Fact]
        public async Task StatusIsReadAndLockedOverTcp()
        {
            // Both statuses are serialized with ToByteArray and handed out in queue order: the
            // first to the read command, the second to the lock command.
            var ok = new Lw550PrinterStatus { PrintStatus = EPrintStatus.Printing, PrintJobID = 77, MainBayStatus = EBayStatus.MediaPresentOk, InsertedSKU = "30252", BatteryLevel = 60 };
            var jammed = new Lw550PrinterStatus { PrintStatus = EPrintStatus.Idle, CutterStatus = ECutterStatus.Jammed, InsertedSKU = "" };
            var replies = new Queue<byte[]>(new[] { ok.ToByteArray(), jammed.ToByteArray() });
            using (var printer = new FakePrinter(2, r => replies.Dequeue()))
            {
                var read = await PrinterStatusCommand<Lw550PrinterStatus>.GetReadCommand().SendCommand(printer.Processor);
                var locked = await PrinterStatusCommand<Lw550PrinterStatus>.GetLockCommand().SendCommand(printer.Processor);

                Assert.Equal(ok, read.Result);
                Assert.Equal("30252", read.Result.InsertedSKU);
                Assert.Equal(77, read.Result.PrintJobID);
                // The jammed reply was built as Idle but reads back as Error.
                Assert.Equal(EPrintStatus.Error, locked.Result.PrintStatus); // a jammed cutter overrides the printer's status
                // The read and lock requests differ only in their last byte: 0 for read and 1 for
                // lock.
                Assert.Equal(new byte[] { 0x1B, 0x41, 0x00 }, printer.Requests[0]);
                Assert.Equal(new byte[] { 0x1B, 0x41, 0x01 }, printer.Requests[1]);
            }
        }

        [Fact]
        public async Task VersionIsReadAndJobEndedOverTcp()
        {
            // The 34-byte reply holds the hardware string at offset 0, the firmware string at 16,
            // and two ASCII digits at 32 and 33, from which ProductId is read.
            var reply = new byte[34];
            "LW550 HW".Select(c => (byte)c).ToArray().CopyTo(reply, 0);
            "1.2.3".Select(c => (byte)c).ToArray().CopyTo(reply, 16);
            reply[32] = (byte)'2'; reply[33] = (byte)'8';
            // Only a request whose second byte is 0x56 gets the version reply; the end-of-job
            // request gets no answer and must still complete.
            using (var printer = new FakePrinter(2, r => r[1] == 0x56 ? reply : null))
            {
                await EndOfPrintJobCommand.GetWriteCommand().SendCommand(printer.Processor);
                var version = await new PrinterVersionCommand<PrinterVersionLw5>().SendCommand(printer.Processor);

                Assert.Equal("LW550 HW", version.Result.HardwareVer);
                Assert.Equal("1.2.3", version.Result.FirmwareVer);
                Assert.Equal((ushort)PID.LabelWriter550, version.Result.ProductId);
                Assert.Equal(new byte[] { 0x1B, 0x51 }, printer.Requests[0]);
            }
        }

        [Fact]
        public async Task LanConfigIsWrittenAndReadBackOverTcp()
        {
            byte[] stored = null;
            // the printer keeps the payload of a write (control byte 1) and answers a read with it.
            Func<byte[], byte[]> answer = r =>
            {
                // The byte at index 3 marks a write, whose payload after the six-byte header is
                // kept. A read is answered with a header carrying payload length + 4, control byte
                // 2 and the request's bytes 4 and 5 echoed, followed by the kept payload.
                if (r[3] == 1) { stored = r.Skip(6).ToArray(); return null; }
                return new byte[] { 0x1B, 0x57, (byte)(stored.Length + 4), 2, r[4], r[5] }.Concat(stored).ToArray();
            };
            var config = new NetworkConfiguration { NetworkEnabled = true, IPv4DHCPEnabled = true, IPAddressingMode = EIPAddressingMode.Both,
                IPv4Address = IPAddress.Parse("192.168.7.20"), IPv4SubnetMask = IPAddress.Parse("255.255.255.0"), IPv6Address = IPAddress.Parse("fe80::1") };
            using (var printer = new FakePrinter(2, answer))
            {
                await CommandLANConfig.GetWriteCommand(config).SendCommand(printer.Processor);
                var read = (await CommandLANConfig.GetReadCommand().SendCommand(printer.Processor)).Result;

                // The write header carries length 65 and, in its seventh byte, the flags
                // 0x1|0x2|0x8|0x10 = 0x1B for this configuration.
                Assert.Equal(new byte[] { 0x1B, 0x57, 65, 1, 0x00, 0x70, 0x1 | 0x2 | 0x8 | 0x10 }, printer.Requests[0].Take(7));
                // IPv6 DHCP was never set on the config, so it must read back false.
                Assert.True(read.NetworkEnabled && read.IPv4DHCPEnabled && !read.IPv6DHCPEnabled);
                Assert.Equal(config.IPAddressingMode, read.IPAddressingMode);
                Assert.Equal(config.IPv4Address, read.IPv4Address);
                Assert.Equal(config.IPv4SubnetMask, read.IPv4SubnetMask);
                Assert.Equal(config.IPv6Address, read.IPv6Address);
            }
        }

        [Fact]
        public async Task RepliesArrivingInTwoSegmentsAreReadWhole()
        {
            var ok = new Lw550PrinterStatus { PrintStatus = EPrintStatus.Printing, PrintJobID = 77, InsertedSKU = "30252", BatteryLevel = 60 };
            // three networks found, five asked for: the reply is shorter than the buffer and gives its length in its header.
            var networks = CommandWiFiAvailableNetworks.GetReadCommand(new WiFiAvailableNetworksRequest { MaxNetworks = 5 });
            // Every reply is split after 10 bytes with a 300 ms gap; the status request is
            // recognized by 0x41 as its second byte, and any other request gets the network list.
            using (var printer = new FakePrinter(2, r => r[1] == 0x41 ? ok.ToByteArray() : networks.GetSimulatedBytes(), 10))
            {
                var status = await PrinterStatusCommand<Lw550PrinterStatus>.GetReadCommand().SendCommand(printer.Processor);
                var started = DateTime.UtcNow;
                var found = (await networks.SendCommand(printer.Processor)).Result;

                Assert.Equal(ok, status.Result);
                Assert.Equal(new[] { "Sample Office", "CoolNetwork", "Acme Inc." }, found.NetworkDetails.Select(n => n.SSID));
                // The network list must arrive within 3 seconds, so the reader has to stop at the
                // length given in the reply's header instead of waiting for a full buffer or a
                // timeout.
                Assert.InRange(DateTime.UtcNow - started, TimeSpan.Zero, TimeSpan.FromSeconds(3));
            }
        }

        [Fact]
        public void WiFiStatusAndVersionParseTheirSimulatedReplies()
        {
            var status = CommandWiFiStatus.GetReadCommand();
            // GetResult parses the command's own simulated bytes with no transport, which checks
            // that the byte layout round-trips.
            var parsed = status.GetResult(status.GetSimulatedBytes()).Result;
            Assert.Equal("Sample Network", parsed.SSID);
            Assert.Equal(status.GetSimulatedData().BSSID, parsed.BSSID);
            Assert.Equal(50, parsed.SignalStrength5G);

            var version = CommandWiFiVersion.GetReadCommand();
            Assert.Equal("4.5.6", version.GetResult(version.GetSimulatedBytes()).Result.HardwareVersion);
        }

        [Fact]
        public async Task SilentPrinterTimesOutWithEmptyResult()
        {
            // One connection that never answers: the processor must give up on its own.
            using (var printer = new FakePrinter(1, r => null))
            {
                var started = DateTime.UtcNow;
                var result = await PrinterStatusCommand<Lw550PrinterStatus>.GetReadCommand().SendCommand(printer.Processor);

                Assert.IsType<EmptyCommandResult<Lw550PrinterStatus>>(result);
                Assert.Null(result.Result);
                // An unanswered read yields an EmptyCommandResult with a null Result after 4.5 to
                // 15 seconds.
                Assert.InRange(DateTime.UtcNow - started, TimeSpan.FromSeconds(4.5), TimeSpan.FromSeconds(15));
            }
        }

        /// <summary>A USB-like processor whose low-level channel records writes and answers each read with Esc r and a status.</summary>
        sealed class FakeUsb : CommandProcessor, ILowLevelCommandProcessorProvider, ILowLevelCommandProcessor
        {
            /// <summary>
            /// Each WriteData call is recorded as one buffer, so the count of writes shows how many
            /// chunks were sent.
            /// </summary>
            public readonly List<byte[]> Writes = new List<byte[]>();
            public byte Status;
            public override Task<ICommandResult<TResult>> ProcessCommand<TResult>(BaseCommand<TResult> command) => throw new NotSupportedException();
            public ILowLevelCommandProcessor CreateLowLevelCommandProcessor() => this;
            public void WriteData(byte[] buffer, int? chunkSize = null, TimeSpan? timeout = null, IProgress<double> progress = null) => Writes.Add(buffer);
            /// <summary>
            /// Every read returns the same three bytes ending in Status, whatever was written
            /// before.
            /// </summary>
            public int ReadData(byte[] buffer, TimeSpan? timeout = null) { new byte[] { 0x1B, 0x72, Status }.CopyTo(buffer, 0); return 3; }
            public void TakeLock() { }
            public void Dispose() { }
        }

        [Fact]
        public async Task SecureFirmwareUpdateSendsHeaderSecureHeaderAndImage()
        {
            var firmware = Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray();
            // Status 5 makes the update throw IncorrectResponseAfterSendingStartFWTransfer after
            // two writes; the default Status of 0 lets it finish.
            var refused = new FakeUsb { Status = 5 };
            var ex = await Assert.ThrowsAsync<DYMOPrinterCommandException>(() => SecureFwUpdateCommand.GetWriteCommand(firmware).SendCommand(refused));
            Assert.Equal(FWResult.IncorrectResponseAfterSendingStartFWTransfer, ex.ErrorCode);
            Assert.Equal(2, refused.Writes.Count);

            var usb = new FakeUsb();
            var progress = new List<double>();
            var update = SecureFwUpdateCommand.GetWriteCommand(firmware);
            // SyncProgress calls back at once on the reporting thread, unlike Progress<T>, which
            // posts to a captured context, so the list is complete when SendCommand returns.
            update.Progress = new SyncProgress(progress.Add);
            await update.SendCommand(usb);

            // The expected writes are a six-byte header, then the first 128 bytes of the image,
            // then the remaining 2872 bytes.
            Assert.Equal(new byte[] { 0x1B, 0x52, 0x00, 0x01, 0x00, 0xF1 }, usb.Writes[0]);
            Assert.Equal(firmware.Take(128), usb.Writes[1]);
            Assert.Equal(firmware.Skip(128), usb.Writes[2]);
            // The test expects 110 as the last reported progress value.
            Assert.Equal(110, progress.Last());
        }

        sealed class SyncProgress : IProgress<double>
        {
            readonly Action<double> _report;
            public SyncProgress(Action<double> report) => _report = report;
            public void Report(double value) => _report(value);
        }
    }
}
