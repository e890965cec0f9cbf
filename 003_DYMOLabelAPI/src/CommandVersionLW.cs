/*
 * Sends a fixed six-byte frame and accepts only a 40-byte reply. CommandResultVersionLW then
 * decodes that reply into firmware and hardware revision strings and a product ID.
 */
using System;
using System.Text;
using DYMO.CrossPlatform.Common;

namespace DYMO.LabelAPI
{
  /// <summary>
  /// Retrieves a collection of version information from the printer
  /// </summary>
  sealed class CommandVersionLW : BaseCommand
  {
    private readonly Byte[] versionBytes = new Byte[]{ 0x1B, 0x57, 4, 0, 8, 48 };

    const int BEGIN_COPY_INDEX = 0;
    public override int ResponseLength
    {
      get { return 40; }
    }

    /// <summary>
    /// A fresh copy is returned on each call, so callers cannot alter the stored frame.
    /// </summary>
    public override byte[] GetRawCommandData()
    {
      Byte[] unicodeBytes = new Byte[versionBytes.Length];
      this.versionBytes.CopyTo(unicodeBytes, BEGIN_COPY_INDEX);
      return unicodeBytes;
    }

    public override CommandResult GetResult(Byte[] resultBytes)
    {
      // SetRawBytes reads fixed offsets up to byte 39, so a shorter reply would fail part way
      // through parsing.
      if (resultBytes.Length != this.ResponseLength)
        throw new DYMOCommunicationException("byte length mismatch");

      CommandResultVersionLW resultVersion = new CommandResultVersionLW();
      resultVersion.SetRawBytes(resultBytes);
      return resultVersion;
    }
  }

  class CommandResultVersionLW : CommandResult
  {
    private Byte[] _rawBytes;
    private String _hardwareRev;
    private String _firmwareRev;
    private Int16 _productID;

    public override void SetRawBytes(Byte[] rawBytes)
    {
      _rawBytes = new Byte[rawBytes.Length];
      rawBytes.CopyTo(_rawBytes, 0);

      // The first six reply bytes are skipped. The fields then fill the rest exactly: firmware at
      // 6–21, hardware at 22–37, product ID at 38–39, for 40 bytes in all.
      int i = 6;

      // Each 16-byte field is decoded whole, so any NUL padding stays in the string. Firmware
      // comes before hardware here, the reverse of CommandResultVersion.
      _firmwareRev = Encoding.UTF8.GetString(_rawBytes, i, 16);
      i += 16;

      _hardwareRev = Encoding.UTF8.GetString(_rawBytes, i, 16);
      i += 16;

      _productID = BitConverter.ToInt16(_rawBytes, i);
    }

    public String HardwareRevision
    {
      get { return _hardwareRev; }
      set { _hardwareRev = value; }
    }

    public String FirmwareRevision
    {
      get { return _firmwareRev; }
      set { _firmwareRev = value; }
    }

    public Int16 ProductID
    {
      get { return _productID; }
      set { _productID = value; }
    }
  }
}
