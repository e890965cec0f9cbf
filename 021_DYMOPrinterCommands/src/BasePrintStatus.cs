/*
 * Base for status types: each reports its reply size and a simulated instance, and can give a byte
 * form, empty by default.
 */
namespace DYMO.PrinterCommands {
    public abstract class BasePrintStatus {
        public abstract int StatusSize { get; }

        public abstract BasePrintStatus GetSimulatedData();

        public override int GetHashCode() {
            return base.GetHashCode();
        }

        internal virtual byte[] ToByteArray() {
            return new byte[0];
        }
    }
}
