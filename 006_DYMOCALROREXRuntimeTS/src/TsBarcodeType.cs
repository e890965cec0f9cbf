/*
 * Barcode symbologies, numbered explicitly from zero to five.
 */
namespace DYMO.CALROREX.Runtime.TS
{
    public enum TsBarcodeType {

        UPCA = 0,
        UPCE = 1,
        CODE128B = 2,
        CODE39 = 3,
        EAN13 = 4,
        EAN8 = 5

    }
}
