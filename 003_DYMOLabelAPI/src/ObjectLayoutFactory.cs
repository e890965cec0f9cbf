/*
 * Exposes the internal ObjectLayout constructor publicly, building a layout from a location and
 * size with the default 0.125 by 0.125 minimum size.
 */
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
  public static class ObjectLayoutFactory
  {
    public static ObjectLayout Create(DYMOPoint location, DYMOSize size)
    {
      return new ObjectLayout(location, size);
    }
  }
}
