using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using DYMO.CrossPlatform.Common.Enums;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.LabelAPI.Helpers;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Printers.Firmware.Enums;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.PrinterCommands;

namespace DYMO.LabelAPI.Interfaces
{
    /// <summary> Settings of one print job. </summary>
    public class PrintParameters
    {
        public int Copies { get; set; } = 1;
        public bool Collate { get; set; }
        public bool Mirror { get; set; }
        public EPrintQuality PrintQuality { get; set; } = EPrintQuality.pqText;
        public PortablePrinterDriver.EPrintDensity PrintDensity { get; set; } = PortablePrinterDriver.EPrintDensity.Normal;
        public EPrinterModel PrinterModel { get; set; }
        public int MaxLineSize { get; set; }
        public ERollSelection RollSelection { get; set; } = ERollSelection.Auto;
        public bool IsDurable { get; set; }
        public bool EnableHighSpeedMode { get; set; }
        public bool UseChainMarks { get; set; }
        public bool PerformSpeedTest { get; set; }
        public ILabel<ILayoutManager> LabelForUpdate { get; set; }
        public DYMOPrintAnalytics PrintAnalytics { get; set; } = new DYMOPrintAnalytics();
        public IDYMOBitmap DymoBitmap { get; set; }
    }

    public interface IDeviceDiscoveryAgent
    {
        EDiscoveryType DiscoveryType { get; }
        IEnumerable<IPrinter> FoundPrinters { get; }
        List<IPrinter> VirtualPrinters { get; }
        event EventHandler<IPrinter> PrinterFound;
        void Start();
        void Stop();
    }
}

namespace DYMO.LabelAPI
{
    internal interface IPrinterCommunicationDecorator
    {
        Task Activate(BaseLegacyPrinterCommunication communication, bool setQueueFromNewLPS = false);
        void Deactivate(BaseLegacyPrinterCommunication communication);
        Task StatusTimerElapsed(BaseLegacyPrinterCommunication communication);
        bool IsNetworkPrinter(BaseLegacyPrinterCommunication communication);
        string GetLegacyStatus(BaseLegacyPrinterCommunication communication);
        bool IsSharedPrinter(BaseLegacyPrinterCommunication communication);
        bool IsConnected(BaseLegacyPrinterCommunication communication);
        string GetPortName(string printerName);
        string GetHostName(BaseLegacyPrinterCommunication communication, bool excludeLocal = false);
        CommandProcessor GetCommandProcessor(BaseLegacyPrinterCommunication communication);
    }

    /// <summary> A communication decorator that knows how its printer is connected. </summary>
    internal interface IPrinterConnectionType
    {
        ConnectionType ConnectionType { get; }
        void UpdateConnectionType(BaseLegacyPrinterCommunication communication);
    }

    internal interface IPrintDecorator
    {
        Task Print(BaseLegacyPrinterCommunication communication, IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters printParam, IResolution resolution);
        Task PrintAsOneJob(BaseLegacyPrinterCommunication communication, IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters printParam, IResolution resolution);
    }

    public interface IBLEDiscovery
    {
        event EventHandler<IPrinter> PrinterFound;
    }

    public interface IBLECommunicationContext
    {
        bool Result { get; set; }
    }

    public interface IBLECommunication
    {
    }

    public interface IPrinterModel
    {
        EPrinterModel PrinterModel { get; }
    }

    public interface IPrinterInfo
    {
        bool IsConnected { get; }
        event EventHandler<bool> IsConnectedChanged;
    }

    public interface ILabelWriterCommunication
    {
    }

    public interface ILabelManagerCommunication
    {
    }

    public interface ILabelWriterRollRecognitionCommunication
    {
    }

    public interface IDiscoverNetworkPrintersHelpers
    {
        List<DiscoveredNetworkPrinter> GetDiscoveredPrinters(Zeroconf.IZeroconfHost host);
        string GetDriverName(string modelName);
    }
}

namespace DYMO.LabelAPI.Public.Interfaces
{
    public interface IBLEConnectionStatus
    {
        void AdvertisementReceived(byte[] manufacturerData);
    }

    public interface ICustomConsumableHelper
    {
        string SKUS_XML { get; }
        string PAPERS_XML { get; }
        string LOGO_PNG { get; }
        bool TryLoadFromFile(string filePath, out XDocument xDoc);
        bool TryLoadFromResource(Type objectType, string filePath, out XDocument xDoc);
        string GetCustomConsumablesRootPath();
        IList<string> GetCustomConsumableImages();
    }

    public interface IFirmwarePrinterManager
    {
        event EventHandler FirmwareCurrentVersionChanged;
        event EventHandler<bool> HasFirmwareUpdateChanged;
        event EventHandler<bool> HasFirmwareProblemChanged;
        bool HasFirmwareUpdate { get; }
        bool HasFirmwareProblem { get; }
        bool HasFirmware { get; }
        Task<FirmwareInstallBlocker> GetInstallBlockers();
        bool IsApplicable(string hardwareVersion);
        void SetAvailableFirmwareInfo(string firmwareVersion = null, string url = null, string firmwareHash = null, DateTime? releaseDate = null);
        void ClearAvailableFirmwareInfo();
        Task<ushort> GetProductId();
        Task<bool> DownloadFirmware(IProgress<double> progress, CancellationToken cancellationToken);
        Task<bool> InstallFirmware(IProgress<double> progress, CancellationToken cancellationToken);
        Task UpdateFirmwareCurrentInfo();
    }

    public interface ISupportFirmwareManagement
    {
        IFirmwarePrinterManager GetFirmwarePrinterManager();
    }
}

namespace DYMO.LabelAPI.Printers.Interfaces
{
    public interface IFirmwareUpdateProcessor
    {
        bool HasFirmware { get; }
        Task<bool> DownloadFirmware(string firmwarePath, string firmwareHash, IProgress<double> progress, CancellationToken cancellationToken);
        Task<bool> InstallFirmware(IProgress<double> progress, CancellationToken cancellationToken);
        Task<FirmwareInstallBlocker> GetInstallBlockers();
    }

    public interface ICommunicationSuspender
    {
        IAsyncDisposable Suspend();
    }
}

namespace DYMO.LabelAPI.PortablePrinterDriver
{
    public interface IPortablePrinterDriver
    {
        byte[] StartDoc();
        byte[] StartPage(PageProperty pageProperty);
        byte[] ProcessRasterLine(byte[] imageData, int imageDataLength);
        byte[] EndPage();
        byte[] EndDoc();
    }
}

namespace DYMO.LabelAPI.Printers.Usb
{
    public interface IUsbPrintDevice : IDisposable
    {
        PID ProductId { get; }
        VID VendorId { get; }
        void WriteData(byte[] buffer, int? chunkSize = null, TimeSpan? timeout = null, IProgress<double> progress = null);
        int ReadData(byte[] buffer, TimeSpan? timeout = null);
    }

    public interface IUsbPrinterDeviceHelper
    {
        bool IsSupported();
        IPrinterSynchronizer CreatePrinterSynchronizer();
        IUsbPrintDevice CreateUsbPrintDevice();
    }

    public interface IPrinterSynchronizer : IDisposable
    {
    }

    public interface IPrinterDeviceLock : IDisposable
    {
    }
}
