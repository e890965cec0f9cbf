/*
 * Holds the capability flags of one printer model. It derives the model's PrinterCategory once, in
 * the constructor, from the driver type and driver name.
 */
namespace DYMO.CALROREX.Runtime.PrinterSupport
{
    using System;
    using System.Text.RegularExpressions;
    using DYMO.Common;

    public class PrinterInfo
    {
        public PrinterInfo(string driverName, string driverType, bool isPnp, bool supportsAutoCut, bool supportsRS, int alignedLeader)
        {
            this.DriverName = driverName;
            this.DriverType = driverType;
            this.IsPnp = isPnp;
            this.SupportsAutoCut = supportsAutoCut;
            this.SupportsRollSwitching = supportsRS;
            this.AlignedLeader = alignedLeader;
            this.Category = DeterminePrinterCategory(this.DriverName, this.DriverType);
        }

        public string DriverName { get; private set; }
        public string DriverType { get; private set; }
        public PrinterCategory Category { get; private set; }
        public int AlignedLeader { get; private set; }
        public bool IsPnp { get; private set; }
        public bool SupportsAutoCut { get; private set; }
        public bool SupportsRollSwitching { get; private set; }

        public static PrinterCategory DeterminePrinterCategory(string driverName, string driverType)
        {
            // Any driver type other than LabelWriter, Tape or DZ keeps the category All.
            PrinterCategory printerCategory = PrinterCategory.All;

            // Driver types are compared exactly and case-sensitively. driverType must not be null,
            // because Equals is called on it. driverName matters only for Tape, where Regex.Match
            // rejects a null input.
            if (driverType.Equals("LabelWriter"))
            {
                printerCategory = PrinterCategory.LabelWriter;
            }
            else if (driverType.Equals("Tape"))
            {
                printerCategory = PrinterCategory.Tape;
                // Tape drivers are split further by case-sensitive substrings of the driver name.
                // Example: the name 'X RHINO 3M' gives Rhino3M, 'X RHINO' gives Rhino, and 'X'
                // stays Tape.
                if (Regex.Match(driverName, "RHINO").Success)
                {
                    if (Regex.Match(driverName, "3M").Success)
                    {
                        printerCategory = PrinterCategory.Rhino3M;
                    }
                    else
                    {
                        printerCategory = PrinterCategory.Rhino;
                    }
                }
            }
            else if (driverType.Equals("DZ"))
            {
                printerCategory = PrinterCategory.DZ;
            }

            return printerCategory;
        }
    }
}
