/*
 * Collects command bytes in order until cleared. GetWriteBuffer returns a copy, so later clears or
 * writes leave returned arrays untouched.
 */
using System.Collections.Generic;

namespace DYMO.LabelAPI.PortablePrinterDriver
{
  internal class PortablePrintEnvironment
  {
    public EJobStatus JobStatus
    {
      get; set;
    }

    private readonly List<byte> _writeBuffer = new List<byte>();

    public void WriteData(byte[] bytes)
    {
      _writeBuffer.AddRange(bytes);
    }

    public void ClearWriteBuffer()
    {
      _writeBuffer.Clear();
    }

    public byte[] GetWriteBuffer()
    {
      return _writeBuffer.ToArray();
    }
  }
}
