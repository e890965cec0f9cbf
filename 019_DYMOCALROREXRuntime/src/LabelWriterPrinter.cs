using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.Common;
using System.Windows;
using DYMO.Common.PrinterSupport;
using System.Printing;
using DYMO.CALROREX.Runtime.PrinterSupport;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// Represents a label printer. This class provides general information and control over the label printer
    /// </summary>
    public class LabelWriterPrinter : Printer, IDYMOLabelWriterPrinter
    {
        /// <summary>
        /// The entries must match driver names exactly as reported, because every lookup compares
        /// whole strings.
        /// </summary>
        private static readonly string[] LabelWriter300Models = new[] { "DYMO LabelWriter 300",
																		"DYMO LabelWriter 310",
																		"DYMO LabelWriter 315",
																		"DYMO LabelWriter 320",
																		"DYMO LabelWriter 330",
																		"DYMO LabelWriter 330-USB",
																		"DYMO LabelWriter 330 Turbo",
																		"DYMO LabelWriter 330 Turbo-USB" };

        private static readonly string[] LabelWriter300NarrowModels = new[] { "DYMO LabelWriter 300",
                                                                              "DYMO LabelWriter 310",
                                                                              "DYMO LabelWriter 315" };

        private static readonly string[] LabelWriter450Models = new[] { "DYMO LabelWriter 450", 
                                                                        "DYMO LabelWriter 450 Turbo",
																		"DYMO LabelWriter 450 Twin Turbo",
																		"DYMO LabelWriter 450 DUO Label",
																		"DYMO LabelWriter 450s",
																		"DYMO LabelWriter 450s Turbo",
																		"DYMO LabelWriter 450s Twin Turbo",
																		"DYMO LabelWriter 450s DUO Label",
																		"DYMO LabelWriter 450v Turbo" };

        private static readonly string[] LabelWriter4XLModels = new[] { "DYMO LabelWriter 4XL", "DYMO LabelWriter 4XLs" };

        /// <summary>
        /// The DZConsumables property is valid for XTL/DZ compatible printers only
        /// </summary>
        public override PrinterPapers<DZConsumable> DZConsumables
        {
            // This getter always throws on this class, so callers must not read it for LabelWriter
            // printers.
            get { throw new NotImplementedException("The DZConsumables property is valid for XTL/DZ compatible printers only"); }
        }

        /// <summary>
        /// Indicates whether roll switching support is supported
        /// </summary>
        public bool IsRollSwitchingSupported
        {
            // The driver name is used as the lookup key, so the dictionary must hold an entry for
            // it.
            get { return PrinterInfoDictionary.Instance[DriverName].SupportsRollSwitching; }
        }

        /// <summary>
        /// Indicates if continuous paper support is supported by the printer
        /// </summary>
        public bool IsContinuousPaperSupported
        {
            // Exact driver names are matched against the 300 list. A driver name outside that list
            // counts as supporting continuous paper.
            get { return !FP.Exists(LabelWriter300Models, DriverName); }
        }

        /// <summary>
        /// Adds the printer specific continuous papers
        /// </summary>
        /// <param name="result">All continuous papers information</param>
        override protected void InitContinuousPapersPrinterSpecific(ICollection<ContinuousPaperInfo> result)
        {
            //does nothing since the paper list for continuous papers is the same
        }

        internal LabelWriterPrinter(InstalledPrinter printer) // constructs the printer object
            : base(printer)
        {
        }

        /// <summary>
        /// This creates a printer with no device attached. It is reached through
        /// CreateDummyPrinter.
        /// </summary>
        internal LabelWriterPrinter(string driverName, string printerName)
            : base(driverName, printerName) // constructs a dummy printer
        {   
        }

        public PrinterPapers<DieCutPaperInfo> CompatiblePapers
        {
            get { return DieCutPapers; }
        }

        /// <summary>
        /// Visit the LabelWriterPrinter
        /// </summary>
        /// <param name="visitor">Visitor to visit</param>
        override public void Visit(IPrinterVisitor visitor)
        {
            visitor.VisitLabelWriterPrinter(this);
        }

        public override System.Windows.Size MinCustomSize
        {
            get 
            {
                return new System.Windows.Size(64d, 96d);
            }
        }

		public override System.Windows.Size MaxCustomSize
        {
			get
			{
				// Checks run in order and the first match wins. Driver names are compared with
				// exact, case-sensitive equality, so a driver name that differs in any character
				// falls through to the default size.
				if (FP.Exists(LabelWriter4XLModels, m => m == DriverName))
				{
					return new System.Windows.Size(399.36d, 10240d);
				}				       
				// The SE450 is in none of the model lists, so it needs its own explicit match.
				if (DriverName == "DYMO LabelWriter SE450")
				{
					return new System.Windows.Size(210.82d, 10240d);
				}
                else if (FP.Exists(LabelWriter300NarrowModels, m => m == DriverName))
				{
					return new System.Windows.Size(135d, 1440d);
				}		
				else if(FP.Exists(LabelWriter300Models, m => m == DriverName))
				{
					return new System.Windows.Size(215.04d, 1440d);
				}				
				else
				{
					// Any model not listed above, including the 450 family, gets the full width
					// and the long length limit.
					return new System.Windows.Size(215.04d, 10240d);
				}
            }
        }

        public override double MinContinuousLength
        {
            get { return 153.60000000000002d; }
        }

		public override double MaxContinuousLength
		{
			get
			{
				// Models in the 300 list are capped at the same 1440 length that MaxCustomSize
				// gives them, so the two limits stay consistent.
				if (FP.Exists(LabelWriter300Models, m => m == DriverName))
				{
					return 1440d;
				}
				else
				{
					return 10240d;
				}
			}
		}

		public override bool IsCustomDieCutLabelsSupported
		{
			get { return true; }
		}

		public override bool IsCustomContinuousLabelsSupported
		{
            // Only the 450 family qualifies. The 4XL models and the SE450 report false here even
            // though they get long lengths elsewhere.
            get { return LabelWriter450Models.Contains(DriverName); }
		}

		public override bool CanPrintOnMismatchLabel
		{
			get { return true; }
		}

        /// <summary> Creates a dummy printer without an actual printer device attached</summary>
        /// <remarks>
        /// This printer is used to render labels offline, when the printer is unavailable on system, 
        /// during scenarios such as .label file association and label editor offline rendering
        /// </remarks>
        public static LabelWriterPrinter CreateDummyPrinter(string driverName, string printerName)
        {
            return new LabelWriterPrinter(driverName, printerName);
        }
    }
}
