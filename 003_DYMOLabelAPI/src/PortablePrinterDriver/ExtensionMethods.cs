/*
 * Splits an int into little-endian bytes, low byte first. 0x1234 gives 0x34, 0x12 as Int16 and
 * 0x34, 0x12, 0x00, 0x00 as Int32; Int16 drops the higher bytes.
 */
using System.Collections.Generic;

namespace DYMO.LabelAPI.PortablePrinterDriver
{
  static class ExtensionMethods
  {
    public static IEnumerable<byte> AsInt16LE(this int value)
    {
      yield return (byte)(value & 0xFF);
      yield return (byte)((value >> 8) & 0xFF);
    }

    public static IEnumerable<byte> AsInt32LE(this int value)
    {
      yield return (byte)(value & 0xFF);
      yield return (byte)((value >> 8) & 0xFF);
      yield return (byte)((value >> 16) & 0xFF);
      yield return (byte)((value >> 24) & 0xFF);

    }
  }
}
