/*
 * Holds the status fields shared by each model class and derives the reported print status from
 * them. The PrintStatus getter reports Error whenever the cutter, print head, main bay or battery
 * fields show a blocking condition; otherwise it returns the stored value. Equals compares all
 * shared properties one by one. Model classes fill the properties from raw bytes in their
 * constructors and then call DebugParseResult, which logs only in DEBUG builds.
 */
using System.Diagnostics;
using System.Text;

namespace DYMO.PrinterCommands {
    /// <summary>
    /// A class that represents a printer status from which all other statues can be derived from. This is an abstract class; most programs use classes that derive from this one.
    /// </summary>
    public abstract class PrinterStatus : IPrintStatus {
        /// <inheritdoc />
        public abstract int StatusSize { get; }

        /// <summary>
        /// Holds the value set from the reply; the getter may hide it behind Error.
        /// </summary>
        private EPrintStatus _printStatus;

        /// <inheritdoc />
        public EPrintStatus PrintStatus {
            get {
                // && binds tighter than ||, so an empty battery counts only while not charging:
                // TooLowEmpty with Charging returns the stored value.
                if (CutterStatus == ECutterStatus.Cleaning || CutterStatus == ECutterStatus.Jammed ||
                    PrintHeadStatus == EPrintHeadStatus.Overheated || MainBayStatus == EBayStatus.BayOpenMediaPresenceUnknown || 
                    MainBayStatus == EBayStatus.MediaInsertedImproperly || 
                    BatteryStatus==EBatteryStatus.TooLowEmpty && ChargingStatus!=EChargingStatus.Charging) {
                    return EPrintStatus.Error;
                }

                return _printStatus;
            }
            set => _printStatus = value;
        }

        /// <inheritdoc />
        public int PrintJobID { get; set; }

        /// <inheritdoc />
        public int LabelIndex { get; set; }

        /// <inheritdoc />
        public ECutterStatus CutterStatus { get; set; }

        /// <inheritdoc />
        public EPrintHeadStatus PrintHeadStatus { get; set; }

        /// <inheritdoc />
        public int PrintDensity { get; set; }

        /// <inheritdoc />
        public EBayStatus MainBayStatus { get; set; }

        /// <inheritdoc />
        public string InsertedSKU { get; set; }

        /// <inheritdoc />
        public int ErrorID { get; set; }

        /// <inheritdoc />
        public int LabelCount { get; set; }

        /// <inheritdoc />
        public EPowerSupply EPSStatus { get; set; }

        /// <inheritdoc />
        public EChargingStatus ChargingStatus { get; set; }

        /// <inheritdoc />
        public EBatteryStatus BatteryStatus { get; set; }

        /// <inheritdoc />
        public EBatteryHealth BatteryHealth { get; set; }

        /// <inheritdoc />
        public int BatteryLevel { get; set; }

        /// <inheritdoc />
        public override bool Equals(object o) {
            // A null argument, or one that is not a PrinterStatus, yields false.
            var status = o as PrinterStatus;
            // PrintStatus is read through the getter, so two statuses whose stored values differ
            // but both resolve to Error compare equal on it. InsertedSKU compares by string value.
            return null != status &&
                PrintStatus == status.PrintStatus &&
                PrintJobID == status.PrintJobID &&
                LabelIndex == status.LabelIndex &&
                CutterStatus == status.CutterStatus &&
                PrintHeadStatus == status.PrintHeadStatus &&
                PrintDensity == status.PrintDensity &&
                MainBayStatus == status.MainBayStatus &&
                InsertedSKU == status.InsertedSKU &&
                ErrorID == status.ErrorID &&
                LabelCount == status.LabelCount &&
                EPSStatus == status.EPSStatus &&
                ChargingStatus == status.ChargingStatus &&
                BatteryStatus == status.BatteryStatus &&
                BatteryHealth == status.BatteryHealth &&
                BatteryLevel == status.BatteryLevel;
        }

        /// <inheritdoc />
        public override int GetHashCode() {
            return base.GetHashCode();
        }

        /// <inheritdoc />
        public virtual byte[] ToByteArray() {
            // The base form returns an empty array; model classes override it with their
            // marshalled struct.
            return new byte[0];
        }

        /// <summary>
        /// Conditional removes calls to this method, argument evaluation included, from callers
        /// compiled without the DEBUG symbol.
        /// </summary>
        [Conditional("DEBUG")]
        protected void DebugParseResult() {
            var builder = new StringBuilder();
            builder.AppendLine("======Parsed printer status======");
            builder.AppendLine($"Print status: {PrintStatus}");
            builder.AppendLine($"Print job ID: {PrintJobID}");
            builder.AppendLine($"Label index: {LabelIndex}");
            builder.AppendLine($"Cutter status: {CutterStatus}");
            builder.AppendLine($"Print head status: {PrintHeadStatus}");
            builder.AppendLine($"Print density: {PrintDensity}");
            builder.AppendLine($"Main bay status: {MainBayStatus}");
            builder.AppendLine("Inserted SKU: " + InsertedSKU);
            builder.AppendLine($"Error ID: {ErrorID}");
            builder.AppendLine($"Label count: {LabelCount}");
            builder.AppendLine($"EPS status: {EPSStatus}");
            builder.AppendLine($"Charging status: {ChargingStatus}");
            builder.AppendLine($"Battery status: {BatteryStatus}");
            builder.AppendLine($"Battery health: {BatteryHealth}");
            builder.AppendLine($"Battery level: {BatteryLevel}");
            builder.AppendLine("=================================");
            builder.AppendLine();
            // Output goes to whatever Trace listeners are configured.
            Trace.Write(builder.ToString());
        }
    }
}
