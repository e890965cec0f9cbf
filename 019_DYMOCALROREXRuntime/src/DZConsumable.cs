using DYMO.Common;
using System.Windows;
using System.Windows.Media;
#if WIN8SLATE
#else
#endif
using System;
using System.Xml.XPath;
using System.Printing;
using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX.Runtime
{
  /// <summary>
  /// Class that represents DZ cassette
  /// </summary>
  [Serializable()]
  public class DZConsumable : IDZConsumable, IConsumable, ICloneable, IPaperInfo
  {
    private CassetteInfo _cassetteInfo;
    private IPaperInfo _paperInfo;

    /// <summary>
    /// Corresponding LabelInfo.Id
    /// </summary>
    public string LabelID { get; set; }

    /// <summary>
    /// User friendly display name
    /// </summary>
    public string DisplayName
    {
      get
      {
        if (this.IsDieCut)
        {
          return ((DieCutLabelInfo)this.LabelInfo).PaperName;
        }
        else
        {
          return ((ContinuousLabelInfo)this.LabelInfo).DisplayName;
        }
      }
    }

    /// <summary>
    /// Default SKU
    /// </summary>
    public string SKU
    {
      get
      {
        if (this._cassetteInfo.SKUs.Count > 0)
        {
          return this._cassetteInfo.SKUs[0];
        }

        return string.Empty;
      }
    }

    /// <summary>
    /// Label layout
    /// </summary>
    public ELabelLayoutType LabelLayoutType
    {
      get { return _cassetteInfo.Type; }
    }

    /// <summary>
    /// Associated LabelInfo
    /// </summary>
    public LabelInfo LabelInfo
    {
      get;
      private set;
    }

    /// <summary>
    /// Paper info
    /// </summary>
    public IPaperInfo InternalPaperInfo
    {
      get { return _paperInfo; }
    }

    /// <summary>
    /// Consumable type
    /// </summary>
    public EConsumableType ConsumableType
    {
      get
      {
        return EConsumableType.DZ_Cassette;
      }
    }

    /// <summary>
    /// Consumable colors
    /// </summary>
    public LabelColors Colors
    {
      get
      {
        return new LabelColors(LabelInfo.Foreground, LabelInfo.Background);
      }
    }

    /// <summary>
    /// Consumable label width
    /// </summary>
    public ELabelWidth LabelWidth
    {
      get { return _cassetteInfo.LabelWidth; }
    }

    /// <summary>
    /// Tape width in twips
    /// </summary>
    public double TapeWidth
    {
      get
      {
        double tapeWidth = 0;
        if (this.IsDieCut)
        {
          DieCutLabelInfo dieCutLabelInfo = this.LabelInfo as DieCutLabelInfo;
          tapeWidth = dieCutLabelInfo.GetLabelShapeSize().Width;
        }
        else
        {
          ContinuousPaperInfo paperInfo = _paperInfo as ContinuousPaperInfo;
          tapeWidth = Utils.ToTwips(paperInfo.Width, Consts.DipsPerInch);
        }
        return tapeWidth;
      }
    }

    /// <summary>
    /// Label image dimensions in twips
    /// </summary>
    public Size Dimensions
    {
      get
      {
        if (this.IsDieCut)
        {
          DieCutLabelInfo dieCutLabelInfo = this.LabelInfo as DieCutLabelInfo;
          return dieCutLabelInfo.GetLabelShapeSize();
        }
        else
        {
          ContinuousLabelInfo continuousLabelInfo = this.LabelInfo as ContinuousLabelInfo;
          double dipLength = continuousLabelInfo.GetWidth();
          return new Size(LengthConverters.DipsToTwips(dipLength), 0);
        }
      }
    }

    /// <summary>
    /// Gets cassette name to be displayed to user
    /// </summary>
    /// <param name="unit">English or Metric</param>
    /// <returns>Returns display name for the specified unit</returns>
    public string GetDisplaySize(MeasureUnits unit)
    {
      if (unit == MeasureUnits.English)
      {
        return this._cassetteInfo.DisplaySizeEnglish;
      }
      else
      {
        return this._cassetteInfo.DisplaySizeMetric;
      }      
    }

    /// <summary>
    /// Checks if DZConsumable has die cut label info
    /// </summary>
    public bool IsDieCut
    {
      get { return (LabelInfo is DieCutLabelInfo); }
    }

    /// <summary>
    /// Highlight color brush
    /// </summary>
    public Brush HighlightBrush
    {
      get
      {
        return this._cassetteInfo.HighlightBrush;
      }
    }

    /// <summary>
    /// Warning color brush
    /// </summary>
    public Brush WarningLineBrush
    {
      get
      {
        return this._cassetteInfo.WarningBrush;
      }
    }

    /// <summary>
    /// Label material
    /// </summary>
    public ELabelMaterial LabelMaterial
    {
      get { return this._cassetteInfo.Material; }
    }

    /// <summary>
    /// Default orientation
    /// </summary>
    public PaperOrientation DefaultOrientation
    {
      get { return this._cassetteInfo.DefaultOrientation; }
    }

    /// <summary>
    /// Cassette width
    /// </summary>
    public double CassetteWidth
    {
      get { return _cassetteInfo.CassetteWidth; }
    }

    /// <summary>
    /// Alternate base SKU 
    /// </summary>
    public string AltSKU0
    {
      get
      {
        if (this._cassetteInfo.SKUs.Count > 1)
        {
          return this._cassetteInfo.SKUs[1];
        }

        return string.Empty;
      }
    }

    /// <summary>
    /// Alternate base SKU 
    /// </summary>
    public string AltSKU1
    {
      get
      {
        if (this._cassetteInfo.SKUs.Count > 2)
        {
          return this._cassetteInfo.SKUs[2];
        }

        return string.Empty;
      }
    }

    /// <summary>
    /// Alternate base SKU 
    /// </summary>
    public string AltSKU2
    {
      get
      {
        if (this._cassetteInfo.SKUs.Count > 3)
        {
          return this._cassetteInfo.SKUs[3];
        }

        return string.Empty;
      }
    }

    /// <summary>
    /// Alternate base SKU 
    /// </summary>
    public string AltSKU3
    {
      get
      {
        if (this._cassetteInfo.SKUs.Count > 4)
        {
          return this._cassetteInfo.SKUs[4];
        }

        return string.Empty;
      }
    }

    public ELabelColors LabelColors
    {
      get { return _cassetteInfo.LabelColors; }
    }

    /// <summary>
    /// Returns TapeWidth in WPF device independent pixels
    /// </summary>
    public double TapeWidthPixels
    {
      get
      {
        return LengthConverters.TwipsToDips(this.TapeWidth);
      }
    }

    /// <summary>
    /// Image source of the cassette
    /// </summary>
    public ImageSource LabelImageSource
    {
      get { return _cassetteInfo.LabelImageSource; }
    }

    private Point _labelImageOrigin = new Point();

    /// <summary>
    /// Origin of the cassette label image
    /// </summary>
    public Point LabelImageOrigin
    {
      get { return _labelImageOrigin; }
      set { _labelImageOrigin = value; }
    }

    public DZConsumable(CassetteInfo info, LabelInfo labelInfo, IPaperInfo paperInfo)
    {
      this._cassetteInfo = info;
      this.LabelInfo = labelInfo;
      this._paperInfo = paperInfo;

      LabelID = labelInfo.Id;
      if (this.IsDieCut)
      {
        ((DieCutLabelInfo)this.LabelInfo).PaperInfo = (DieCutPaperInfo)this.InternalPaperInfo;
      }
    }

    #region ICloneable Members

    public object Clone()
    {
      CassetteInfo cassettesInfoClone = new CassetteInfo(_cassetteInfo.Material, _cassetteInfo.Type, _cassetteInfo.DefaultOrientation,
                      _cassetteInfo.CassetteWidth, _cassetteInfo.DisplaySizeEnglish, _cassetteInfo.DisplaySizeMetric,
                      _cassetteInfo.LabelImageSource, _cassetteInfo.HighlightBrush, _cassetteInfo.WarningBrush, _cassetteInfo.LabelWidth, _cassetteInfo.LabelColors);

      cassettesInfoClone.SKUs = new System.Collections.Generic.List<string>();
      foreach (string sku in _cassetteInfo.SKUs)
      {
        cassettesInfoClone.SKUs.Add(sku);
      }

      DZConsumable clone = new DZConsumable(cassettesInfoClone, this.LabelInfo, _paperInfo);

      return clone;
    }

    #endregion

    public override bool Equals(object obj)
    {
      DZConsumable item = obj as DZConsumable;
      if (item == null)
      {
        return false;
      }

      if (!(AltSKU0.Equals(item.AltSKU0) && AltSKU1.Equals(item.AltSKU1) && AltSKU2.Equals(item.AltSKU2) && AltSKU3.Equals(item.AltSKU3)))
      {
        return false;
      }

      if (!(CassetteWidth.Equals(item.CassetteWidth) && Colors.Equals(item.Colors) && ConsumableType.Equals(item.ConsumableType) && DefaultOrientation.Equals(item.DefaultOrientation)))
      {
        return false;
      }

      if (!(Dimensions.Equals(item.Dimensions) && DisplayName.Equals(item.DisplayName) && LabelID.Equals(item.LabelID)))
      {
        return false;
      }

      if (!(IsDieCut.Equals(item.IsDieCut) && LabelInfo.Equals(item.LabelInfo) && LabelLayoutType.Equals(item.LabelLayoutType) && LabelMaterial.Equals(item.LabelMaterial) && SKU.Equals(item.SKU)))
      {
        return false;
      }

      if (!(TapeWidth.Equals(item.TapeWidth) && TapeWidthPixels.Equals(item.TapeWidthPixels)))
      {
        return false;
      }


      return true ;
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    #region IPaperInfo Members

    /// <summary>
    /// Paper name
    /// </summary>
    public string Name
    {
      get { return _paperInfo.Name; }
    }

    #endregion
  }
}
