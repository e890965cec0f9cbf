using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using DYMO.CALROREX.Neptune;
using DYMO.CALROREX.Runtime.TS;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.CALROREX.LM500TS
{
    /// <summary>
    /// The one state the LabelManager 500TS views and view models share: the printer and its device,
    /// the label being designed, the data source, the rows to download and where they go.
    /// </summary>
    public class ModelMediator : INotifyPropertyChanged
    {
        public const string CURRENTLABEL = "CurrentLabel";
        public const string DATASOURCE = "DymoDataSource";

        private static readonly ModelMediator _instance = new ModelMediator();
        private readonly TsLabelCreator _labelCreator = new TsLabelCreator();
        private CalrorexPrinter _printer;
        private NeptuneDevice _neptuneDevice;
        private TsLabel _currentLabel = new TsLabel();
        private DymoOleDataSource _dymoDataSource;
        private List<int> _rowIndicesToDownload = new List<int>();

        public static ModelMediator Instance
        {
            get { return _instance; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public CalrorexPrinter Printer
        {
            get { return _printer; }
            set
            {
                _printer = value;
                OnPropertyChanged("Printer");
            }
        }

        /// <summary>
        /// The device of the current printer, opened on first use.
        /// </summary>
        public INeptuneDevice NeptuneDevice
        {
            get
            {
                if (_neptuneDevice == null && Printer != null)
                    _neptuneDevice = new NeptuneDevice(Printer.PrinterName);
                return _neptuneDevice;
            }
        }

        public void ReleaseNeptuneDevice()
        {
            if (_neptuneDevice != null)
                _neptuneDevice.Dispose();
            _neptuneDevice = null;
        }

        public bool DeviceCanDownload
        {
            get { return NeptuneDevice != null; }
        }

        public string PublicDownloadFolder
        {
            get { return NeptuneDevice.GetPublicDownloadFolder(); }
        }

        public TsLabel CurrentLabel
        {
            get { return _currentLabel; }
            set
            {
                _currentLabel = value;
                OnPropertyChanged(CURRENTLABEL);
            }
        }

        /// <summary>
        /// The data source of the session; a new, empty one until the wizard sets one.
        /// </summary>
        public DymoOleDataSource DymoDataSource
        {
            get
            {
                if (_dymoDataSource == null)
                    _dymoDataSource = NewDataSource();
                return _dymoDataSource;
            }
            set
            {
                _dymoDataSource = value;
                OnPropertyChanged(DATASOURCE);
            }
        }

        /// <summary>
        /// The label creator, reading the file names through the current data source's mapping.
        /// </summary>
        public TsLabelCreator LabelCreator
        {
            get
            {
                _labelCreator.FileNameDataMapping = DymoDataSource == null ? null : DymoDataSource.FileNameDataMapping;
                return _labelCreator;
            }
        }

        public List<int> RowIndicesToDownload
        {
            get { return _rowIndicesToDownload; }
            set
            {
                _rowIndicesToDownload = value;
                OnPropertyChanged("RowIndicesToDownload");
            }
        }

        /// <summary>
        /// Copies a clip-art file into the device's clip-art folder; returns its name there.
        /// </summary>
        public string DownloadClipart(string fileName)
        {
            string name = Path.GetFileName(fileName);
            NeptuneDevice.DownloadFile(NeptuneDevice.CombinePath(NeptuneDevice.GetClipartFolder(), name), File.ReadAllBytes(fileName));
            return name;
        }

        /// <summary>
        /// A new file, in the settings folder, for a wizard label kept with its data source.
        /// </summary>
        public string GenerateLabelFileName()
        {
            string folder = Path.Combine(App.AppSettingsFolder, "LM500TS");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, Guid.NewGuid().ToString("N") + ".label");
        }

        public void SaveToPermanentStorage(TsLabel label, string fileName)
        {
            label.GetLabelXmlDocument(true).Save(fileName);
        }

        private static DymoOleDataSource NewDataSource()
        {
            return new DymoOleDataSource(string.Empty, string.Empty, string.Empty, new DataMappingListCollection());
        }

        /// <summary>
        /// Starts a new session: the state of the previous one is dropped.
        /// </summary>
        public void Refresh()
        {
            Printer = null;
            ReleaseNeptuneDevice();
            CurrentLabel = new TsLabel();
            DymoDataSource = null;
            RowIndicesToDownload = new List<int>();
        }
    }
}
