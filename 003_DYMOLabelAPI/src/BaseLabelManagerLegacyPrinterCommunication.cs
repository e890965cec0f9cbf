namespace DYMO.LabelAPI
{
	using System;
	using System.Linq;

	using DYMO.CrossPlatform.Common;
	using DYMO.CrossPlatform.Common.Attributes;
	using DYMO.LabelAPI.Interfaces;
	using DYMO.LabelAPI.Public.Interfaces;

	/// <summary>
	/// LabelManager printers ignore offsets: the bitmap is always trimmed and the offsets are
	/// always zero.
	/// </summary>
	internal abstract class BaseLabelManagerLegacyPrinterCommunication : BaseLegacyPrinterCommunication, IPrinterError
	{
		#region Protected
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseLabelManagerLegacyPrinterCommunication" /> class.
        /// </summary>
        /// <param name="printerName">Name of the printer.</param>
        /// <param name="printerCommunicationDecorator">The printer communication decorator.</param>
        /// <param name="printDecorator">The print decorator.</param>
        public BaseLabelManagerLegacyPrinterCommunication(string printerName, IPrinterCommunicationDecorator printerCommunicationDecorator, IPrintDecorator printDecorator)
			: base(printerName, printerCommunicationDecorator, printDecorator)
		{
		}

        /// <summary>
        /// Get label bitmap
        /// </summary>
        /// <param name="label">The label.</param>
        /// <param name="resolution">The resolution.</param>
        /// <param name="offsets">The offsets.</param>
        /// <param name="isMirrored">if set to <c>true</c> [is mirrored].</param>
        /// <returns></returns>
        internal override DYMOBitmap GetLabelBitmap(ILabel<ILayoutManager> label, IResolution resolution, DYMOPoint offsets, bool isMirrored)
		{
			return BitmapFactory.CreateTrimmed(label, resolution, isMirrored, false);
		}

        /// <summary>
        /// Gets the label offsets.
        /// </summary>
        /// <param name="label">The label.</param>
        /// <param name="custom">if set to <c>true</c> [custom].</param>
        /// <returns></returns>
        internal override DYMOPoint GetLabelOffsets(ILabel<ILayoutManager> label, out bool custom)
		{
			custom = false;
			return new DYMOPoint();
		}

        #endregion
        /// <summary>
        /// Occurs when [printer error changed].
        /// </summary>
        public event EventHandler<string> PrinterErrorChanged;

        private string _error;

        /// <summary>
        /// Gets the error or warning string for the value
        /// </summary>
        public string Error
        {
            get { return this._error; }
            protected set
            {
                // The event and the property change fire only when the value actually changes.
                if (this._error != value)
                {
                    this._error = value;

                    if (this.PrinterErrorChanged != null)
                    {
                        this.PrinterErrorChanged(this, this._error);
                    }
                    this.OnPropertyChanged(nameof(this.Error));
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is debug error.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is debug error; otherwise, <c>false</c>.
        /// </value>
        public bool IsDebugError
        {
            get { return false; }
        }

        public event EventHandler<bool> IsConnectedChanged;
        private bool _isConnected;
        public bool IsConnected
        {
            get { return _isConnected; }
            internal set
            {
                if (_isConnected != value)
                {
                    _isConnected = value;
                    IsConnectedChanged?.Invoke(this, _isConnected);
                    OnPropertyChanged(nameof(IsConnected));
                }
            }
        }

        public event EventHandler<int> BatteryLevelChanged;
        private int _batteryLevel;
        public int BatteryLevel
        {
            get { return _batteryLevel; }
            protected set
            {
                if (_batteryLevel != value)
                {
                    _batteryLevel = value;
                    BatteryLevelChanged?.Invoke(this, _batteryLevel);
                    OnPropertyChanged(nameof(BatteryLevel));
                }
            }
        }

        public bool IsCharging { get; protected set; }

        /// <summary>
        /// The display names of all current printer errors; Error shows the first.
        /// </summary>
        private string[] _errors;
        public string[] Errors
        {
            get { return _errors; }
            protected set
            {
                _errors = value;
                Error = value?.FirstOrDefault();
                OnPropertyChanged(nameof(Errors));
            }
        }

        public ILabelInfo<IPaperInfo> CurrentConsumable { get; protected set; }

        /// <summary>
        /// The errors become the display name of the status's error (none without a status or error).
        /// </summary>
        protected void UpdatePrinterErrors(CommandResultStatus status)
        {
            Errors = status == null || status.ErrorID == CommandResultStatus.EErrorID.NotApplicable ? null : new[] { DisplayAttributeHelper.GetDisplayName(status.ErrorID) };
        }

        /// <summary>
        /// The consumable becomes the printer's tape label of the inserted width (none when no label of that width exists).
        /// </summary>
        protected void UpdateConsumableFromInsertedTapeWidth(string driverName, ETapeWidth tapeWidth)
        {
            CurrentConsumable = LabelInfoFactory.GetLabelInfosForPrinter(driverName).FirstOrDefault(li => (li.PaperInfo as IContinuousPaperInfo)?.TapeWidth == tapeWidth);
        }
	}
}
