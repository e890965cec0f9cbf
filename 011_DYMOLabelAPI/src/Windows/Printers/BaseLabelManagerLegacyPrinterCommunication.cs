/*
 * Adapts legacy printer communication for tape printers. Labels are rendered as trimmed bitmaps
 * with no offset, and each print ticket is built for continuous tape of the label's width,
 * centred. A PnP status is also turned into a single error string, which is raised through an
 * event only when the text changes.
 */
using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.NativeLibraries.Common;
using DYMO.LabelAPI.Public.Interfaces;
using System.Printing;

namespace DYMO.LabelAPI.Windows.Printers
{
	internal abstract class BaseLabelManagerLegacyPrinterCommunication : BaseLegacyPrinterCommunication, IPrinterError
    {
        protected PnpStatus Status { get; set; }

        public BaseLabelManagerLegacyPrinterCommunication(string printerName) : base(printerName) { }

		/// <summary>
		/// Passes false for mirroring because the base Print flips the bitmap itself when mirroring
		/// is requested.
		/// </summary>
		protected override DYMOBitmap GetLabelBitmap(ILabel<ILayoutManager> label, IResolution resolution, bool isMirrored)
		{
			return BitmapFactory.CreateTrimmed(label, resolution, false);
		}

		/// <summary>
		/// The label's paper info must implement IContinuousPaperInfo; otherwise the as cast yields
		/// null and reading TapeWidth throws.
		/// </summary>
		protected override BasePrintTicket GetPrintTicket(ILabel<ILayoutManager> label, PrintParameters prms)
		{
			return new LabelManagerPrintTicket(PrintQueue, label)
			{
				Copies = prms.Copies,
				Orientation = label.Orientation,
				TapeWidth = (label.LabelInfo.PaperInfo as IContinuousPaperInfo).TapeWidth,
				IsContinuousOption = false,
				TapeAlignment = ETapeAlignment.Center,
				Collate = prms.Collate
			};
		}

		protected override DYMOPoint GetLabelOffsets(ILabel<ILayoutManager> label)
		{
			return new DYMOPoint();
		}

		private string _error;
        public event System.EventHandler<string> PrinterErrorChanged;
        public string Error
        {
            get { return _error; }
            protected set
            {
                // Only a real change notifies, so repeated updates with the same error raise
                // nothing.
                if (_error != value)
                {
                    _error = value;

                    if (PrinterErrorChanged != null)
                        PrinterErrorChanged(this, _error);

                    OnPropertyChanged("Error");
                }
            }
        }

        public bool IsDebugError
        {
            get { return false; }
        }

		/// <summary>
		/// A print error wins over a battery error, and when both are OK the error is cleared to
		/// null.
		/// </summary>
		private void UpdatePrinterError()
		{
			if (this.Status.PrintError != PnpStatusError.StatusOk)
			{
				this.Error = this.Status.PrintError.ToString();
			}
			else if (this.Status.BatteryError != PnpStatusError.StatusOk)
			{
				this.Error = this.Status.BatteryError.ToString();
			}
			else
			{
				this.Error = null;
			}
		}
	}
}
