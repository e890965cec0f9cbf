using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;
using Xunit;

namespace Tests._003
{
	[Collection("ServiceLocator")]
	public class PrintJobTests
	{
		public PrintJobTests()
		{
			ServiceLocator.Instance.AddAssemblyToLocator(typeof(LabelFactory).Assembly);
			ServiceLocator.Instance.AddAssemblyToLocator(typeof(DYMO.LabelAPI.Skia.SkiaDYMOBitmap).Assembly);
		}

		internal static ILabel<ILayoutManager> LabelWithShape(string name)
		{
			var info = LabelInfoFactory.GetLabelInfoByName(name);
			ILabel<ILayoutManager> label = LabelFactory.CreateDynamicLabel((IDieCutLabelInfo)info);
			label.LayoutManager.AddLabelObject<IShapeObject>();
			return label;
		}

		private static int IndexOf(byte[] data, params byte[] seq)
		{
			for (int i = 0; i + seq.Length <= data.Length; i++)
				if (seq.Select((b, j) => data[i + j] == b).All(x => x)) return i;
			return -1;
		}

		[Fact] // LabelWriter job
		public async Task LabelWriterJob()
		{
			var prms = new PrintParameters { Copies = 2 };
			var data = await new PRNConverterHelpers().GetPrintData(new[] { LabelWithShape("30252 Address") }, EPrinterModel.LabelWriter, prms, new Resolution(300));
			Assert.Equal(new byte[] { 0x1B, 0x73 }, data.Take(2));                       // start of job
			Assert.True(IndexOf(data, 0x1B, (byte)'e') > 0 && IndexOf(data, 0x1B, (byte)'h') > 0); // density, quality
			Assert.True(IndexOf(data, 0x1B, 0x44) > 0 && data.Skip(IndexOf(data, 0x1B, 0x44) + 8).Any(b => b != 0)); // raster with the shape's dots
			Assert.Equal(new byte[] { 0x1B, 0x47, 0x1B, 0x45, 0x1B, 0x51 }, data.Skip(data.Length - 6)); // end of page, label, job
		}

		[Fact] // LabelManager tape jobs (centred on the tape by default): one raster line per dot of the label's length
		public async Task TapeJob()
		{
			foreach (var (tape, length) in new[] { ("6mm", 2f), ("12mm", 3f), ("24mm", 4f) })
				foreach (var model in new[] { EPrinterModel.LM640, EPrinterModel.MobileLabeler })
				{
					var info = LabelInfoFactory.GetAllLabelInfos().First(i => i.PaperInfo.Name.StartsWith(tape));
					ILabel<ILayoutManager> label = LabelFactory.CreateContinuousLabel((IContinuousLabelInfo)info, length);
					label.LayoutManager.AddLabelObject<IShapeObject>();
					var data = await new PRNConverterHelpers().GetPrintData(new[] { label }, model, new PrintParameters(), new Resolution(180));
					int header = IndexOf(data, 0x1B, 0x44);
					Assert.Equal((int)((length - 1) * 180), BitConverter.ToInt32(data, header + 4)); // the length between leader and trailer
					Assert.Equal((int)Math.Round(label.LayoutBounds.Size.Height * 180), BitConverter.ToInt32(data, header + 8)); // dots across the tape
					Assert.True(data.Skip(header + 12).Take(data.Length - header - 17).Any(b => b != 0)); // raster lines with the shape's dots
					Assert.Equal(new byte[] { 0x1B, 0x51 }, data.Skip(data.Length - 2));
				}
		}

		private sealed class RecordingTransport : DYMO.CrossPlatform.Common.Interfaces.ICommunicationsProtocol
		{
			public readonly List<byte> Written = new List<byte>();
			public int Closed;
			public Task Open(string connectionString) => Task.CompletedTask;
			public void Close() => Closed++;
			public int Read(byte[] inBytes, int byteCount, DYMO.CrossPlatform.Common.Interfaces.EChannels channel) => 0;
			public void Write(byte[] outBytes, int byteCount, DYMO.CrossPlatform.Common.Interfaces.EChannels channel) => Written.AddRange(outBytes.Take(byteCount));
		}

		/// <summary> A LabelManager that answers the lock request with an idle status, then drops the connection. </summary>
		private sealed class DroppingTransport : DYMO.CrossPlatform.Common.Interfaces.ICommunicationsProtocol
		{
			private int _reads;
			public Task Open(string connectionString) => Task.CompletedTask;
			public void Close() { }
			public int Read(byte[] inBytes, int byteCount, DYMO.CrossPlatform.Common.Interfaces.EChannels channel)
			{
				if (_reads++ > 0) throw new System.IO.IOException("connection dropped");
				Array.Clear(inBytes, 0, byteCount);
				inBytes[7] = 1; // cutter idle; print, head and error all 0 (idle, ok, none)
				return byteCount;
			}
			public void Write(byte[] outBytes, int byteCount, DYMO.CrossPlatform.Common.Interfaces.EChannels channel) { }
		}

