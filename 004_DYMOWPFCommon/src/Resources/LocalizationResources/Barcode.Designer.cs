#pragma warning disable 1591

namespace DYMO.WPFCommon.Resources.LocalizationResources {
   [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
   [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
   public class Barcode
  {
    private static global::System.Resources.ResourceManager resourceMan;

    private static global::System.Globalization.CultureInfo resourceCulture;

    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal Barcode() {
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static global::System.Resources.ResourceManager ResourceManager
    {
      get {
        if (object.ReferenceEquals(resourceMan, null)) {
          global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DYMO.WPFCommon.Resources.LocalizationResources.Barcode", typeof(Barcode).Assembly);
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

    public static string AutoFitSize {
      get {
        return ResourceManager.GetString("AutoFitSize", resourceCulture);
      }
    }

    public static string BarcodeData {
      get {
        return ResourceManager.GetString("BarcodeData", resourceCulture);
      }
    }

    public static string HardCountMessage {
      get {
        return ResourceManager.GetString("HardCountMessage", resourceCulture);
      }
    }

    public static string InvalidBarcode {
      get {
        return ResourceManager.GetString("InvalidBarcode", resourceCulture);
      }
    }

    public static string Invalid_LimitedSet {
      get {
        return ResourceManager.GetString("Invalid_LimitedSet", resourceCulture);
      }
    }

    public static string Invalid_MaxNumber {
      get {
        return ResourceManager.GetString("Invalid_MaxNumber", resourceCulture);
      }
    }

    public static string Invalid_MaxNumberDigits {
      get {
        return ResourceManager.GetString("Invalid_MaxNumberDigits", resourceCulture);
      }
    }

    public static string Invalid_NumbersOnly {
      get {
        return ResourceManager.GetString("Invalid_NumbersOnly", resourceCulture);
      }
    }

    public static string Invalid_RequiredField {
      get {
        return ResourceManager.GetString("Invalid_RequiredField", resourceCulture);
      }
    }

    public static string LargeSize {
      get {
        return ResourceManager.GetString("LargeSize", resourceCulture);
      }
    }

    public static string MaxCountMessage {
      get {
        return ResourceManager.GetString("MaxCountMessage", resourceCulture);
      }
    }

    public static string MediumSize {
      get {
        return ResourceManager.GetString("MediumSize", resourceCulture);
      }
    }

    public static string SmallSize {
      get {
        return ResourceManager.GetString("SmallSize", resourceCulture);
      }
    }

    public static string TooManyChars {
      get {
        return ResourceManager.GetString("TooManyChars", resourceCulture);
      }
    }
  }
}
