/*
 * Models a tape label printer on top of the shared Printer base, supplying its tape list,
 * continuous paper entries, size limits and device status and configuration queries. The paper
 * entries come from the lazily built Tapes collection, with each tape's margins turned into leader
 * and trailer values. Status and configuration calls go through PrintingSupportGateway and run
 * only when the printer qualifies; local calls need PnP, local and connected, while the wireless
 * calls use their own checks. Replies are accepted only at an exact byte length, and anything else
 * becomes None. The MLS calls also share one lock.
 */
using System.Runtime.CompilerServices;
using System.Windows;

using DYMO.Common;
using DYMO.Common.PrinterSupport;
using DYMO.Managed;
using DYMO.CALROREX.Runtime.PrinterSupport;
using DYMO.CALROREX.Runtime.PrinterSupport.Interfaces;

namespace DYMO.CALROREX.Runtime
{
    public class TapePrinter : Printer, IDYMOTapePrinter
    {
        /// <summary>
        /// Exact length a wireless PnP status reply must have before it is parsed.
        /// </summary>
        private const int PNP_STATUS_LENGTH = 8;

        // MLS PNP status packet - 28 bytes
        // MLS configuration packet - 10 bytes
        private const int MLS_STATUS_LENGTH = 28;
        private const int MLS_CONFIG_LENGTH = 10;

        /// <summary>
        /// Stays null until the Tapes getter first runs, then is reused.
        /// </summary>
        private Tapes _tapes;
        /// <summary>
        /// Serializes the MLS status and configuration reads and writes on this instance;
        /// GetPnpStatus and GetStatusWireless do not take it.
        /// </summary>
        private readonly object _printerAccessLock = new object();

        internal TapePrinter(InstalledPrinter printer)
            : base(printer)
        {
        }

        internal TapePrinter(string driverName, string printerName)
            : base(driverName, printerName)
        {
        }

        public Tapes Tapes
        {
            get
            {
                if (_tapes == null)
                    _tapes = new Tapes(InstalledPrinter);
                return _tapes;
            }
        }

        /// <summary>
        /// Exposes the base ContinuousPapers list, whose tape entries are added by
        /// InitContinuousPapersPrinterSpecific.
        /// </summary>
        public PrinterPapers<ContinuousPaperInfo> CompatiblePapers => ContinuousPapers;

        public override PrinterPapers<DZConsumable> DZConsumables
        {
            get
            {
                // Always throws for a tape printer, so callers must not read this property on this
                // type.
                throw new System.NotImplementedException("The DZConsumables property is valid for XTL/DZ compatible printers only");
            }
        }

        protected override void InitContinuousPapersPrinterSpecific(System.Collections.Generic.ICollection<ContinuousPaperInfo> result)
        {
            // When IsDummy is true, no entries are added and Tapes is never built.
            if (!IsDummy)
            {
                foreach (ITapeInfo tape in Tapes)
                {
                    // Margins are always taken for landscape and center alignment; Top becomes the
                    // leader, Bottom becomes the trailer, and the offset is zero.
                    var margin = tape.GetPrintableMargins(PaperOrientation.Landscape, TapeAlignment.Center);
                    result.Add(new ContinuousPaperInfo(tape.Name, margin.Top, margin.Bottom, tape.Width, tape.PrintableWidth, new System.Windows.Point(0d, 0d)));
                }
            }
        }
        /// <summary>
        /// Returns a new paper object and leaves the input unchanged. Left replaces only the leader
        /// with a fixed value, Right replaces only the trailer, and any other alignment keeps both.
        /// For example, leader 5 and trailer 5 with Left give leader 22.933… and trailer 5.
        /// </summary>
        public ContinuousPaperInfo AdjustPaperForAlignment(ContinuousPaperInfo paperInfo, TapeAlignment alignment)
        {
            double leader = paperInfo.Leader;
            double trailer = paperInfo.Trailer;

            switch (alignment)
            {
                case TapeAlignment.Left:
                    leader = 22.933333333333334;
                    break;
                case TapeAlignment.Right:
                    trailer = 22.933333333333334;
                    break;
                default:
                    break;
            }

            return new ContinuousPaperInfo(paperInfo.Name, leader, trailer, paperInfo.Width, paperInfo.PrintableWidth, paperInfo.Offset);
        }

        public override void Visit(IPrinterVisitor visitor)
        {
            visitor.VisitTapePrinter(this);
        }
        public override bool CanPrintOnMismatchLabel => false;

        public override Size MinCustomSize
        {
            get
            {
                return new Size(16.53, 82d);
            }
        }

        public override Size MaxCustomSize
        {
            get
            {
                // The maximum length follows MaxContinuousLength, so it depends on the driver
                // name.
                return new Size(68.3, MaxContinuousLength);
            }
        }

        public override double MinContinuousLength
        {
            get
            {
                // There are three outcomes: PnP with one specific driver name gives 162.52, any
                // other PnP driver gives 96, and a non-PnP driver gives 151.18.
                if (IsPnp)
                {
                    if (DriverName == "DYMO MobileLabeler")
                        return 162.52;
                    return 96d;
                }
                else
                    return 151.18;
            }
        }

        public override double MaxContinuousLength
        {
            get
            {
                // These two driver names get the smaller cap; every other driver gets 12288.
                if (DriverName == "DYMO LabelManager 500TS" || DriverName == "DYMO LabelManager Wireless PnP")
                    return 3779.5199999999995;
                return 12288d;
            }
        }

        public override bool IsCustomDieCutLabelsSupported => false;

        public override bool IsCustomContinuousLabelsSupported => false;

