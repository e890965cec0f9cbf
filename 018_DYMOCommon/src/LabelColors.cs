/*
 * Pairs a foreground (pen) color with a background color and offers named preset pairs built from
 * a fixed palette. Equality and hashing use both colors, so instances with the same colors behave
 * as the same key. getBackgroundBrush turns a color into a brush and uses a tiled image for fully
 * transparent colors.
 */
using System;
using System.Windows.Media;
using System.Reflection;
using System.IO;
using System.Windows.Media.Imaging;

namespace DYMO.Common
{
  public class LabelColors : IEquatable<LabelColors>
  {
    /// <summary>
    /// Colors.Black and Colors.White have the same values as _black and _white, so this equals
    /// BlackOnWhite.
    /// </summary>
    public LabelColors()
      : this(Colors.Black, Colors.White)
    {
    }

    public LabelColors(Color foreground, Color background)
    {
      _foregroundColor = foreground;
      _backgroundColor = background;
    }

    /// <summary>
    /// colors
    /// </summary>
    static Color _white = Color.FromRgb(255, 255, 255);
    /// <summary>
    /// These palette fields must stay declared above the presets. Static initializers run in text
    /// order, and a preset built earlier would get the default all-zero, fully transparent color.
    /// </summary>
    static Color _black = Color.FromRgb(0x00, 0x00, 0x00);
    static Color _red = Color.FromRgb(167, 25, 48);
    static Color _blue = Color.FromRgb(0, 52, 120);
    static Color _gray = Color.FromRgb(133, 136, 139);
    static Color _green = Color.FromRgb(0, 133, 66);
    static Color _orange = Color.FromRgb(224, 82, 6);
    static Color _brown = Color.FromRgb(76, 51, 39);
    static Color _purple = Color.FromRgb(119, 33, 111);
    static Color _yellow = Color.FromRgb(255, 182, 18);

    /// <summary>
    /// combination of colors
    /// </summary>
    public static LabelColors BlackOnBlue = new LabelColors(_black, _blue);
    /// <summary>
    /// Clear presets use Colors.Transparent, whose alpha is 0, so getBackgroundBrush shows them
    /// with the tile image.
    /// </summary>
    public static LabelColors BlackOnClear = new LabelColors(_black, Colors.Transparent);
    public static LabelColors BlackOnGray = new LabelColors(_black, _gray);
    public static LabelColors BlackOnGreen = new LabelColors(_black, _green);
    public static LabelColors BlackOnOrange = new LabelColors(_black, _orange);
    public static LabelColors BlackOnRed = new LabelColors(_black, _red);
    public static LabelColors BlackOnWhite = new LabelColors(_black, _white);
    public static LabelColors BlackOnYellow = new LabelColors(_black, _yellow);
    public static LabelColors BlueOnClear = new LabelColors(_blue, Colors.Transparent);
    public static LabelColors BlueOnWhite = new LabelColors(_blue, _white);
    public static LabelColors RedOnClear = new LabelColors(_red, Colors.Transparent);
    public static LabelColors RedOnWhite = new LabelColors(_red, _white);
    public static LabelColors WhiteOnBlue = new LabelColors(_white, _blue);
    public static LabelColors WhiteOnBrown = new LabelColors(_white, _brown);
    public static LabelColors WhiteOnClear = new LabelColors(_white, Colors.Transparent);
    public static LabelColors WhiteOnGreen = new LabelColors(_white, _green);
    public static LabelColors WhiteOnPurple = new LabelColors(_white, _purple);
    public static LabelColors WhiteOnRed = new LabelColors(_white, _red);
    public static LabelColors ClearOnClear = new LabelColors(Colors.Transparent, Colors.Transparent);

    /// <summary>
    /// Gets the label foreground (pen) color
    /// </summary>
    public Color ForegroundColor
    {
      get
      {
        return _foregroundColor;
      }
    }

    /// <summary>
    /// Gets the label background color
    /// </summary>
    public virtual Color BackgroundColor
    {
      get
      {
        return _backgroundColor;
      }
    }

    private Color _foregroundColor;
    private Color _backgroundColor;

    #region IEquatable<LabelColors> Members

    /// <summary>
    /// Compares two LabelCOlors object
    /// </summary>
    /// <param name="other">a label colors object to compare</param>
    /// <returns>true if the background and foreground colors are the same</returns>
    public bool Equals(LabelColors other)
    {
      // Expects a non-null other, because its colors are read without a check.
      return this.BackgroundColor.Equals(other.BackgroundColor) && this.ForegroundColor.Equals(other.ForegroundColor);
    }

    #endregion

    public override bool Equals(object obj)
    {
      if ((obj is LabelColors))
      {
        LabelColors other = obj as LabelColors;
        return this.BackgroundColor.Equals(other.BackgroundColor) && this.ForegroundColor.Equals(other.ForegroundColor);
      }
      else
      {
        // For null or a non-LabelColors object this is reference equality, which returns false.
        return base.Equals(obj);
      }
    }

    /// <summary>
    /// Combines the background and foreground colors, so equal LabelColors instances hash alike.
    /// </summary>
    public override int GetHashCode()
    {
      // unchecked lets the multiply wrap instead of throwing under checked arithmetic. Scaling one
      // hash by 397 before the XOR usually keeps swapped pairs, such as WhiteOnBlue and
      // BlueOnWhite, from hashing alike.
      return unchecked(this.BackgroundColor.GetHashCode() * 397) ^ this.ForegroundColor.GetHashCode();
    }


    public static Brush getBackgroundBrush(Color labelColor)
    {
      // Only alpha 0 selects the tile; any partly transparent color still gets a solid brush.
      if (labelColor.A == 0)
      {
        Assembly executingAssembly = Assembly.GetExecutingAssembly();

        // The resource is read and a new brush is built on every call.
        Stream stream = executingAssembly.GetManifestResourceStream("DYMO.Common.Resources.Images.transparentLabel_tile.png");
        PngBitmapDecoder decoder = new PngBitmapDecoder(stream, BitmapCreateOptions.None, BitmapCacheOption.None);
        ImageSource bgImage = decoder.Frames[0];
        ImageBrush backgroundImage = new ImageBrush(bgImage);

        // The viewport is absolute and the size of the image, so the tile repeats at its own size
        // instead of stretching over the painted area.
        backgroundImage.ViewportUnits = BrushMappingMode.Absolute;
        backgroundImage.Viewport = new System.Windows.Rect(0, 0, bgImage.Width, bgImage.Height);
        backgroundImage.TileMode = TileMode.Tile;

        return backgroundImage;
      }
      return new SolidColorBrush(labelColor);
    }
  }
}
