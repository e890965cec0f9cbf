using System;

namespace DYMO.Common
{
  public static class LengthConverters
  {
    #region Accessors
    /// <summary>
    /// Converts twips to inches (English) or millimetres (any other unit).
    /// </summary>
    public static double FromTWIPS(double length, MeasureUnits units)
    {
      double retVal = length;
      double measureConstant = 1.0;

      if (units == MeasureUnits.English)
      {
        measureConstant = TwipsToInch;
      }
      else
      {
        measureConstant = TwipsToMM;
      }

      // 1440 twips gives 1 inch; 567 twips gives 10 mm.
      retVal = length * measureConstant;
      
      return retVal;
    }

    /// <summary>
    /// Converts from given length in units to TWIPS unit.
    /// </summary>
    /// <param name="length">Actual length in inches or mm</param>
    /// <param name="units">Measurement units (English or Metric)</param>
    /// <returns>TWIPS value of length</returns>
    public static double ToTWIPS(double length, MeasureUnits units)
    {
      double retVal = length;
      double measureConstant = 1.0;

      //If measure unit is English, length is in inches
      if (units == MeasureUnits.English)
      {
        // Inverse of FromTWIPS; 0.0625 inch gives 90 twips and 1 mm gives 56.7 twips.
        measureConstant = (1.0) / TwipsToInch;
      }
      else
      {
        measureConstant = (1.0) / TwipsToMM;
      }

      retVal = length * measureConstant;
      return retVal;
    }

    /// <summary>
    /// Converts from length in mm or inches to DIP length unit
    /// </summary>
    /// <param name="length">Actual length in inches or mm</param>
    /// <param name="units">Measuring units (English or Metric)</param>
    /// <returns>Length as DIPs</returns>
    public static double ToDIPS(double length, MeasureUnits units)
    {
      double retVal = length;
      double measureConstant = 1.0;

      //If measure unit is English, length is in inches
      if (units == MeasureUnits.English)
      {
        // WPF uses 96 DIPs per inch; 1 inch gives 96 DIPs and 1 mm gives about 3.78.
        measureConstant = (1.0) / DipsToInch;
      }
      else
      {
        measureConstant = (1.0) / DipsToMM;
      }

      retVal = length * measureConstant;
      return retVal;
    }

    public static double FromDIPS(double length, MeasureUnits units)
    {
      double retVal = length;
      double measureConstant = 1.0;

      //If measure unit is English, length is in inches
      if (units == MeasureUnits.English)
      {
        measureConstant = DipsToInch;
      }
      else
      {
        measureConstant = DipsToMM;
      }

      retVal = length * measureConstant;
      return retVal;
    }

    /// <summary>
    /// 1440 twips per inch over 96 DIPs per inch gives 15 twips per DIP.
    /// </summary>
    public static double DipsToTwips(double dips)
    {
      double retVal = 15.0;
      return (dips * retVal);
    }

    public static double TwipsToDips(double twips)
    {
      double retVal = (1.0 / 15.0);
      return (twips * retVal);
    }

    /// <summary>
    /// Compares two given lengths using a tollerance of 2-twips-per-10-twips
    /// Two length are the same if they differ by less than 11.25 twips
    /// </summary>
    public static bool CompareTWIPS(double lenA, double lenB)
    {
      bool retVal = false;
      // 11.25 twips is about 0.2 mm.
      const double tolerence = 11.25; //half of 2-tiws-per-10 = 22.5 twips = 0.4 mm
      double difference = System.Math.Abs(lenA - lenB);
      if (difference < tolerence)
      {
        retVal = true;
      }
      return retVal;
    }

    /// <summary>
    /// Compares two given lengths using a tollerance of 2-twips-per-10-twips
    /// Two length are the same if they differ by less than 22.5 twips
    /// </summary>
    public static bool CompareTWIPS64(double lenA, double lenB)
    {
      bool retVal = false;
      const double tolerence = 22.5; // of 2-tiws-per-10 = 22.5 twips = 0.4 mm
      if (System.Math.Abs(lenA - lenB) < tolerence)
      {
        retVal = true;
      }
      return retVal;
    }
    #endregion

    #region Constants
    private static double TwipsToInch = 1.0/Constants.TWIPS;
    /// <summary>
    /// 56.7 twips per millimetre is 1440 divided by 25.4, rounded.
    /// </summary>
    private static double TwipsToMM = 1.0 / 56.7;
    
    private static double DipsToInch = 1.0 / Constants.DIP;
    /// <summary>
    /// About 0.2646 mm per DIP; MMPERINCH is a float, so the product carries float precision.
    /// </summary>
    private static double DipsToMM = (1.0 / Constants.DIP) * Constants.MMPERINCH;
    #endregion
  }
}
