/*
 * Drives a Windows print queue for a label printer, found by name. Construction starts a
 * three-second poll of the Windows connection state. Activate resolves the queue, either local or
 * on a remote print server, and starts a five-second status poll that asks subclasses to refresh
 * printer status only while no job is printing; Deactivate releases the queue and that poll. Print
 * renders each label through subclass hooks for bitmap, ticket and offsets, passes each one to the
 * native print job, and ends the job even when a label fails.
 */
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.LabelAPI.Windows.Interfaces;
using DYMO.LabelAPI.Windows.Skia;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Printing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows.Threading;
using System.Xml;

namespace DYMO.LabelAPI.Windows.Printers
{
	internal abstract class BaseLegacyPrinterCommunication : BasePropertyNotify, IPrinterCommunication, IWindowsDeviceConnected
    {
        /// <summary>
        /// Created in Activate and disposed in Deactivate; null while inactive.
        /// </summary>
        private System.Timers.Timer _statusTimer;
        /// <summary>
        /// Dispatcher of the thread that called Activate and obtained PrintQueue; the status poll
        /// runs its queue calls there.
        /// </summary>
        private Dispatcher _queueDispatcher;

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        public string PrinterName { get; private set; }

        protected PrintQueue PrintQueue { get; private set; }

        /// <summary>
        /// One local print server shared by every instance and created once in the static
        /// constructor.
        /// </summary>
        private static LocalPrintServer _printServer;

        static BaseLegacyPrinterCommunication()
        {
            _printServer = new LocalPrintServer();
        }

        public BaseLegacyPrinterCommunication(string printerName)
        {
            this.PrinterName = printerName;
            // Fires at once and then every 3000 ms on a pool thread, from construction on,
            // independent of Activate and Deactivate.
            _connectionTimer = new System.Threading.Timer((p) =>
            {
                UpdateConnectionStatus();
            }, null, 0, 3000);
        }

        public void Activate()
        {
            try
            {
                if (!this.Connected)
                {
                    if (string.IsNullOrEmpty(this.PrinterName))
                    {
                        throw new DYMOCommunicationException("Printer name cannot be null or empty");
                    }

                    // For a name like \\server\labels, lastSlashIndex points at the slash before
                    // labels, so the queue name becomes labels, and removing \labels leaves
                    // \\server as the server name.
                    var lastSlashIndex = this.PrinterName.LastIndexOf("\\");
                    if (this.PrinterName.StartsWith("\\\\"))
                    {
                        var queueName = this.PrinterName.Substring(lastSlashIndex + 1);
                        var printServer = new PrintServer(this.PrinterName.Replace(this.PrinterName.Substring(lastSlashIndex), ""));
                        this.PrintQueue = printServer.GetPrintQueue(queueName);
                    }
                    else
                    {
                        this.PrintQueue = _printServer.GetPrintQueue(this.PrinterName);
                    }

                    _queueDispatcher = Dispatcher.CurrentDispatcher;

                    _statusTimer = new System.Timers.Timer(5000);
                    _statusTimer.Elapsed += new ElapsedEventHandler(_statusTimer_Elapsed);
                    _statusTimer.Start();

                    this.Connected = true;
                }
            }
            catch (Exception ex)
            {
                DYMOLog.Error(ex);
                // Any failure, including the empty-name check above, is logged and rethrown
                // wrapped with the printer name.
                throw new DYMOCommunicationException(string.Format("Unable to find print queue with name {0}", this.PrinterName), ex);
            }
        }

        private void _statusTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Invoke blocks this timer thread until the dispatcher runs the check and returns its
            // result.
            bool isPrintQueueAvailable = _queueDispatcher.Invoke(() =>
            {
                if (this.PrintQueue == null)
                {
                    return false;
                }

                try
                {
                    this.PrintQueue.Refresh();
                    var jobs = PrintQueue.GetPrintJobInfoCollection();
                    // The queue counts as available only when no job reports IsPrinting. A refresh
                    // that fails with InvalidOperationException, or a null queue after Deactivate,
                    // counts as busy.
                    int count = jobs.Where(p => p.IsPrinting).Count();
                    return count == 0;
                }
                catch (InvalidOperationException)
                {
                    return false;
                }
            });

            if (isPrintQueueAvailable)
                this.UpdatePrinterStatus();
        }

        protected abstract void UpdatePrinterStatus();

        /// <summary>
        /// Does nothing when not connected; the connection poll timer keeps running either way.
        /// </summary>
        public void Deactivate()
        {
            if (this.Connected)
            {
                if (this.PrintQueue != null)
                {
                    this.PrintQueue.Dispose();
                    this.PrintQueue = null;
                }

                if (_statusTimer != null)
                {
                    _statusTimer.Stop();
                    _statusTimer.Dispose();
                    _statusTimer = null;
                }

                this.Connected = false;
            }
        }

