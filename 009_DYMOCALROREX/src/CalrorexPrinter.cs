/*
 * Wraps a runtime Printer for a WPF view, exposing its state as properties that raise
 * PropertyChanged when they change. UpdateAvalibilityStatus combines the connection state and the
 * inserted-label info with the label being edited into a set of flags, stored through
 * AvailabilityStatus. UpdatePrinterStatus forces GetPrinterStatus, which reads PnP printers
 * through a wireless or local call and Neptune printers through a short-lived device, then maps
 * the battery data to a PnpPrinterStatus value. The last non-null status is cached for unforced
 * queries, and printer images are chosen by exact driver-name comparison. Virtual option, image
 * and status members let subclasses add an options popup and their own picture.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Net.NetworkInformation;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Diagnostics;

using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.CALROREX.Runtime.TS;
using DYMO.CALROREX.Neptune;


namespace DYMO.CALROREX
{
    /// <summary>
    /// Instances come from the internal constructor or from subclasses, and hold one runtime
    /// printer plus a roll choice fixed for their lifetime.
    /// </summary>
    public class CalrorexPrinter : ICalrorexPrinter, INotifyPropertyChanged
    {
        /// <summary>
        /// Most members read the name, driver name and connection state from this printer; the
        /// tape-specific queries cast it to TapePrinter and give false or null for any other type.
        /// </summary>
        protected readonly DYMO.CALROREX.Runtime.Printer _printer;
        private string _lastUsedSavedFileName;
        private string _lastUsedLayoutFileName;
        private bool _isLastUsedLabelSaved;
        private readonly RollSelection _roll;
        private bool _useAutoRoll;
        private bool _isCurrent;
        private CalrorexPrinterAvailabilityStatus _availabilityStatus;
        /// <summary>
        /// Holds the outcome of the latest status query, which is null after a failed read.
        /// </summary>
        private PnpStatus _lastStatusResult;
        /// <summary>
        /// Holds the latest non-null status and serves as the cache that unforced GetPrinterStatus
        /// calls return.
        /// </summary>
        private PnpStatus _lastKnownStatus;
        private PnpPrinterStatus _pnpPrinterStatus;
        /// <summary>
        /// Id of the last label seen in the printer; kept across Unknown results, cleared to "" on
        /// Empty or Invalid.
        /// </summary>
        private String _insertedLabelInfoId;
        /// <summary>
        /// Collection of sibling wrappers, used only to copy UseAutoRoll; it may be null, which the
        /// setter checks.
        /// </summary>
        private readonly Printers _printers;

        /// <summary>
        /// Raised from GetNeptunePrinterStatus on every status query that finds a Neptune printer
        /// not connected.
        /// </summary>
        public event EventHandler NeptuneDisconnected;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public Printer Printer
        {
            get { return _printer; }
        }

        public string LastUsedSavedFileName
        {
            get { return _lastUsedSavedFileName; }
            set { _lastUsedSavedFileName = value; }
        }

        public string LastUsedLayoutFileName
        {
            get { return _lastUsedLayoutFileName; }
            set { _lastUsedLayoutFileName = value; }
        }

        public bool IsLastUsedLabelSaved
        {
            get { return _isLastUsedLabelSaved; }
            set { _isLastUsedLabelSaved = value; }
        }

        /// <summary>
        /// Non-tape printers are never PnP here; tape printers report their own flag.
        /// </summary>
        public bool IsPnpPrinter {
            get {
                if (! (_printer is TapePrinter)) {
                    return false;
                }
                return ((TapePrinter)_printer).IsPnp;
            }
        }

        /// <summary>
        /// Returns the shared Unknown value without querying the device, so UpdateAvalibilityStatus
        /// and InsertedLabelInfoId work from whatever kind that value carries; it is not virtual.
        /// </summary>
        public InsertedLabelInfo GetInsertedLabelInfo() {
            return InsertedLabelInfo.Unknown;
        }

        public RollSelection Roll { get { return _roll; } }

        public bool UseAutoRoll
        {
            get
            {
                return _useAutoRoll;
            }
            set
            {
                // The equality guard ends the propagation: when a sibling copies the value back to
                // this instance, the values already match and nothing more happens.
                if (_useAutoRoll != value)
                {
                    _useAutoRoll = value;
                    if (_printers != null)
                    {
                        // The lambda picks every other wrapper in the collection with the same
                        // Name, and each one receives the value through its own setter and raises
                        // its own notifications.
                        foreach (var other in FP.Filter(_printers, p => p != this && p.Name == Name))
                        {
                            other.UseAutoRoll = value;
                        }
                    }
                    NotifyPropertyChanged("UseAutoRoll");
                    // Both image properties are announced because PrinterImageResourceAutoRoll
                    // picks its image from UseAutoRoll.
                    NotifyPropertyChanged("PrinterImage");
                    NotifyPropertyChanged("PrinterImageAutoRoll");
                }
            }
        }

        public bool IsCurrent
        {
            get
            {
                return _isCurrent;
            }
            set
            {
                if (_isCurrent != value)
                {
                    _isCurrent = value;
                    NotifyPropertyChanged("IsCurrent");
                }
            }
        }

        public CalrorexPrinterAvailabilityStatus AvailabilityStatus
        {
            get
            {
                return _availabilityStatus;
            }
            set
            {
                if (_availabilityStatus != value)
                {
                    _availabilityStatus = value;
                    NotifyPropertyChanged("AvailabilityStatus");
                    // AvailabilityStatusInfo builds a new snapshot from the field on each read, so
                    // it has to be re-announced whenever the field changes.
                    NotifyPropertyChanged("AvailabilityStatusInfo");

                    // notify UI about changes in printer status
                    NotifyPropertyChanged(null);
                }
            }
        }

        public PnpStatus LastPnpStatusResult { get { return _lastStatusResult; } }

        public PnpStatus LastKnownPnpStatus { get { return _lastKnownStatus; } }

        /// <summary>
        /// Written by UpdatePrinterStatus; listeners hear of it only when the value differs.
        /// </summary>
        public PnpPrinterStatus PnpPrinterStatus
        {
            get { return _pnpPrinterStatus; }
            set
            {
                if (_pnpPrinterStatus != value)
                {
                    _pnpPrinterStatus = value;
                    NotifyPropertyChanged("PnpPrinterStatus");
                }
            }
        }

        public bool IsNeptunePrinter
        {
            get
            {
                if (!(_printer is TapePrinter)) {
                    return false;
                }
                return ((TapePrinter)_printer).IsNeptune;
            }
        }

        /// <summary>
        /// Virtual so a subclass can show the icon for printer types other than PnP and Neptune.
        /// </summary>
        public virtual bool ShouldShowPrinterStatusIcon {
            get { return IsPnpPrinter || IsNeptunePrinter; }
        }

        /// <summary>
        /// Immutable pairing of a status with its printer for the view; the status is copied at
        /// construction and does not follow later changes on the printer.
        /// </summary>
        public class CalrorexPrinterAvailabilityStatusInfo : INotifyPropertyChanged
        {
            private readonly CalrorexPrinterAvailabilityStatus _status;
            private readonly CalrorexPrinter _printer;

            public CalrorexPrinterAvailabilityStatusInfo(CalrorexPrinterAvailabilityStatus status, CalrorexPrinter printer)
            {
                this._status = status;
                this._printer = printer;
            }

            public CalrorexPrinterAvailabilityStatus AvailabilityStatus
            {
                get { return this._status; }
            }

            public CalrorexPrinter Printer
            {
                get { return this._printer; }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            private void NotifyPropertyChanged(String info)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(info));
                }
            }
        }

        public CalrorexPrinterAvailabilityStatusInfo AvailabilityStatusInfo
        {
            get
            {
                return new CalrorexPrinterAvailabilityStatusInfo(_availabilityStatus, this);
            }
        }

        /// <summary>
        /// Starts from Ready and ORs in one flag per detected problem, then assigns the result
        /// through AvailabilityStatus so listeners are told only when it differs.
        /// </summary>
        public void UpdateAvalibilityStatus(Label label)
        {
            CalrorexPrinterAvailabilityStatus status = CalrorexPrinterAvailabilityStatus.Ready;
            if (!IsConnected)
            {
                status |= CalrorexPrinterAvailabilityStatus.Offline;
            }

            InsertedLabelInfo info = GetInsertedLabelInfo();
            // The stored id is refreshed first: Empty or Invalid clears it to "", Unknown keeps
            // the earlier id, and Some takes the inserted label's id.
            _insertedLabelInfoId = GetInsertedLabelInfoId(info);

            switch (info.InsertedKind)
            {
                case InsertedLabelInfo.Kind.Empty:
                    status |= CalrorexPrinterAvailabilityStatus.NoPaperInPrinter;
                // The goto lets Empty and Invalid add their flag and then run the same label
                // checks and assignment as Unknown and Some.
                goto case InsertedLabelInfo.Kind.Unknown;

                case InsertedLabelInfo.Kind.Invalid:
                    status |= CalrorexPrinterAvailabilityStatus.InvalidPaperInPrinter;
                goto case InsertedLabelInfo.Kind.Unknown;

                case InsertedLabelInfo.Kind.Unknown:
                case InsertedLabelInfo.Kind.Some:
                    // With no label, or a label without Info, only the connection and paper flags
                    // are kept.
                    if (label != null && label.Info != null)
                    {
                        if (!IsLabelTypeSupported(label.Info))
                        {
                            status |= CalrorexPrinterAvailabilityStatus.LabelNotSupported;
                        }
                        else if (info.InsertedKind == InsertedLabelInfo.Kind.Some)
                        {
                            // Example: label A is inserted and label B is being edited, so the ids
                            // differ and LabelMismatch is added.
                            _insertedLabelInfoId = info.LabelInfo.Id;
                            if (_insertedLabelInfoId != label.Info.Id)
                            {
                                status |= CalrorexPrinterAvailabilityStatus.LabelMismatch;
                            }
                        }
                        else if(!String.IsNullOrEmpty(_insertedLabelInfoId) && _insertedLabelInfoId != label.Info.Id)
                        {
                            // When the printer cannot tell what is inserted, the id remembered
                            // from an earlier Some result is compared instead; after Empty or
                            // Invalid that id is "", so this check never fires. Example:
                            // connected, Unknown, stored id A, edited label B gives Ready with
                            // LastPrintedLabelMismatch.
                            status |= CalrorexPrinterAvailabilityStatus.LastPrintedLabelMismatch;
                        }
                    }
                    AvailabilityStatus = status;
                    break;

                default:
                    // Reached for kinds not listed above; AvailabilityStatus is then left
                    // unchanged.
                    throw new InvalidOperationException(String.Format("Unhandled InsertedLabelInfo.Kind '{0}'", info.InsertedKind));
            }
        }

        /// <summary>
        /// Without forceQuery, any cached status is returned at once; otherwise the printer is
        /// read, and a non-tape printer yields null.
        /// </summary>
        public PnpStatus GetPrinterStatus(bool forceQuery) {
            if (_lastKnownStatus != null && !forceQuery) {
                return _lastKnownStatus;
            }
			var tapePrinter = _printer as TapePrinter;
			if (tapePrinter == null)
			{
				return null;
			}
            try
            {
                // A tape printer that is neither PnP nor Neptune runs neither branch, so the
                // result of the previous call is returned unchanged.
                if (tapePrinter.IsPnp) {
                    _lastStatusResult = GetPnpPrinterStatus();
                }
                else if (tapePrinter.IsNeptune) {
                    _lastStatusResult = GetNeptunePrinterStatus();
                }
                // Only non-null results refresh the cache, so an empty or failed read leaves the
                // last good status for later unforced calls.
                if (_lastStatusResult != null) {
                    _lastKnownStatus = _lastStatusResult;
                }
            }
            catch (PrinterBuzyException)
            {
                // Busy errors reach the caller untouched, so UpdatePrinterStatus can skip its
                // update instead of reporting the printer as disconnected.
                throw;
            }
            catch (Exception ex)
            {
                // A busy exception of another type, named in its message, also goes to the caller.
                if (ex.Message.Contains("PrinterBuzyException"))
                    throw;
                // Any other failure is logged and gives null for this call, while the cache keeps
                // its earlier value.
                Trace.TraceWarning("GetPnpPrinterStatus(): failed to read the status: {0}", ExceptionUtils.GetExceptionTraceInfo(ex));
                _lastStatusResult = null;
            }
            return _lastStatusResult;
        }

        /// <summary>
        /// Networked PnP printers are read through the wireless call only while connected; local
        /// PnP printers use the local call whatever IsConnected says. An empty Option on either
        /// path becomes null.
        /// </summary>
        private PnpStatus GetPnpPrinterStatus() {
            var tapePrinter = _printer as TapePrinter;
            if (tapePrinter == null) {
                return null;
            }
            if ((tapePrinter.IsPnp && !tapePrinter.IsLocal)  && tapePrinter.IsConnected)
            {
                Option<PnpStatus> status = tapePrinter.GetStatusWireless();
                if (!status.HasValue)
                {
                    return null;
                }
                return status.Value;
            }
            // local
            else if (tapePrinter.IsPnp && tapePrinter.IsLocal)
            {
                Option<PnpStatus> status = tapePrinter.GetPnpStatus();
                if (!status.HasValue)
                {
                    return null;
                }
                return status.Value;
            }

            // Reached by a networked PnP printer that is not connected, or by a tape printer that
            // is not PnP.
            return null;
        }

        /// <summary>
        /// Only local, connected Neptune printers are read; every other printer yields null.
        /// </summary>
        private PnpStatus GetNeptunePrinterStatus()
        {
            var tapePrinter = _printer as TapePrinter;
            if (tapePrinter == null)
            {
                return null;
            }
			if (!tapePrinter.IsNeptune || !tapePrinter.IsLocal || !tapePrinter.IsConnected)
			{
				// A Neptune printer that is not connected raises the event on every query, local
				// or not; with no handler attached, the event is skipped.
				if (tapePrinter.IsNeptune && !tapePrinter.IsConnected && NeptuneDisconnected != null) {
					NeptuneDisconnected(this, new EventArgs());
				}
				return null;
			}

			// The device is opened by the printer's Name for a single status read, and the using
			// block disposes it even when GetStatus throws.
			using (var device = new NeptuneDevice(_printer.Name))
			{
				PrinterStatus status = device.GetStatus();
				var printStatus = status.PrintStatus;
				var batteryStatus = status.BatteryStatus;
				var batteryError = status.BatteryChargeError;
				// The nullable width becomes an Option, so an absent width gives None instead of a
				// failed cast.
				Option<TapeWidth> tapeWidth =
					status.TapeWidth.HasValue ? Option.Some((TapeWidth)status.TapeWidth) : Option.None<TapeWidth>();
				byte percet = status.BatteryChargedPercentage;
				return new PnpStatus(printStatus, batteryStatus, batteryError, tapeWidth, percet);
			}
		}


		/// <summary>
		/// Forces a fresh query and reduces the result to one PnpPrinterStatus value; a busy
		/// printer returns early and leaves the previous value in place.
		/// </summary>
		public virtual void UpdatePrinterStatus()
        {
            PnpStatus status = null;
            try
            {                
                status = GetPrinterStatus(true);
            }
            catch (PrinterBuzyException)
            {
                // nothing to see here
                return;
            }
	        catch (Exception ex)
	        {
		        if (ex.Message.Contains("PrinterBuzyException"))
					return;

                // Any other failure is logged and falls through with status null, which maps to
                // Disconected.
                Trace.TraceWarning("UpdatePrinterStatus(): failed to read the status: {0}", ExceptionUtils.GetExceptionTraceInfo(ex));
            }            

            // Starting from Disconected means battery states outside the switch also end up as
            // Disconected.
            PnpPrinterStatus newStatus = PnpPrinterStatus.Disconected;
            if (status == null)
            {
                newStatus = PnpPrinterStatus.Disconected;
            }
            else
            {
                switch (status.BatteryStatus)
                {
                    case PnpStatus.Enums.BatteryStatus.ChargeError:
                        if (status.BatteryError == PnpStatus.Enums.BatteryError.NoUsbCurrent)
                        {
                            newStatus = PnpPrinterStatus.BatteryErrorNoUsbCurrent;
                        }
                        else
                        {
                            newStatus = PnpPrinterStatus.BatteryErrorGeneral;
                        }
                        break;

                    case PnpStatus.Enums.BatteryStatus.Charging:
                        // Thresholds: 100 and above gives three bars, 51 to 99 two, 1 to 50 one,
                        // and 0 none; for example 75 while charging gives Charging2Bars and 50
                        // gives Charging1Bar.
                        if (status.BatteryChargedPercentage >= 100)
                        {
                            newStatus = PnpPrinterStatus.Charging3Bars;
                        }
                        else if (status.BatteryChargedPercentage >= 51)
                        {
                            newStatus = PnpPrinterStatus.Charging2Bars;
                        }
                        else if (status.BatteryChargedPercentage >= 1)
                        {
                            newStatus = PnpPrinterStatus.Charging1Bar;
                        }
                        else
                        {
                            newStatus = PnpPrinterStatus.Charging0Bars;
                        }
                        break;

                    case PnpStatus.Enums.BatteryStatus.Idle:
                        // The idle state uses the same thresholds with the not-charging values;
                        // for example 100 gives NotCharging3Bars.
                        if (status.BatteryChargedPercentage >= 100)
                        {
                            newStatus = PnpPrinterStatus.NotCharging3Bars;
                        }
                        else if (status.BatteryChargedPercentage >= 51)
                        {
                            newStatus = PnpPrinterStatus.NotCharging2Bars;
                        }
                        else if (status.BatteryChargedPercentage >= 1)
                        {
                            newStatus = PnpPrinterStatus.NotCharging1Bar;
                        }
                        else
                        {
                            newStatus = PnpPrinterStatus.NotCharging0Bars;
                        }
                        break;
                }
            }
            // Assigned through the property, so PropertyChanged is raised only when the value
            // differs.
            this.PnpPrinterStatus = newStatus;
        }

        /// <summary>
        /// Full PnP name without "DYMO " used on MainWindows
        /// </summary>
        public string PrinterName
        {
            get
            {
                String printerName = _printer.Name;
                // Replace removes every occurrence of the prefix, not only a leading one.
                printerName = printerName.Replace("DYMO ", "");
                return printerName;
            }
        }

        /// <summary>
        /// The base wrapper has no options; these virtual members report off or null so that a
        /// subclass can supply a flag, an icon, a tooltip and a popup.
        /// </summary>
        public virtual bool HasOptions
        {
            get { return false; }
        }

        public virtual bool OptionsEnabled
        {
            get { return false; }
            // Assignments through this setter have no effect in the base class.
            protected set { }
        }

        public virtual ImageSource OptionsIcon
        {
            get { return null; }
        }

        public virtual String OptionsTooltip
        {
            get { return null; }
        }

        public virtual Popup GetOptionsPopup()
        {
            return null;
        }

        public string FullPrinterName 
        {
            get { return _printer.Name; }
        }

        /// <summary>
        /// A new BitmapImage is built from the relative resource path on each read, and an
        /// unmatched driver name makes this getter throw through PrinterImageResource.
        /// </summary>
        public ImageSource PrinterImage
        {
            get
            {
                return new BitmapImage(new Uri(this.PrinterImageResource,
                                         UriKind.Relative));
            }
        }

        public ImageSource PrinterImageAutoRoll
        {
            get
            {
                return new BitmapImage(new Uri(this.PrinterImageResourceAutoRoll,
                                         UriKind.Relative));
            }
        }

        /// <summary>
        /// The auto-roll picture is used only for the three twin driver names while UseAutoRoll is
        /// on; every other case falls back to PrinterImageResource, which picks twin images by the
        /// fixed _roll.
        /// </summary>
        public string PrinterImageResourceAutoRoll
        {
            get
            {
                if ((_printer.DriverName == "DYMO LabelWriter Twin Turbo") && this.UseAutoRoll)
                {
                    return App.ResourcePrefix + "Resources\\LabelWriterTwinTurboAuto.PNG";
                }
                else if ((_printer.DriverName == "DYMO LabelWriter 450 Twin Turbo") && this.UseAutoRoll)
                {
                    return App.ResourcePrefix + "Resources\\LabelWriter450TwinTurboAuto.PNG";
                }
                else if ((_printer.DriverName == "DYMO LabelWriter 450s Twin Turbo") && this.UseAutoRoll)
                {
                    return App.ResourcePrefix + "Resources\\LabelWriter450TwinTurboAuto.PNG";
                }
                else
                {
                    return this.PrinterImageResource;
                }
            }
        }

        /// <summary>
        /// Comparisons are exact and case-sensitive, and the first match returns; a name matching
        /// none of them reaches the throw at the end.
        /// </summary>
        public virtual string PrinterImageResource
        {
            get
            {
                if (_printer.DriverName == "DYMO LabelWriter 450" || _printer.DriverName == "DYMO LabelWriter 450s")
                {
                    return App.ResourcePrefix + "Resources\\LabelWriter450.PNG";
                }
                if (_printer.DriverName == "DYMO LabelWriter 450 Turbo" || _printer.DriverName == "DYMO LabelWriter 450s Turbo" || _printer.DriverName == "DYMO LabelWriter 450v Turbo")
                {
                    return App.ResourcePrefix + "Resources\\LabelWriter450Turbo.PNG";
                }
                if (_printer.DriverName == "DYMO LabelWriter 450 DUO Label" || _printer.DriverName == "DYMO LabelWriter 450s DUO Label")
                {
                    return App.ResourcePrefix + "Resources\\LabelWriter450DuoLabel.PNG";
                }
                if (_printer.DriverName == "DYMO LabelWriter 450 DUO Tape" || _printer.DriverName == "DYMO LabelWriter 450s DUO Tape")
                {
                    return App.ResourcePrefix + "Resources\\LabelWriter450DuoTape.PNG";
                }
                if (_printer.DriverName == "DYMO LabelWriter 400")
                {
                    return App.ResourcePrefix + "Resources\\LabelWriter400.PNG";
                }
                if (_printer.DriverName == "DYMO LabelWriter 400 Turbo")
                {
                    return App.ResourcePrefix + "Resources\\LabelWriter400Turbo.PNG";
                }
                if (_printer.DriverName == "DYMO LabelWriter 4XL" || _printer.DriverName == "DYMO LabelWriter 4XLs")
                {
                    return App.ResourcePrefix + "Resources\\LabelWriter4XL.PNG";
                }
                if (_printer.DriverName == "DYMO LabelWriter DUO Label")
                {
                    return App.ResourcePrefix + "Resources\\LabelWriterDuoLabel.PNG";
                }
                if (_printer.DriverName == "DYMO LabelWriter DUO Tape")
                {
                    return App.ResourcePrefix + "Resources\\LabelWriterDuoTape.PNG";
                }
                if (_printer.DriverName == "DYMO LabelWriter DUO Tape 128")
                {
                    return App.ResourcePrefix + "Resources\\LabelWriterDuoTape.PNG";
                }
                if (_printer.DriverName == "DYMO LabelMANAGER 450")
                {
                    return App.ResourcePrefix + "Resources\\LM450.PNG";
                }
                if (_printer.DriverName == "DYMO LabelMANAGER PC II")
                {
                    return App.ResourcePrefix + "Resources\\LMPC2.PNG";
                }
                if (_printer.DriverName == "DYMO LabelPOINT 350")
                {
                    return App.ResourcePrefix + "Resources\\LP350.PNG";
                }
                if (_printer.DriverName == "DYMO LabelWriter 310")
                {
                    return App.ResourcePrefix + "Resources\\LW310.PNG";
                }
                if (_printer.DriverName == "DYMO LabelWriter 315")
                {
                    return App.ResourcePrefix + "Resources\\LW315.PNG";
                }
                if (_printer.DriverName == "DYMO LabelWriter 320")
                {
                    return App.ResourcePrefix + "Resources\\LW320.PNG";
                }
                if (_printer.DriverName == "DYMO LabelWriter 330-USB")
                {
                    return App.ResourcePrefix + "Resources\\LW330.PNG";
                }
                if (_printer.DriverName == "DYMO LabelWriter 330 Turbo-USB")
                {
                    return App.ResourcePrefix + "Resources\\LW330T.PNG";
                }

                // For the twin drivers the image follows _roll; a value outside the three cases
                // leaves the switch, and the remaining checks run and end at the throw.
                if (_printer.DriverName == "DYMO LabelWriter Twin Turbo")
                {
                    switch (this._roll)
                    {
                        case RollSelection.Auto:
                            return App.ResourcePrefix + "Resources\\LabelWriterTwinTurboAuto.PNG";                        

                        case RollSelection.Left:
                            return App.ResourcePrefix + "Resources\\LabelWriterTwinTurboLeft.PNG";

                        case RollSelection.Right:
                            return App.ResourcePrefix + "Resources\\LabelWriterTwinTurboRight.PNG";
                    }
                }

                if (_printer.DriverName == "DYMO LabelWriter 450 Twin Turbo" || _printer.DriverName == "DYMO LabelWriter 450s Twin Turbo")
                {
                    switch (this._roll)
                    {
                        case RollSelection.Auto:
                            return App.ResourcePrefix + "Resources\\LabelWriter450TwinTurboAuto.PNG";                        

                        case RollSelection.Left:
                            return App.ResourcePrefix + "Resources\\LabelWriter450TwinTurboLeft.PNG";

                        case RollSelection.Right:
                            return App.ResourcePrefix + "Resources\\LabelWriter450TwinTurboRight.PNG";
                    }
                }
                if (_printer.DriverName == "DYMO LabelWriter SE450")
                {
                    return App.ResourcePrefix + "Resources\\LabelWriterSE450.PNG";
                }
                if (_printer.DriverName == "DYMO LabelWriter")
                {
                    return App.ResourcePrefix + "Resources\\LabelWriterBase.PNG";
                }
                if (_printer.DriverName == "DYMO LabelWriter Wireless")
                {
                    return App.ResourcePrefix + "Resources\\LabelWriterWiFi.PNG";
                }            
                if (_printer.DriverName == "DYMO LabelManager PnP")
                {
				    return App.ResourcePrefix + "Resources\\LabelManagerPnP.PNG";                								
                }
                if (_printer.DriverName == "DYMO LabelManager 420P")
                {
				    return App.ResourcePrefix + "Resources\\LabelManager420P.PNG";                								
                }
                if (_printer.DriverName == "DYMO LabelManager 280")
                {
				    return App.ResourcePrefix + "Resources\\LabelManager280.PNG";                								
                }
                // This model has one image when reached over IP and another otherwise; the IP test
                // must come first because the next branch matches the same name.
                if (_printer.DriverName == "DYMO LabelManager Wireless PnP" && _printer.IsIP) 
                {
				    return App.ResourcePrefix + "Resources\\LabelManagerWirelessPnPWirelesslyConnected.png";                								
                }
                else if (_printer.DriverName == "DYMO LabelManager Wireless PnP")
                {
				    return App.ResourcePrefix + "Resources\\LabelManagerWirelessPnP.PNG";                								
                }
                throw new Exception("unhandled model: " + _printer.DriverName);
            }
        }

        /// <summary>
        /// Static so callers can test a Printer without a CalrorexPrinter. The result rests on
        /// IsRollSwitchingSupported, not on the driver name.
        /// </summary>
        public static bool GetIsTwinTurbo(Printer printer)
        {
            // Any printer that is not a LabelWriterPrinter counts as not twin.
            if (!(printer is LabelWriterPrinter))
            {
                return false;
            }
            return ((LabelWriterPrinter)printer).IsRollSwitchingSupported;
        }

        public bool IsTwinTurbo
        {
            get
            {
                return GetIsTwinTurbo(_printer);
            }
        }

        public string Name
        {
            get { return _printer.Name; }
        }

        public string DriverName { get { return _printer.DriverName; } }

        /// <summary>
        /// Virtual, and read by UpdateAvalibilityStatus to add the Offline flag.
        /// </summary>
        public virtual bool IsConnected
        {
            get
            {
                return _printer.IsConnected;
            }
        }
                
        public bool IsLabelTypeSupported(Runtime.LabelInfo labelInfo)
        {
            return _printer.IsLabelTypeSupported(labelInfo);
        }

        /// <summary>
        /// Maps the inserted kind to the id to remember; any kind not listed throws.
        /// </summary>
        private String GetInsertedLabelInfoId(InsertedLabelInfo insertedLabelInfo)
        {
            switch (insertedLabelInfo.InsertedKind)
            {
                case InsertedLabelInfo.Kind.Empty:
                case InsertedLabelInfo.Kind.Invalid:
                    return "";
                case InsertedLabelInfo.Kind.Unknown:
                    // Unknown returns the stored id, so the last seen id survives queries that
                    // cannot read the inserted label.
                    return _insertedLabelInfoId;
                case InsertedLabelInfo.Kind.Some:
                    return insertedLabelInfo.LabelInfo.Id;

                default: throw new InvalidOperationException(String.Format("CalrorexPrinter.get_InsertedLabelInfoId: Unhandled InsertedLabelInfo.Kind '{0}'", insertedLabelInfo.InsertedKind));
            }
        }

        public String InsertedLabelInfoId
        {
            get
            {
                // Reading refreshes the stored id as a side effect, while the setter writes it
                // directly and so changes what later Unknown results and LastPrintedLabelMismatch
                // compare against.
                _insertedLabelInfoId = GetInsertedLabelInfoId(GetInsertedLabelInfo());
                return _insertedLabelInfoId;
            }
            set
            {
                _insertedLabelInfoId = value;
            }
        }


        /// <summary>
        /// The roll is fixed here for the wrapper's lifetime, and printers may be null, which only
        /// disables the UseAutoRoll propagation.
        /// </summary>
        internal CalrorexPrinter(Printers printers, Printer printer, RollSelection roll) 
        {
            this._printers = printers;
            this._printer = printer;
            this._roll = roll;
        }
    }
}
