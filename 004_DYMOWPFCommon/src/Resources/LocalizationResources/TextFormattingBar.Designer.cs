#pragma warning disable 1591

namespace DYMO.WPFCommon.Resources.LocalizationResources {
   [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
   [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
   public class TextFormattingBar
  {
    private static global::System.Resources.ResourceManager resourceMan;

    private static global::System.Globalization.CultureInfo resourceCulture;

    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal TextFormattingBar() {
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static global::System.Resources.ResourceManager ResourceManager
    {
      get {
        if (object.ReferenceEquals(resourceMan, null)) {
          global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DYMO.WPFCommon.Resources.LocalizationResources.TextFormattingBar", typeof(TextFormattingBar).Assembly);
          resourceMan = temp;
        }
        return resourceMan;
      }
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static global::System.Globalization.CultureInfo Culture
    {
      get {
        return resourceCulture;
      }
      set {
        resourceCulture = value;
      }
    }

    public static string Alignment {
      get {
        return ResourceManager.GetString("Alignment", resourceCulture);
      }
    }

    public static string AutoFit {
      get {
        return ResourceManager.GetString("AutoFit", resourceCulture);
      }
    }

    public static string AutofitDisplay {
      get {
        return ResourceManager.GetString("AutofitDisplay", resourceCulture);
      }
    }

    public static string Autofitinlist {
      get {
        return ResourceManager.GetString("Autofitinlist", resourceCulture);
      }
    }

    public static string AutoFitToolTip {
      get {
        return ResourceManager.GetString("AutoFitToolTip", resourceCulture);
      }
    }

    public static string BoldToolTip {
      get {
        return ResourceManager.GetString("BoldToolTip", resourceCulture);
      }
    }

    public static string BottomAlignmentToolTip {
      get {
        return ResourceManager.GetString("BottomAlignmentToolTip", resourceCulture);
      }
    }

    public static string Box {
      get {
        return ResourceManager.GetString("Box", resourceCulture);
      }
    }

    public static string BoxTooltip {
      get {
        return ResourceManager.GetString("BoxTooltip", resourceCulture);
      }
    }

    public static string CenterAlignmentToolTip {
      get {
        return ResourceManager.GetString("CenterAlignmentToolTip", resourceCulture);
      }
    }

    public static string ColorToolTip {
      get {
        return ResourceManager.GetString("ColorToolTip", resourceCulture);
      }
    }

    public static string EmptyTextString {
      get {
        return ResourceManager.GetString("EmptyTextString", resourceCulture);
      }
    }

    public static string Fontsize {
      get {
        return ResourceManager.GetString("Fontsize", resourceCulture);
      }
    }

    public static string FontSizeToolTip {
      get {
        return ResourceManager.GetString("FontSizeToolTip", resourceCulture);
      }
    }

    public static string FontSizeUnit {
      get {
        return ResourceManager.GetString("FontSizeUnit", resourceCulture);
      }
    }

    public static string HorizonTalToolTip {
      get {
        return ResourceManager.GetString("HorizonTalToolTip", resourceCulture);
      }
    }

    public static string HorizonZero {
      get {
        return ResourceManager.GetString("HorizonZero", resourceCulture);
      }
    }

    public static string InsertSymbol {
      get {
        return ResourceManager.GetString("InsertSymbol", resourceCulture);
      }
    }

    public static string ItalicToolTip {
      get {
        return ResourceManager.GetString("ItalicToolTip", resourceCulture);
      }
    }

    public static string LeftAlignmentToolTip {
      get {
        return ResourceManager.GetString("LeftAlignmentToolTip", resourceCulture);
      }
    }

    public static string MiddleAlignmentToolTip {
      get {
        return ResourceManager.GetString("MiddleAlignmentToolTip", resourceCulture);
      }
    }

    public static string NewLineText {
      get {
        return ResourceManager.GetString("NewLineText", resourceCulture);
      }
    }

    public static string RightAlignmentToolTip {
      get {
        return ResourceManager.GetString("RightAlignmentToolTip", resourceCulture);
      }
    }

    public static string Rotate180 {
      get {
        return ResourceManager.GetString("Rotate180", resourceCulture);
      }
    }

    public static string Rotate270 {
      get {
        return ResourceManager.GetString("Rotate270", resourceCulture);
      }
    }

    public static string Rotate90 {
      get {
        return ResourceManager.GetString("Rotate90", resourceCulture);
      }
    }

    public static string Rotation {
      get {
        return ResourceManager.GetString("Rotation", resourceCulture);
      }
    }

    public static string RotationToolTip {
      get {
        return ResourceManager.GetString("RotationToolTip", resourceCulture);
      }
    }

    public static string Styles {
      get {
        return ResourceManager.GetString("Styles", resourceCulture);
      }
    }

    public static string Symbol {
      get {
        return ResourceManager.GetString("Symbol", resourceCulture);
      }
    }

    public static string SymbolToggleText {
      get {
        return ResourceManager.GetString("SymbolToggleText", resourceCulture);
      }
    }

    public static string SymbolToolTip {
      get {
        return ResourceManager.GetString("SymbolToolTip", resourceCulture);
      }
    }

    public static string TopAlignmentToolTip {
      get {
        return ResourceManager.GetString("TopAlignmentToolTip", resourceCulture);
      }
    }

    public static string UnderlineToolTip {
      get {
        return ResourceManager.GetString("UnderlineToolTip", resourceCulture);
      }
    }

    public static string VerticalToolTip {
      get {
        return ResourceManager.GetString("VerticalToolTip", resourceCulture);
      }
    }
  }
}
#pragma warning restore 1591
