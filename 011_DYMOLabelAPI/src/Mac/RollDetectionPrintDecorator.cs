/*
 * Inherits BasePrintDecorator's printing unchanged; the roll-detection LabelWriter communication
 * uses it.
 */
namespace DYMO.LabelAPI.Mac
{
    internal class RollDetectionPrintDecorator : BasePrintDecorator
    {
    }
}
