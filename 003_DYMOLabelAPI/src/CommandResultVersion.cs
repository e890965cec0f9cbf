/*
 * Decodes a printer version reply into a hardware revision, a firmware revision and a product ID.
 * SetRawBytes reads them in that order with BitConverter from its own copy of the input bytes. The
 * public setters let callers overwrite the decoded values afterwards.
 */
using System;

namespace DYMO.LabelAPI
{
  class CommandResultVersion : CommandResult
  {
    /// <summary>
    /// CommandVersion requires a reply of exactly this many bytes before it hands the reply to
    /// SetRawBytes.
    /// </summary>
    public const int RESPONSE_VERSION_SIZE = 10;

    #region Variables and Setters/Getters
    private Byte[] _rawBytes;
    private Int32 _hardwareRev;
    private Int32 _firmwareRev;
    private Int16 _productID;

    public override void SetRawBytes(Byte[] rawBytes)
    {
      // Copying the input means later changes to the caller's array do not reach _rawBytes.
      _rawBytes = new Byte[rawBytes.Length];
      rawBytes.CopyTo(_rawBytes, 0);

      int i = 0;

      // BitConverter reads in the host's byte order.
      _hardwareRev = BitConverter.ToInt32(_rawBytes, i);
      i += (int)TPL.DoubleWord;

      _firmwareRev = BitConverter.ToInt32(_rawBytes, i);
      i += (int)TPL.DoubleWord;

      _productID = BitConverter.ToInt16(_rawBytes, i);
    }

    public int HardwareRevision
    {
      get { return _hardwareRev; }
      set { _hardwareRev = value; }
    }

    public int FirmwareRevision
    {
      get { return _firmwareRev; }
      set { _firmwareRev = value; }
    }

    public Int16 ProductID
    {
      get { return _productID; }
      set { _productID = value; }
    }
    #endregion
  }
}
