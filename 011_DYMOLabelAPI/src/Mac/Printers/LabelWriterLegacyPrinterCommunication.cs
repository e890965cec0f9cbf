/*
 * Adapts a legacy LabelWriter printer on the Mac platform to the shared base communication class.
 * Connection state comes from PrintingSupportGateway queries on the wrapped MacPrinter, and
 * connection changes are republished as a PrinterConnectionChangedEvent. It also shifts label
 * offsets by the space the layout bounds leave unused, and renders some die-cut labels as trimmed
 * bitmaps.
 */
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Mac.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;

namespace DYMO.LabelAPI.Mac.Printers
{
    internal class LabelWriterLegacyPrinterCommunication : BaseLabelWriterLegacyPrinterCommunication, IMacPrinter, IMacSDKPrinterConnected
    {
        public MacPrinter Printer { get; private set; }

        public LabelWriterLegacyPrinterCommunication(MacPrinter printer) :
            this(printer, new PrinterCommunicationDecorator(), new LabelWriterPrintDecorator()) { }

        public LabelWriterLegacyPrinterCommunication(MacPrinter printer, IPrinterCommunicationDecorator printerCommunicationDecorator, IPrintDecorator printDecorator) :
            base(printer.printerName, printerCommunicationDecorator, printDecorator)
        {
            Printer = printer;
            // Every ConnectionChanged raised on this instance is forwarded to the shared event
            // service.
            ConnectionChanged += OnConnectionChanged;
        }

        internal override void UpdatePrinterStatus()
        {
            // LabelWriter printers don't send events about status
        }

        protected override void UpdateConnectionStatus()
        {
            Connected = PrintingSupportGateway.IsConnected(Printer);
        }

        protected void OnConnectionChanged(object sender, bool connected)
        {
            ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value.GetEvent<PrinterConnectionChangedEvent>().Publish(this);
        }

        internal override DYMOPoint GetLabelOffsets(ILabel<ILayoutManager> label, out bool custom)
        {
            var offsets = base.GetLabelOffsets(label, out custom);

            // For custom portrait offsets, Y is recomputed from the other edge: label height 300,
            // layout height 250 and Y 10 give 300 - 250 - 10 = 40.
            if (custom && label.Orientation == ELabelOrientation.Portrait && offsets.Y != 0)
            {
                offsets = new DYMOPoint(offsets.X, label.LabelSize.Height - label.LayoutBounds.Size.Height - offsets.Y);
            }

            //Fix required for DRS-25
            if (!custom)
            {
                // Default offsets gain the slack left outside the layout bounds. In portrait, with
                // height 300, Top 20 and Bottom 260, Y grows by 300 - 260 - 20 = 20. In landscape,
                // the same sum uses width, Left and Right on X.
                if (label.Orientation == ELabelOrientation.Portrait)
                {
                    offsets = new DYMOPoint(offsets.X, offsets.Y + (label.LabelSize.Height - label.LayoutBounds.Bottom - label.LayoutBounds.Top));
                }
                else
                {
                    offsets = new DYMOPoint(offsets.X + (label.LabelSize.Width - label.LayoutBounds.Right - label.LayoutBounds.Left), offsets.Y);
                }
            }

            return offsets;
        }

        internal override DYMOBitmap GetLabelBitmap(ILabel<ILayoutManager> label, IResolution resolution, DYMOPoint offsets, bool isMirrored)
        {
            // Die-cut labels whose paper name the driver doesn't list are trimmed, and the
            // computed offsets are ignored.
            if (label.LabelInfo is IDieCutLabelInfo && !PrintingSupportGateway.IsDriverPaperName(Printer, label.PaperInfo.Name))
            {
                return BitmapFactory.CreateTrimmed(label, resolution, isMirrored, false);
            }

            return base.GetLabelBitmap(label, resolution, offsets, isMirrored);
        }

        /// <summary>
        /// Asks the gateway directly and leaves Connected unchanged.
        /// </summary>
        public bool GetCurrentConnectionStatus()
        {
            return PrintingSupportGateway.IsConnected(Printer);
        }
    }
}
