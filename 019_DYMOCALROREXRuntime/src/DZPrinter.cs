/*
 * Represents printers whose driver name contains "DYMO XTL", built on the shared Printer base and
 * reached through a visitor. It lists its papers through CompatiblePapers, which returns
 * DZConsumables. The ContinuousPapers and DieCutPapers overrides throw instead of returning lists.
 * Tapes is built on first use and cached; a background thread hands the work to the application
 * dispatcher and waits for it. Size limits and capability flags are fixed values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;

using DYMO.Common;
using DYMO.Common.PrinterSupport;

namespace DYMO.CALROREX.Runtime
{
    public class DZPrinter : Printer, IDYMODZPrinter
    {
        private Tapes _tapes;

        internal DZPrinter( InstalledPrinter printer )
            : base( printer )
        {
        }

        internal DZPrinter( string driverName, string printerName )
            : base( driverName, printerName )
        {
        }
     
        internal static bool IsDZPrinter( InstalledPrinter printer )
        {
            bool res = false;
            // The check is a case-sensitive substring match, so a driver name with different
            // letter case returns false.
            if ( printer.DriverName.Contains( "DYMO XTL" ) )
            {
                res = true;
            }
            return res;
        }

        /// <summary>
        /// It is carrying different values for e.g. height and width depending on paper type
        /// </summary>
        public PrinterPapers<DZConsumable> CompatiblePapers
        {
            get
            {
                return DZConsumables;
            }
        }

        /// <summary>
        /// Left empty, so this printer adds no entries of its own to the continuous paper list.
        /// </summary>
        protected override void InitContinuousPapersPrinterSpecific( ICollection<ContinuousPaperInfo> result )
        {
        }

        public override void Visit( IPrinterVisitor visitor )
        {
            // Double dispatch: the visitor gets this object typed as DZPrinter, not as the base
            // Printer.
            visitor.VisitDZPrinter( this );
        }

        /// <summary>
        /// Recalculates PaperInfo parameters(leader,trailer) to satasfy TapeAlignment requerments.
        /// </summary>
        public ContinuousPaperInfo AdjustPaperForAlignment( ContinuousPaperInfo paperInfo,
                                                             TapeAlignment alignment )
        {
            // Start from the paper's own margins; each alignment branch overwrites only one of
            // them. Example: leader 3 and trailer 3 with Left gives leader 7.04 and trailer 3;
            // with Right it gives leader 3 and trailer 7.04; any other alignment keeps 3 and 3.
            double leader = paperInfo.Leader;
            double trailer = paperInfo.Trailer;
            switch ( alignment )
            {
                case TapeAlignment.Left:
                    leader = 7.04;
                    break;
                case TapeAlignment.Right:
                    trailer = 7.04;
                    break;
                default:
                    break;
            }
            // A new ContinuousPaperInfo is returned, and only leader and trailer can differ from
            // the input.
            return new ContinuousPaperInfo( paperInfo.Name,
                                            leader,
                                            trailer,
                                            paperInfo.Width,
                                            paperInfo.PrintableWidth,
                                            paperInfo.Offset );
        }
        public Tapes Tapes
        {
            get
            {
                // Tapes is built at most once while a value is cached. When IsDummy is true,
                // nothing is built and the property returns the field as it is.
                if ( _tapes == null && ! IsDummy )
                {
                    // A thread that is not a background thread builds the tapes itself.
                    if ( !Thread.CurrentThread.IsBackground )
                    {
                        _tapes = new Tapes( InstalledPrinter );
                    }
                    else
                    {
                        try
                        {
                            // A background thread queues the build on the application dispatcher
                            // and blocks until the queued action signals. The dispatcher thread
                            // must be free to run that action, or WaitOne does not return.
                            AutoResetEvent tapesBuilt = new AutoResetEvent( false );
                            Application.Current.Dispatcher.BeginInvoke(
                                new Action ( () =>
                            {
                                _tapes = new Tapes( InstalledPrinter );
                                tapesBuilt.Set();
                            } ), null );
                            tapesBuilt.WaitOne();                               
                        }
                        catch ( NullReferenceException ) //During design time Application is null
                        {
                            _tapes = new Tapes( InstalledPrinter );
                        }
                    }
                }
                return _tapes;
            }
        }

        public override bool CanPrintOnMismatchLabel
        {
            get
            {
                // The printer reports that it cannot print when the label does not match.
                return false;
            }
        }

        public override Size MinCustomSize
        {
            get
            {
                // The smallest custom label is 10 wide, and its length is MinContinuousLength,
                // also 10; the largest is 200 by 100000, which is MaxContinuousLength.
                return new Size( 10, MinContinuousLength );
            }
        }

        public override Size MaxCustomSize
        {
            get
            {
                return new Size( 200, MaxContinuousLength );
            }
        }

        public override double MinContinuousLength
        {
            get { return 10; }
        }

        public override double MaxContinuousLength
        {
            get { return 100000; }
        }

        public override bool IsCustomDieCutLabelsSupported
        {
            get { return true; }
        }

        public override bool IsCustomContinuousLabelsSupported
        {
            get { return true; }
        }

        public override PrinterPapers<ContinuousPaperInfo> ContinuousPapers
        {
            // This property and DieCutPapers throw on every read, so callers get papers from
            // CompatiblePapers.
            get { throw new NotImplementedException( "Use the DZConsumables property to obtain all supported papers for this printer type." ); }
        }

        public override PrinterPapers<DieCutPaperInfo> DieCutPapers
        {
            get { throw new NotImplementedException( "Use the DZConsumables property to obtain all supported papers for this printer type." ); }
        }

        /// <summary>
        /// This public factory calls the internal name-based constructor, so code outside the
        /// assembly can build a printer from driver and printer names without an InstalledPrinter.
        /// </summary>
        public static DZPrinter CreateDummyPrinter( string driverName, string printerName )
        {
            return new DZPrinter( driverName, printerName );
        }
    }
}
