/*
 * Stores firmware update offers per product ID and pushes the matching offer to each printer that
 * supports firmware management. UpdateAvailableFirmwares fills the shared dictionary, and
 * CheckPrinterUpdates later reads it for each printer's product ID. The first stored item that
 * applies to the printer's hardware version is set as the available firmware; if none applies, the
 * printer's info is cleared.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
	[DYMOServiceExport(typeof(IFirmwareService))]
	public class FirmwareService : IFirmwareService
	{
		/// <summary>
		/// Keyed by product ID. Each list keeps items in the order they were first added, and that
		/// order decides which applicable item wins.
		/// </summary>
		private readonly IDictionary<ushort, IList<IFwUpdateItem>> _firmwareUpdates = new Dictionary<ushort, IList<IFwUpdateItem>>();

		/// <summary>
		/// Returns true if at least one item was newly stored. An item already in its product's
		/// list (by Contains equality) is skipped.
		/// </summary>
		public bool UpdateAvailableFirmwares(IEnumerable<IFwUpdateItem> fwUpdateItems)
		{
			var result = false;

			foreach (var item in fwUpdateItems)
			{
				IList<IFwUpdateItem> items;
				if (_firmwareUpdates.TryGetValue(item.ProductId, out items))
				{
					if (!items.Contains(item))
					{
						items.Add(item);
						result = true;
					}
				}
				else
				{
					_firmwareUpdates.Add(item.ProductId, new List<IFwUpdateItem> { item });
					result = true;
				}
			}

			return result;
		}

		public async Task CheckAllPrinters()
		{
			var printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>().Value;
			foreach (var printer in printerService.Printers)
			{
				await CheckPrinterUpdates(printer.PrinterCommunication);
			}
		}

		public async Task CheckPrinterUpdates(IPrinterCommunication printerCommunication)
		{
			var printerCommunicationWithFw = printerCommunication as ISupportFirmwareManagement;
			if (printerCommunicationWithFw == null) return;
			var firmwarePrinterManager = printerCommunicationWithFw.GetFirmwarePrinterManager();
			if (firmwarePrinterManager == null) return;
			var productId = await firmwarePrinterManager.GetProductId();
			// A product ID of zero ends the check without setting or clearing any firmware info.
			if (productId == 0) return;

			var fwUpdateItems = _firmwareUpdates.TryGetValue(productId, out var items)
				? items
				: Enumerable.Empty<IFwUpdateItem>();

			// Example: stored items for one product with hardware versions [1, 2]; if both apply,
			// the version 1 item is chosen because it was added first.
			var appItem = fwUpdateItems.FirstOrDefault(item => firmwarePrinterManager.IsApplicable(item.HardwareVersion));

			if (appItem != null)
			{
				firmwarePrinterManager.SetAvailableFirmwareInfo(appItem.FirmwareVersion, appItem.DownloadUrl, appItem.FirmwareHash, appItem.ReleaseDate);
			}
			else
			{
				// Clears any earlier offer, so a printer with no applicable item shows no stale
				// update.
				firmwarePrinterManager.ClearAvailableFirmwareInfo();
			}
		}
	}
}