		[Fact] // the connection drops during a LabelManager job: the job ends with a printer error instead of waiting for ever
		public async Task PrintEndsWhenConnectionDrops()
		{
			var info = LabelInfoFactory.GetAllLabelInfos().First(i => i.PaperInfo.Name.StartsWith("12mm"));
			ILabel<ILayoutManager> label = LabelFactory.CreateContinuousLabel((IContinuousLabelInfo)info, 2f);
			var comm = new LabelManagerCommunication("LabelManager", "DYMO MobileLabeler", new DroppingTransport());
			try
			{
				var job = Task.Run(() => comm.Print(label, new PrintParameters(), new Resolution(180)));
				Assert.Same(job, await Task.WhenAny(job, Task.Delay(TimeSpan.FromSeconds(10))));
				await Assert.ThrowsAsync<DYMOPrinterException>(() => job);
			}
			finally
			{
				await comm.Deactivate();
			}
		}

		/// <summary> A printer that is not kept connected, with the given polling mode and model. </summary>
		private sealed class PollingComm : BasePrinterCommunication<CommandResultStatus>
		{
			private readonly EPollingMode _mode;
			private readonly EPrinterModel _model;
			public PollingComm(EPollingMode mode, EPrinterModel model, RecordingTransport transport) : base("usb", "test", transport) { _mode = mode; _model = model; }
			protected override EPollingMode PollingMode => _mode;
			protected override TimeSpan IdleStatusInterval => TimeSpan.FromHours(1);
			public override EPrinterModel PrinterModel => _model;
			public override int MaxLineSize => 84;
			public override bool KeepConnectionAlive => false;
			protected override bool CheckPrinterStatus() => true;
			protected override void HandleStatusResult(CommandResultStatus oldValue, CommandResultStatus newValue) { }
		}

		[Fact] // a conversion that fails before after-print polling began reports its own error
		public async Task AfterPrintingConversionErrorSurfaces()
		{
			var comm = new PollingComm(EPollingMode.AfterPrinting, EPrinterModel.PnPDemo, new RecordingTransport());
			await Assert.ThrowsAsync<InvalidOperationException>(() => comm.Print(LabelWithShape("30252 Address"), new PrintParameters(), new Resolution(300)));
		}

		[Fact] // a wireless LabelWriter that is not kept connected prints, and is disconnected after a print polled between pages
		public async Task BetweenPagesPrintClosesConnection()
		{
			var transport = new RecordingTransport();
			await new PollingComm(EPollingMode.BetweenPages, EPrinterModel.LabelWriterWireless, transport).Print(LabelWithShape("30252 Address"), new PrintParameters(), new Resolution(300));
			Assert.Equal(1, transport.Closed);
		}

		/// <summary> A BLE label maker that takes every write and never answers. </summary>
		private sealed class SilentBLEDecorator : DYMO.LabelAPI.Printers.BaseLabelManagerBLEPrintDecorator
		{
			protected override Task<bool> InitializeConnection() => Task.FromResult(true);
			protected override Task<bool> WriteData(byte[] data) => Task.FromResult(true);
			protected override Task CleanupConnection() => Task.CompletedTask;
			protected override Task SaveDebugPrintData(byte[] bytes) => Task.CompletedTask;
		}

		[Fact] // a BLE label maker that never answers the lock request fails the print instead of hanging
		public async Task SilentBLEPrinterFailsPrint()
		{
			var info = LabelInfoFactory.GetAllLabelInfos().First(i => i.PaperInfo.Name.StartsWith("12mm"));
			var job = new SilentBLEDecorator().Print(null, new[] { LabelFactory.CreateContinuousLabel((IContinuousLabelInfo)info, 2f) }, new PrintParameters(), new Resolution(180));
			Assert.Same(job, await Task.WhenAny(job, Task.Delay(TimeSpan.FromSeconds(20))));
			Assert.Contains("print lock", (await Assert.ThrowsAsync<DYMOPrinterException>(() => job)).Message);
		}

		/// <summary> A BLE LabelWriter whose status replies the test hands in. </summary>
		private sealed class RollComm : LWRollDetectionCommunication
		{
			public RollComm() : base("LabelWriter", "DYMO LabelWriter 550", null) { }
			public void Report(byte mainBayStatus)
			{
				var status = new CommandResultStatusRollDetection();
				var reply = new byte[32];
				reply[10] = mainBayStatus;
				status.SetRawBytes(reply);
				StatusResult = status;
			}
		}

		[Fact] // a status with a counterfeit roll tells the roll's subscribers
		public void RollStatusRaisesRollEvents()
		{
			var comm = new RollComm();
			int rolls = 0, unknown = 0;
			comm.RollStatusChanged += (s, e) => rolls++;
			comm.UnknownLabelInserted += (s, e) => unknown++;
			comm.Report((byte)CommandResultStatus.EMainBayStatus.MediaPresentCounterfeit);
			Assert.Equal((1, 1), (rolls, unknown));
		}

		[Fact] // the converter the printer communications find in the locator
		public void ConverterSendsBitmapAsRasterJob()
		{
			var transport = new RecordingTransport();
			var bitmap = BitmapFactory.CreateTrimmed(LabelWithShape("30252 Address"), new Resolution(300), false, false);
			ServiceLocator.Instance.CreateTypeFromInterface<IPRNConverter>().PrintBitmap(bitmap, transport, new PrintParameters { Copies = 2 }, null);
			var data = transport.Written.ToArray();
			Assert.Equal(new byte[] { 0x1B, 0x73 }, data.Take(2));
			Assert.Equal(2, Enumerable.Range(0, data.Length - 1).Count(i => data[i] == 0x1B && data[i + 1] == 0x44)); // two pages
			Assert.Equal(new byte[] { 0x1B, 0x51 }, data.Skip(data.Length - 2));
		}
	}
}
