/*
 * Two directions valued -1 and 1, usable directly as a sign multiplier.
 */
namespace DYMO.LabelAPI.PortablePrinterDriver
{
  enum EDirection
  {
    Backward = -1, 
    Forward = 1
  }
}
