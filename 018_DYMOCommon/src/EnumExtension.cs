using System;
using System.Linq;


namespace DYMO.Common
{
  public static class EnumExtension
  {
    /// <summary>
    /// Checks if two values of ELabelLayoutType have at least one bit value in common
    /// </summary>
    /// <param name="layoutType">passed layout type to compare</param>
    /// <param name="other">compare with itself</param>
    public static bool ValueInCommon(this ELabelLayoutType layoutType, ELabelLayoutType other)
    {
      bool retVal = false;
      // Tests every declared member, so a member whose bits are all within both values counts; a
      // zero-valued member would make this true for any input.
      foreach (ELabelLayoutType currentLayoutType in Enum.GetValues(typeof(ELabelLayoutType)))
      {
        if (((currentLayoutType & other) == currentLayoutType) &&
            ((currentLayoutType & layoutType) == currentLayoutType))
        {
          //if we find a bit in common then set as true and break from loop
          retVal = true;
          break;
        }
      }

      return retVal;
    }

    /// <summary>
    /// Checks if one values of ELabelLayoutType have bit of ContinuousVinyl, ContinuousPoly or ContinuousNylon
    /// </summary>
    /// <param name="layoutType">passed layout type to compare</param>
    public static bool IsContinuous(this ELabelLayoutType layoutType)
    {
      // True if the layout shares any of the three continuous material bits.
      return layoutType.ValueInCommon(ELabelLayoutType.ContinuousVinyl | ELabelLayoutType.ContinuousPoly | ELabelLayoutType.ContinuousNylon);
    }
  }
}
