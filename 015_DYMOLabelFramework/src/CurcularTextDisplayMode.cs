using System;
using System.Runtime.InteropServices;

namespace DYMO.Label.Framework
{
  /// <summary>
  /// Curcular Text display mode. Could be an arc on top, an arc on bottom or a full circle.
  /// </summary>
  [Guid("EA190EFA-1D0A-4a36-9685-DEFA29579C91"), ComVisible(true)]
  public enum CurcularTextDisplayMode
  {
    /// <summary>
    /// Values are explicit because COM clients pass these integers; renumbering would break them.
    /// </summary>
    ArcTextTop = 0,
    ArcTextBottom = 1,
    CircularText = 2
  }
}
