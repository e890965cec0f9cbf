/*
 * Firmware update items, and a service that takes the available updates and checks one printer or
 * all printers asynchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.CrossPlatform.Services.Interfaces
{
    public interface IFwUpdateItem
    {
        string HardwareVersion { get; }

        string FirmwareVersion { get; }

        /// <summary>
        /// ushort limits the product id to 0 through 65535.
        /// </summary>
        ushort ProductId { get; }

        string DownloadUrl { get; }

        string FirmwareHash { get; }

        /// <summary>
        /// Nullable, so an item may have no release date.
        /// </summary>
        System.DateTime? ReleaseDate { get; }
    }

    public interface IFirmwareService : IDYMOService
    {
        bool UpdateAvailableFirmwares(IEnumerable<IFwUpdateItem> fwUpdateItems);

        Task CheckAllPrinters();

        Task CheckPrinterUpdates(IPrinterCommunication printerCommunication);
    }
}
