namespace DYMO.CALROREX.Printing.Service
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.Globalization;
  using System.IO;
  using System.Linq;
  using System.Xml;

  /// <summary>
  /// Process-wide settings. _properties holds only values that were loaded or explicitly set, and
  /// reads fall back to _defaultProperties.
  /// </summary>
  public sealed class Settings
  {
    #region Const values
    /// <summary>
    /// Uri host.
    /// </summary>
    public const string ServiceHost = "127.0.0.1";

    /// <summary>
    /// Uri path
    /// </summary>
    public const string ServicePath = "/DYMO/CALROREX/Printing";

    /// <summary>
    /// Starting port number.
    /// </summary>
    public const int StartPort = 41951;

    /// <summary>
    /// Ending port number.
    /// </summary>
    public const int EndPort = 41960;

    /// <summary>
    /// Settings file root.
    /// </summary>
    private const string _settingsRoot = "Settings";

    #endregion

    #region Static members

    /// <summary>
    /// File path for settings file.
    /// </summary>
    private static readonly string _location;

    /// <summary>
    /// File path for the default log file.
    /// </summary>
    private static readonly string _logLocation;

    /// <summary>
    /// List of supported interface languages.
    /// </summary>
    private static readonly string[] _supportedLanguages;

    /// <summary>
    /// Default property settings. Note that they are all capitalized so that the xml tag names are capitalized
    /// </summary>
    private static readonly Dictionary<string, object> _defaultProperties;

    /// <summary>
    /// Static initializer.
    /// </summary>
    static Settings()
    {
      _supportedLanguages = new string[]
      {
        "cs",
        "da",
        "de",
        "en",
        "es",
        "es-CO",
        "fi",
        "fr",
        "fr-CA",
        "hu",
        "it",
        "nl",
        "no",
        "pl",
        "pt",
        "pt-BR",
        "sv",
        "tr",
        "zh-Hans"
      };

      // Keys must match the public property names exactly. Load looks them up by reflection, Save
      // writes them as element names, and the indexer rejects any key not listed here.
      _defaultProperties = new Dictionary<string, object>
      {
        {"AllowElevation", false},
        {"AutoStart", true},
        {"ForcePort", false},
        {"Language", "en"},
        {"PortNumber", StartPort},
        {"UseSSL", true},
        {"Verbose", false},
      };
      string appFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DYMO");
      string servFolder = Path.Combine(appFolder, "CALROREX8");
      
      if (!Directory.Exists(servFolder))
      {
        Directory.CreateDirectory(servFolder);
      }

      _location = Path.Combine(servFolder, "CALROREXWebService.xml");
      _logLocation = Path.Combine(servFolder, "CALROREXWebService.log");
      // Assigned last because the constructor's Load reads _location. The "= null" initializer on
      // _default runs before this body, so it does not undo this assignment.
      _default = new Settings();
    }

    #endregion

    #region Private values

    /// <summary>
    /// Dictionary containing the setting properties.
    /// </summary>
    private Dictionary<string, object> _properties = new Dictionary<string,object>();

    /// <summary>
    /// True if properties have changed.
    /// </summary>
    private bool _isDirty = false;

    /// <summary>
    /// The static instance.
    /// </summary>
    static private Settings _default = null;
    #endregion

    #region Constructors

    /// <summary>
    /// Private constructor.
    /// </summary>
    private Settings()
    {
      Load();
    }

    /// <summary>
    /// Private copy constructor.
    /// </summary>
    /// <param name="other"></param>
    private Settings(Settings other)
    {
      // Copies the stored values and the dirty flag, so a clone saves only if the original would
      // have.
      foreach (var kvp in other._properties)
      {
        _properties[kvp.Key] = kvp.Value;
      }
      _isDirty = other._isDirty;
    }

    #endregion

    #region Public static properties

    /// <summary>
    /// Gets the singleton instance of the settings.
    /// </summary>
    public static Settings Default
    {
      get { return _default; }
    }

    /// <summary>
    /// Gets list of supported languages.
    /// </summary>
    public static IEnumerable<string> Languages
    {
      get { return _supportedLanguages; }
    }

    /// <summary>
    /// Gets file path location of the settings file.
    /// </summary>
    public static string Location
    {
      get { return _location; }
    }

    /// <summary>
    /// Gets file path location of the log file.
    /// </summary>
    public static string LogLocation
    {
      get { return _logLocation; }
    }

    #endregion

    #region Public instance properties

    /// <summary>
    /// Gets or sets the value for force port setting.
    /// </summary>
    public bool ForcePort
    {
      get { return (bool)this["ForcePort"]; }
      set { this["ForcePort"] = value; }
    }

    /// <summary>
    /// Gets or sets the preferred port number.
    /// </summary>
    public int PortNumber
    {
      get { return (int)this["PortNumber"]; }
      // Values outside StartPort..EndPort are ignored without error. For example, 41961 leaves the
      // previous value in place.
      set { if (value >= StartPort && value <= EndPort) this["PortNumber"] = value; }
    }

    /// <summary>
    /// Gets or sets the value for SSL usage.
    /// </summary>
    public bool UseSSL
    {
      get { return (bool)this["UseSSL"]; }
      set { this["UseSSL"] = value; }
    }

    /// <summary>
    /// Gets or sets whether to log with verbosity or not.
    /// </summary>
    public bool Verbose
    {
      get { return (bool)this["Verbose"]; }
      set { this["Verbose"] = value; }
    }

    /// <summary>
    /// Gets or sets whether elevated access is allowed or not.
    /// </summary>
    public bool AllowElevation
    {
      get { return (bool)this["AllowElevation"]; }
      set { this["AllowElevation"] = value; }
    }

    /// <summary>
    /// Gets or sets the service language .
    /// </summary>
    public string Language
    {
      get { return (string)this["Language"]; }
      set { this["Language"] = value; }
    }

    /// <summary>
    /// Gets or sets the service language culture information.
    /// </summary>
    public CultureInfo LanguageInfo
    {
      // Only Load checks the name against the supported list, so any name set through Language
      // reaches GetCultureInfo unchecked.
      get { return CultureInfo.GetCultureInfo((string)this["Language"]); }
      set { this["Language"] = value.Name; }
    }

    /// <summary>
    /// Gets or sets if the application should start at Windows startup.
    /// </summary>
    public bool AutoStart
    {
      get { return (bool)this["AutoStart"]; }
      set { this["AutoStart"] = value; }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Returns a clone of the current settings.
    /// </summary>
    /// <returns></returns>
    public Settings Clone()
    {
      return new Settings(this);
    }

    /// <summary>
    /// Merges the settings passed in with the current instance.
    /// </summary>
    /// <param name="settings"></param>
    public void Merge(Settings settings)
    {
      // Only explicitly stored values are copied, so defaults in the other instance never
      // overwrite values here. The dirty flag is set even when nothing differs.
      foreach (var kvp in settings._properties)
      {
        _properties[kvp.Key] = kvp.Value;
      }
      _isDirty = true;
    }

    /// <summary>
    /// Load settings from file.
    /// </summary>
    private void Load()
    {
      // With no file, every property keeps its default.
      if (!File.Exists(_location))
      {
        return;
      }
      XmlDocument doc = new XmlDocument();
      try
      {
        doc.Load(_location);
      }
      catch (Exception ex)
      {
        // An unreadable or malformed file is logged and treated like a missing one.
        Trace.TraceWarning(ex.Message);
        return;
      }
      foreach (var dp in _defaultProperties)
      {
        try
        {
          // Only known keys are read, and unknown elements are ignored. "//" matches the first
          // element with that name anywhere in the document.
          var node = doc.SelectSingleNode("//" + dp.Key);
          if (node != null)
          {
            var prop = typeof(Settings).GetProperty(dp.Key);
            // Enums are parsed by name, and other types go through their TypeConverter, e.g.
            // "41955" becomes an int. A failed conversion skips just that key, through the empty
            // catch below.
            var val = prop.PropertyType.IsEnum ?
              Enum.Parse(prop.PropertyType, node.InnerText) :
              TypeDescriptor.GetConverter(prop.PropertyType).ConvertFromString(node.InnerText);
            if (ValidateProperty(dp.Key, val))
            {
              _properties[dp.Key] = val;
            }
          }
        }
        catch (Exception)
        {
        }
      }
    }

    /// <summary>
    /// Save settings to file.
    /// </summary>
    public void Save()
    {
      // Nothing is written until some value changes, so a file containing only defaults is never
      // created.
      if (!_isDirty)
        return;
      XmlDocument doc = new XmlDocument();
      doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
      // The file is rebuilt from scratch with only stored values, so unset properties stay absent
      // and keep following the defaults.
      doc.AppendChild(doc.CreateElement(_settingsRoot));
      foreach (var kvp in _properties)
      {
        XmlNode node = null;
        try
        {
          node = doc.SelectSingleNode("//" + kvp.Key);
        }
        catch (Exception)
        {
          // ignore
        }
        if (node == null)
        {
          XmlNode root = doc.SelectSingleNode(_settingsRoot);
          node = doc.CreateElement(kvp.Key);
          root.AppendChild(node);
        }
        // bool.ToString gives "True"/"False", which BooleanConverter reads back in Load.
        node.InnerText = kvp.Value.ToString();
      }
      // Errors while writing are not caught here and reach the caller.
      doc.Save(_location);
    }

    /// <summary>
    /// Validate the setting values. 
    /// </summary>
    /// <param name="key"></param>
    /// <param name="prop"></param>
    /// <returns></returns>
    private bool ValidateProperty(string key, object prop)
    {
      if (prop == null)
      {
        return false;
      }
      switch (key)
      {
        case "PortNumber":
          // validate port number
          int port = (int)prop;
          // Inclusive range, ten ports from 41951 to 41960.
          return port >= StartPort && port <= EndPort;
        case "Language":
          // validate language
          string lang = (string)prop;
          // Case-insensitive, so "EN" is accepted and stored as written.
          return _supportedLanguages.Any(l => string.Compare(l, lang, true) == 0);
        default:
          // valid by default, no special validation steps needed
          return true;
      }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Gets the default property value.
    /// </summary>
    private object GetDefaultProperty(string key)
    {
      return _defaultProperties[key];
    }

    private object this[string propertyName]
    {
      get
      {
        // Unknown names throw rather than return null, so a misspelt key in a property accessor
        // fails at once.
        if (!_defaultProperties.ContainsKey(propertyName))
        {
          throw new ArgumentException("Property name does not exist: " + propertyName, "propertyName");
        }
        if (_properties.ContainsKey(propertyName))
        {
          return _properties[propertyName];
        }
        else
        {
          return GetDefaultProperty(propertyName);
        }
      }
      set
      {
        if (!_defaultProperties.ContainsKey(propertyName))
        {
          throw new ArgumentException("Property name does not exist: " + propertyName, "propertyName");
        }
        // Setting the current effective value, default included, stores nothing and leaves the
        // instance clean.
        if (value.Equals(this[propertyName]))
        {
          return;
        }
        _properties[propertyName] = value;
        _isDirty = true;
      }
    }

    #endregion
  }
}