        /// <summary>
        /// Read from the PrinterInfoDictionary entry for DriverName on every access.
        /// </summary>
        public bool IsPnp => PrinterInfoDictionary.Instance[DriverName].IsPnp;

        /// <summary>
        /// Looks up the driver name again through the gateway from Name, rather than using
        /// DriverName.
        /// </summary>
        public bool IsNeptune => PrintingSupportGateway.GetPrinterDriverName(Name).Equals("DYMO LabelManager 500TS");

        public Option<PnpStatus> GetPnpStatus()
        {
            if (IsPnp && IsLocal && IsConnected)
            {
                // Unlike the other status reads, this path checks neither null nor length before
                // the bytes reach PnpStatus.Parse.
                byte[] statusBytes = PrintingSupportGateway.GetTapePrinterStatus(Name);
                return Option.Some(PnpStatus.Parse(statusBytes));
            }

            return Option.None<PnpStatus>();
        }

        public Option<MlsStatus> GetMlsStatus()
        {
            if (!IsPnp || !IsLocal || !IsConnected)
                return Option.None<MlsStatus>();

            lock (_printerAccessLock)
            {
                byte[] statusBytes = PrintingSupportGateway.GetMlsPrinterStatus(Name);

                // A null reply, or any length other than 28, yields None.
                if (statusBytes != null && statusBytes.Length == MLS_STATUS_LENGTH)
                    return Option.Some(new MlsStatus(statusBytes));
            }

            return Option.None<MlsStatus>();
        }

        public Option<MlsBluetoothConfig> GetMlsBluetoothConfig()
        {
            if (!IsPnp || !IsLocal || !IsConnected)
                return Option.None<MlsBluetoothConfig>();

            lock (_printerAccessLock)
            {
                // Reads through the generic control-object channel with the BluetoothConfig ID,
                // and requires exactly 10 bytes.
                byte[] statusBytes = PrintingSupportGateway.GetPrinterControlObject(Name, (int)ControlObjectID.BluetoothConfig);

                if (statusBytes != null && statusBytes.Length == MLS_CONFIG_LENGTH)
                    return Option.Some(new MlsBluetoothConfig(statusBytes));
            }

            return Option.None<MlsBluetoothConfig>();
        }

        public Option<MlsBluetoothConfig> GetMlsBluetoothConfigWireless()
        {
            if (!IsPnp || !IsLocal || !IsConnected)
                return Option.None<MlsBluetoothConfig>();

            lock (_printerAccessLock)
            {
                // Uses the gateway's dedicated wireless call, with the same 10-byte check as the
                // control-object read.
                byte[] config = PrintingSupportGateway.GetMlsConfigWireless(Name);

                if (config != null && config.Length == MLS_CONFIG_LENGTH)
                    return Option.Some(new MlsBluetoothConfig(config));
            }

            return Option.None<MlsBluetoothConfig>();
        }

        public void SetMlsBluetoothConfig(MlsBluetoothConfig config)
        {
            // Returns without any signal when the printer does not qualify, so callers cannot tell
            // that nothing was written.
            if (!IsPnp || !IsLocal || !IsConnected)
                return;

            lock (_printerAccessLock)
            {
                PrintingSupportGateway.SetPrinterControlObject(Name, (int)ControlObjectID.BluetoothConfig, config.ToArray(), false, 0);
            }
        }

        public Option<MlsBluetoothConfig> SetMlsBluetoothConfigWireless(MlsBluetoothConfig config)
        {
            if (!IsPnp || !IsLocal || !IsConnected)
                return Option.None<MlsBluetoothConfig>();

            lock (_printerAccessLock)
            {
                // The bytes the gateway returns after the write are wrapped as the resulting
                // configuration only when there are exactly 10 of them.
                byte[] confRead = PrintingSupportGateway.SetMlsConfigWireless(Name, config.ToArray());

                if (confRead != null && confRead.Length == MLS_CONFIG_LENGTH)
                    return Option.Some(new MlsBluetoothConfig(confRead));
            }

            return Option.None<MlsBluetoothConfig>();
        }

        public Option<PnpStatus> GetStatusWireless()
        {
            // The only gate here is whether the printer is networked; PnP is not checked and no
            // lock is taken.
            if (!PrintingSupportGateway.IsPrinterNetworked(Name))
                return Option.None<PnpStatus>();

            var status = PrintingSupportGateway.GetTapePrinterStatusWireless(Name);

            // Needs exactly 8 bytes and a nonzero first byte, so an 8-byte reply starting with 0
            // still yields None.
            if (status != null && status.Length == PNP_STATUS_LENGTH && status[0] != 0)
                return Option.Some(PnpStatus.Parse(status));

            return Option.None<PnpStatus>();
        }

        public Option<MlsStatus> GetMlsStatusWireless()
        {
            // Requires PnP and IsIP instead of the local and connected checks used by the other
            // MLS calls.
            if (!IsPnp || !IsIP)
                return Option.None<MlsStatus>();

            lock (_printerAccessLock)
            {
                byte[] statusBytes = PrintingSupportGateway.GetMlsPrinterStatusWireless(Name);

                if (statusBytes != null && statusBytes.Length == MLS_STATUS_LENGTH)
                    return Option.Some(new MlsStatus(statusBytes));
            }

            return Option.None<MlsStatus>();
        }

        /// <summary>
        /// Builds the printer from a driver name and printer name, not from an InstalledPrinter.
        /// </summary>
        public static TapePrinter CreateDummyPrinter(string driverName, string printerName)
        {
            return new TapePrinter(driverName, printerName);
        }
    }
}
