/*
 * Checks that the LW5xx firmware manager keeps a downloaded file only when its MD5 matches the
 * advertised hash, using a local file URI as the download source. A second call with a wrong hash
 * both fails and clears the firmware the first call accepted.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using DYMO.LabelAPI.Printers.Firmware.Lw5xx;
using Xunit;

namespace Tests._003
{
	public class FirmwareTests
	{
		[Fact]
		public async Task FirmwareFileCheckedByMd5()
		{
			var file = Path.Combine(Path.GetTempPath(), "lw5xx-" + Guid.NewGuid() + ".bin");
			File.WriteAllBytes(file, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });
			try
			{
				string md5;
				using (var h = MD5.Create())
					md5 = BitConverter.ToString(h.ComputeHash(File.ReadAllBytes(file))).Replace("-", "").ToLowerInvariant();
				var manager = new Lw5xxFirmwarePrinterManager(null, null);
				var progress = new Progress<double>();

				manager.SetAvailableFirmwareInfo("FWAP010200000000", new Uri(file).AbsoluteUri, md5);
				Assert.True(await manager.DownloadFirmware(progress, CancellationToken.None));
				Assert.True(manager.HasFirmware);

				manager.SetAvailableFirmwareInfo("FWAP010200000000", new Uri(file).AbsoluteUri, "00112233445566778899aabbccddeeff");
				Assert.False(await manager.DownloadFirmware(progress, CancellationToken.None));
				Assert.False(manager.HasFirmware);
			}
			finally
			{
				File.Delete(file);
			}
		}
	}
}
