#pragma warning disable 1591

namespace DYMO.WPFCommon.Resources.LocalizationResources {
   [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
   [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
   public class Controls
  {
    private static global::System.Resources.ResourceManager resourceMan;

    private static global::System.Globalization.CultureInfo resourceCulture;

    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal Controls() {
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static global::System.Resources.ResourceManager ResourceManager
    {
      get {
        if (object.ReferenceEquals(resourceMan, null)) {
          global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DYMO.WPFCommon.Resources.LocalizationResources.Controls", typeof(Controls).Assembly);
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

    public static string BarcodeBackground {
      get {
        return ResourceManager.GetString("BarcodeBackground", resourceCulture);
      }
    }

    public static string InvalidLabelNumberMessage {
      get {
        return ResourceManager.GetString("InvalidLabelNumberMessage", resourceCulture);
      }
    }

    public static string InvalidZoomMessage {
      get {
        return ResourceManager.GetString("InvalidZoomMessage", resourceCulture);
      }
    }

    public static string LabelNavigationICHelp {
      get {
        return ResourceManager.GetString("LabelNavigationICHelp", resourceCulture);
      }
    }

    public static string LabelNavigationSheetICHelp {
      get {
        return ResourceManager.GetString("LabelNavigationSheetICHelp", resourceCulture);
      }
    }

    public static string LabelText {
      get {
        return ResourceManager.GetString("LabelText", resourceCulture);
      }
    }

    public static string PleaseEnterAValue {
      get {
        return ResourceManager.GetString("PleaseEnterAValue", resourceCulture);
      }
    }

    public static string PrintAllSets {
      get {
        return ResourceManager.GetString("PrintAllSets", resourceCulture);
      }
    }

    public static string PrintAllSheets {
      get {
        return ResourceManager.GetString("PrintAllSheets", resourceCulture);
      }
    }

    public static string PrintCurrentSet {
      get {
        return ResourceManager.GetString("PrintCurrentSet", resourceCulture);
      }
    }

    public static string PrintCurrentSheet {
      get {
        return ResourceManager.GetString("PrintCurrentSheet", resourceCulture);
      }
    }

    public static string PrintRangeOfSets {
      get {
        return ResourceManager.GetString("PrintRangeOfSets", resourceCulture);
      }
    }

    public static string PrintRangeOfSheets {
      get {
        return ResourceManager.GetString("PrintRangeOfSheets", resourceCulture);
      }
    }

    public static string ShowFormattingBar {
      get {
        return ResourceManager.GetString("ShowFormattingBar", resourceCulture);
      }
    }

    public static string WaterMarkText {
      get {
        return ResourceManager.GetString("WaterMarkText", resourceCulture);
      }
    }
  }
}