        //---------------------------------------
        // Printing stuff...

        public event EventHandler PrintStateChanged;

        private EPrintState _state = EPrintState.Idle;
        public EPrintState State
        {
            get { return _state; }
            protected set
            {
                if (_state != value)
                {
                    _state = value;
                    if (PrintStateChanged != null)
                        PrintStateChanged(this, new EventArgs());
                }
            }
        }

        public void Print(ILabel<ILayoutManager> label, PrintParameters printParam, IResolution resolution)
        {
            // Wraps the single label so both overloads share one job and one EndPrintJob call.
            var labels = new List<ILabel<ILayoutManager>>() { label };
            this.Print(labels, printParam, resolution);
        }

		public void Print(IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters printParam, IResolution resolution)
		{
			try
			{
				foreach (var label in labels)
				{
					using (DYMOBitmap dymoBitmap = GetLabelBitmap(label, resolution, printParam.Mirror))
					{
						using (Bitmap bitmap = dymoBitmap.ToBitmap())
						{
							if (printParam.Mirror)
							{
								// Mirroring happens here on the GDI bitmap. GetLabelBitmap also
								// receives the flag, so an override that mirrors as well would
								// flip the image back.
								bitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
							}
							// Durable material forces IsDurable and high quality into printParam
							// before GetPrintTicket builds the ticket from it.
							if (label.LabelInfo.Material == "Durable")
							{
								printParam.IsDurable = true;
								printParam.PrintQuality = EPrintQuality.High;
							}
							// GetHbitmap creates a GDI handle the garbage collector does not free.
							// The finally below releases it with DeleteObject even if building the
							// ticket or adding the label throws.
							IntPtr dataPtr = bitmap.GetHbitmap();

							try
							{
								var printTicket = GetPrintTicket(label, printParam);
								var doc = new XmlDocument();
								doc.Load(printTicket.PrintTicket.GetXmlStream());

								// Offsets come in inches and are converted to pixels at 96 DPI, so
								// an offset of 0.5 inch becomes 48 pixels.
								var lp = ResolutionHelper.ToPixelFromInches(GetLabelOffsets(label), new Resolution(96));

								DYMOPrinting.AddLabelToPrintJob(
									this.PrinterName,
									dataPtr,
									doc.OuterXml,
									lp.X,
									lp.Y);

							}
							finally
							{
								DeleteObject(dataPtr);
							}
						}
					}
				}
			}
			finally
			{
				// EndPrintJob runs even when labels is empty or a label throws.
				DYMOPrinting.EndPrintJob();
			}
		}

		protected abstract DYMOBitmap GetLabelBitmap(ILabel<ILayoutManager> label, IResolution resolution, bool isMirrored);

        protected abstract BasePrintTicket GetPrintTicket(ILabel<ILayoutManager> label, PrintParameters prms);

        protected abstract DYMOPoint GetLabelOffsets(ILabel<ILayoutManager> label);

        private System.Threading.Timer _connectionTimer;

        private bool _connected = false;

        public event System.EventHandler<bool> ConnectionChanged;
        public bool Connected
        {
            get { return _connected; }
            // Raises ConnectionChanged and then the property change, only on an actual change.
            protected set
            {
                if (value != _connected)
                {
                    _connected = value;
                    if (ConnectionChanged != null)
                    {
                        ConnectionChanged(this, _connected);
                    }
                    OnPropertyChanged("Connected");
                }
            }
        }

        private bool _isWindowsConnected = false;

        public event System.EventHandler<bool> IsWindowsConnectedChanged;
        public bool IsWindowsConnected
        {
            get { return _isWindowsConnected; }
            // The connection timer sets this from PrintingSupportGateway every three seconds, and
            // the events fire only when the value changes.
            set
            {
                if (_isWindowsConnected != value == true)
                {
                    _isWindowsConnected = value;
                    if (IsWindowsConnectedChanged != null)
                    {
                        IsWindowsConnectedChanged(this, _isWindowsConnected);
                    }
                    OnPropertyChanged("IsWindowsConnected");
                }
            }
        }

        /// <summary>
        /// Queried through the gateway on every read, not cached.
        /// </summary>
        public bool IsNetworkPrinter { get { return PrintingSupportGateway.IsPrinterNetworked(this.PrinterName); } }

        /// <summary>
        /// Called on a pool thread by the connection timer, so overrides must tolerate running off
        /// the creating thread.
        /// </summary>
        protected virtual void UpdateConnectionStatus()
        {
            IsWindowsConnected = PrintingSupportGateway.IsPrinterConnected(this.PrinterName);
        }
    }
}
