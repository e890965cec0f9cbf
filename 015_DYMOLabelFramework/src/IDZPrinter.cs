/*
 * Printer contract with a read-only auto-cut support query.
 */
namespace DYMO.Label.Framework {
    public interface IDZPrinter: IPrinter {

        bool IsAutoCutSupported { get; }

    }
}
