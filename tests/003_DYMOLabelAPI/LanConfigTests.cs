/*
 * Checks that a LAN-configurable LabelWriter reads its network configuration from the printer
 * through a command processor. TcpDecorator answers every platform hook with a fixed value and
 * hands out the given processor. The fake printer replies to the configuration read with a payload
 * cut from the library's own write command, so the read must decode what the write command
 * encodes.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Printers;
using DYMO.PrinterCommands;
using DYMO.PrinterCommands.Commands;
using Xunit;

namespace Tests._003
{
	/// <summary> The platform side of a LAN-configurable LabelWriter: its commands go to a TCP processor. </summary>
	internal sealed class TcpDecorator : IPrinterCommunicationDecorator
	{
		private readonly CommandProcessor _processor;
		public TcpDecorator(CommandProcessor processor) { _processor = processor; }
		public Task Activate(BaseLegacyPrinterCommunication c, bool setQueueFromNewLPS = false) => Task.CompletedTask;
		public void Deactivate(BaseLegacyPrinterCommunication c) { }
		public Task StatusTimerElapsed(BaseLegacyPrinterCommunication c) => Task.CompletedTask;
		public bool IsNetworkPrinter(BaseLegacyPrinterCommunication c) => true;
		public string GetLegacyStatus(BaseLegacyPrinterCommunication c) => string.Empty;
		public bool IsSharedPrinter(BaseLegacyPrinterCommunication c) => false;
		public bool IsConnected(BaseLegacyPrinterCommunication c) => true;
		public string GetPortName(string printerName) => "127.0.0.1";
		public string GetHostName(BaseLegacyPrinterCommunication c, bool excludeLocal = false) => "127.0.0.1";
		public CommandProcessor GetCommandProcessor(BaseLegacyPrinterCommunication c) => _processor;
	}

	public class LanConfigTests
	{
		[Fact]
		public async Task LanConfigurationReadFromPrinter()
		{
			// the printer answers a LAN configuration read with the payload of this configuration
			var config = new NetworkConfiguration { NetworkEnabled = true, IPAddressingMode = EIPAddressingMode.Both,
				IPv4Address = IPAddress.Parse("192.168.7.20"), IPv4SubnetMask = IPAddress.Parse("255.255.255.0"), IPv6Address = IPAddress.Parse("fe80::1") };
			// The first six bytes of the write request are dropped and the rest kept as the
			// configuration the printer holds.
			var stored = CommandLANConfig.GetWriteCommand(config).GetRequestBytes().Skip(6).ToArray();
			// A request starting 0x1B 0x57 gets a reply of those two bytes, a length byte counting
			// the payload plus four, a 2, the request's bytes 4 and 5 echoed, then the payload;
			// any other request gets null.
			Func<byte[], byte[]> answer = r => r[0] == 0x1B && r[1] == 0x57
				? new byte[] { 0x1B, 0x57, (byte)(stored.Length + 4), 2, r[4], r[5] }.Concat(stored).ToArray() : null;
			using (var printer = new Tests._021.FakePrinter(4, answer))
			{
				var comm = new LabelWriterLANConfigPrinterCommunication("LAN LabelWriter", "DYMO LabelWriter 550 Turbo", new TcpDecorator(printer.Processor), null);
				try
				{
					var read = await comm.GetLANConfiguration();
					Assert.Equal(config.IPv4Address, read.IPv4Address);
					Assert.Equal(config.IPv4SubnetMask, read.IPv4SubnetMask);
					Assert.False(read.IPv4DHCPEnabled);
				}
				finally
				{
					// Disposed inside the using block, so the communication is closed before the
					// fake printer is.
					comm.Dispose();
				}
			}
		}
	}
}
