using System;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.CrossPlatform.Common;

namespace DYMO.LabelAPI
{
  /// <summary>
  /// Retrieves a collection of version information from the printer
  /// </summary>
  sealed class CommandVersion : BaseCommand
  {
    #region Constants and variables
    private readonly Byte[] versionBytes = new Byte[] { 0x1B, 0x56 };

    const int BEGIN_COPY_INDEX = 0;
    #endregion

    #region Command implementations
    public static CommandVersion CreateCommandVersion()
    {
      return new CommandVersion();
    }

    /// <summary>
    /// Fetch the response length for Version commands.
    /// </summary>
    public override int ResponseLength
    {
      get { return CommandResultVersion.RESPONSE_VERSION_SIZE; }
    }

    /// <summary>
    /// Returns a fresh copy each time, so callers cannot change the stored command bytes.
    /// </summary>
    public override byte[] GetRawCommandData()
    {
      Byte[] unicodeBytes = new Byte[versionBytes.Length];
      this.versionBytes.CopyTo(unicodeBytes, BEGIN_COPY_INDEX);
      return unicodeBytes;
    }
    
    /// <summary>
    /// Generate the associative return object for Version commands.
    /// </summary>
    public override CommandResult GetResult(Byte[] resultBytes)
    {
      // Only a reply of exactly ten bytes is parsed. Any other length throws.
      if (resultBytes.Length != this.ResponseLength)
        throw new DYMOCommunicationException("byte length mismatch");

      CommandResultVersion resultVersion = new CommandResultVersion();
      resultVersion.SetRawBytes(resultBytes);
      return resultVersion;
    }
    #endregion
  }
}
