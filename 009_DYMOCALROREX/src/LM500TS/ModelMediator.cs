using System.ComponentModel;
using DYMO.CALROREX.Neptune;

namespace DYMO.CALROREX.LM500TS
{
    /// <summary>
    /// The one state the LabelManager 500TS views and view models share: the printer they work on.
    /// </summary>
    public class ModelMediator : INotifyPropertyChanged
    {
        private static readonly ModelMediator _instance = new ModelMediator();
        private CalrorexPrinter _printer;
        private NeptuneDevice _neptuneDevice;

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

        /// <summary>
        /// Starts a new session: the state of the previous one is dropped.
        /// </summary>
        public void Refresh()
        {
            Printer = null;
            if (_neptuneDevice != null)
                _neptuneDevice.Dispose();
            _neptuneDevice = null;
        }
    }
}
