/*
 * Shows the preferences dialog and writes the user's choices back to the application settings.
 * ShowModal builds the form. Its constructor fills every control from Properties.Settings.Default
 * and AddressFixerSettings.Default through UpdateControls, and CustomizeUI hides the printer tabs
 * that none of the listed printers needs. On OK, ValidateFolders checks the two folder paths and
 * creates them if needed. UpdateSettings then copies the control state back into the same settings
 * objects, and ShowModal saves them only when the dialog returns true. The logo path and default
 * font live in private fields between their picker handlers and UpdateSettings. The name-keyword
 * editor saves its own list at once, and the dialog size is written on every close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DYMO.Common;
using DYMO.AddressFixer;
using DYMO.CALROREX.AddressBook;
using DYMO.CALROREX.Runtime;
using Microsoft.Win32;

namespace DYMO.CALROREX {

  public partial class PreferencesForm: CalrorexDialog, INotifyPropertyChanged {

    #region Public properties

    public int DefaultPrintCopies {
      get {
        return _defaultPrintCopies;
      }
      set {
        // Raising PropertyChanged after the store lets anything bound to this property pick up the
        // value loaded in UpdateControls.
        _defaultPrintCopies = value;
        OnPropertyChanged("DefaultPrintCopies");
      }
    }

    #endregion

    #region Constructors

    public PreferencesForm(Window owner)
    {
      // UpdateControls must run after InitializeComponent, because it reads and writes the named
      // controls that InitializeComponent creates. The owner argument is not used here; ShowModal
      // assigns Owner afterwards.
      InitializeComponent();
      UpdateControls();
    }

    #endregion

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(string propertyName) {
      if (PropertyChanged != null) {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    #endregion

    #region Public methods

    public static bool? ShowModal(Window owner, Printers printers) {
      PreferencesForm dlg = new PreferencesForm(owner);

      dlg.Owner = owner;
      if (owner != null) {
        // Layout against the owner is only attempted when an owner exists, so a null owner gives a
        // dialog without positioning.
        dlg.SetupLayout(owner);
      }

      if (printers != null) {
        // Without a printer list, every printer tab and the auto-cut group stay visible.
        dlg.CustomizeUI(printers);
      }

      // Settings are saved only when the dialog returns true. The window size written in
      // CalrorexDialog_Closed stays unsaved in memory after Cancel.
      var settings = Properties.Settings.Default;

      bool? result = dlg.ShowDialog();
      // A null result (no DialogResult set) counts as cancel, so nothing is saved.
      if (result ?? false) {
        settings.Save();
        // The address-fixer settings are a separate store and need their own Save. Without it, the
        // values set in UpdateSettings would not be persisted.
        AddressFixerSettings.Default.Save();
      }
      return result;
    }

    #endregion

    #region Private implementation

    #region Private fields

    /// <summary>
    /// These three fields hold what the controls cannot hold as plain values. They are filled in
    /// UpdateControls, changed by the picker handlers and read back in UpdateSettings. The Arial 12
    /// font is only a start value and is replaced from settings in the constructor.
    /// </summary>
    private int _defaultPrintCopies = 1;
    private string _defaultLogoFileName;
    private FontInfo _defaultObjectFontInfo = new FontInfo("Arial", 12, FontInfo.Style.None, true);

    #endregion

    #region UI customization

    /// <summary>
    /// Tabs are collapsed rather than removed, so OnHelp and the settings code can still refer to
    /// them. The auto-cut group is only checked when the tape tab stays visible. For example, a
    /// list holding only a tape printer without auto-cut hides the LabelWriter tab and the cut
    /// group but keeps the tape tab.
    /// </summary>
    private void CustomizeUI(Printers printers) {
      if (!HasLabelWriterPrinters(printers)) {
        LabelWriterTabItem.Visibility = Visibility.Collapsed;
      }

      if (!HasTapePrinters(printers)) {
        TapeTabItem.Visibility = Visibility.Collapsed;
      } else {
        if (!HasTapePrintersWithAutoCut(printers)) {
          TapeAutoCutGroupBox.Visibility = Visibility.Collapsed;
        }
      }
    }

    // method checks if Preferences will be started with the list of printers we are showing to user, and returns True in case any label writer printers within that list
    private static bool HasLabelWriterPrinters(Printers printers) {
      // The predicate tests the wrapped Printer, not the CalrorexPrinter itself.
      var result = FP.Find<CalrorexPrinter>(printers, p => p.Printer is LabelWriterPrinter);

      // Second is the index of the first match, -1 when no printer matched the predicate.
      if (result.Second >= 0) {
        return true;
      } else {
        return false;
      }
    }

    // method checks if Preferences will be started with the list of printers we are showing to user, and returns True in case any tape printers within that list
    private static bool HasTapePrinters(Printers printers) {
      var result = FP.Find<CalrorexPrinter>(printers, p => p.Printer is TapePrinter);
      if (result.Second >= 0) {
        return true;
      } else {
        return false;
      }
    }

    // method checks if Preferences will be started with the list of printers we are showing to user, and returns True in case any tape printers within that list with Auto Cut capability
    private static bool HasTapePrintersWithAutoCut(Printers printers) {
      // The `is` test comes first, so the `as` cast cannot yield null when IsAutoCutSupported is
      // read.
      var result = FP.Find<CalrorexPrinter>(printers, p => p.Printer is TapePrinter && (p.Printer as TapePrinter).IsAutoCutSupported);

      if (result.Second >= 0) {
        return true;
      } else {
        return false;
      }
    }

    #endregion

    #region Event handlers

    private void OKButton_Click(object sender, RoutedEventArgs e) {
      // verify we are fine entering folder locations
      if (!ValidateFolders()) {
        // Returning without setting DialogResult keeps the dialog open, with the error already
        // shown by ValidateFolders.
        return;
      }

      DialogResult = true;

      // UpdateSettings only changes the in-memory settings; ShowModal persists them after
      // ShowDialog returns true.
      UpdateSettings();

      Close();
    }

    #endregion

    #region Private methods

    #region Setting settings

    private void UpdateControls() {
      var settings = Properties.Settings.Default;

	  // Load default logo
      _defaultLogoFileName = settings.DefaultLogoFilePath;
      // Only the path is kept in the field. The image is loaded for preview, and the path is what
      // UpdateSettings stores.
      DefaultLogoImage.Source = App.LoadDefaultLogo(_defaultLogoFileName);

	  // Load default return address
      DefaultReturnAddressTextBox.Text = settings.DefaultReturnAddress;

      // Measurement Units
      MeasurementUnitsInches.IsChecked = (settings.MeasurementUnits == MeasureUnits.English);
      // Each radio button is set from its own comparison, so a stored value matching neither
      // leaves both unchecked.
      MeasurementUnitsMM.IsChecked = (settings.MeasurementUnits == MeasureUnits.Metric);

      SuppressCheckLabelSizeCheckBox.IsChecked = settings.DisableLabelMismatchConfirmation;

      SuppressSaveLabelFilePromptCheckBox.IsChecked = settings.SuppressLabelFileSavePrompt;

      ShowRulersCheckBox.IsChecked = settings.ShowRulers;

      // Automatic printing when the Paste button is clicked
      PasteButtonAutomaticallyPrintCheckBox.IsChecked = settings.PasteButtonAutomaticallyPrint;

      // Default print copies
      DefaultPrintCopies = settings.DefaultPrintCopies;

      // Default label font
      _defaultObjectFontInfo = settings.DefaultObjectFont.FontInfo;
      // The label is rendered in the chosen font itself, so it works as a preview.
      UpdateDefaultObjectFontLabel(DefaultObjectFontLabel, _defaultObjectFontInfo);

      // Customer experience improvement program
      DataTrackingEnabledCheckBox.IsChecked = DataTracking.DataTrackingSettings.Default.IsDataTrackingEnabled && !Properties.Settings.Default.DisableAutomaticWebConnections;
      DataTrackingEnabledCheckBox.IsEnabled = !Properties.Settings.Default.DisableAutomaticWebConnections && Properties.Settings.Default.DataTrackingAllowed;
      // The link depends only on DataTrackingAllowed, not on the web-connection switch.
      ProductImprovementHyperlink.IsEnabled = Properties.Settings.Default.DataTrackingAllowed;

      // Flow direction
      LeftToRightRadioButton.IsChecked = (settings.FlowDirection == FlowDirection.LeftToRight);
      RightToLeftRadioButton.IsChecked = (settings.FlowDirection == FlowDirection.RightToLeft);

      // Interface languages
      LoadInterfaceLanguages();

      // Locations
      LoadLocations();

      // Start with this label file
      StartWithThisLabelRadioButton.IsChecked = settings.LabelFileSettings.IsAlwaysStartWithFile;
      // The two radio buttons are exact opposites, so exactly one of them is checked.
      OpenLastUsedLabelRadioButton.IsChecked = !settings.LabelFileSettings.IsAlwaysStartWithFile;
      AlwaysStartWithThisLabelTextBox.Text = settings.LabelFileSettings.AlwaysStartWithFileName;

      // Folders
      LabelFilesFolderTextBox.Text = string.IsNullOrEmpty(settings.LabelFilesFolder) ? App.LabelsFolder : settings.LabelFilesFolder;
      AddressBookFilesFolderTextBox.Text = string.IsNullOrEmpty(settings.AddressBookFilesFolder) ? App.AddressBookFolder : settings.AddressBookFilesFolder;

      // Print Quality
      PrintQualityTextRadioButton.IsChecked = (settings.LabelWriterPrintQuality == LabelWriterPrintQuality.Text);
      PrintQualityBarcodeRadioButton.IsChecked = (settings.LabelWriterPrintQuality == LabelWriterPrintQuality.BarcodeAndGraphics);
      PrintQualityAutoRadioButton.IsChecked = (settings.LabelWriterPrintQuality == LabelWriterPrintQuality.Auto);

      // Label Alignment
      LabelAlignmentLeftRadioButton.IsChecked = (settings.TapePrintersAlignment == TapeAlignment.Left);
      LabelAlignmentCenterRadioButton.IsChecked = (settings.TapePrintersAlignment == TapeAlignment.Center);
      LabelAlignmentRightRadioButton.IsChecked = (settings.TapePrintersAlignment == TapeAlignment.Right);

      // Cut Method
      CutLabelChainMarksRadioButton.IsChecked = (settings.TapePrintersCutMode == TapeCutMode.ChainMarks);
      CutLabelCutRadioButton.IsChecked = (settings.TapePrintersCutMode == TapeCutMode.AutoCut);

      // Address fixer settings
      AddressFixerSettings af = AddressFixerSettings.Default;
      AddressStandartizationUpperRadioButton.IsChecked = (af.Standardization == AddressStandardization.UpperCase);
      AddressStandartizationLowerRadioButton.IsChecked = (af.Standardization == AddressStandardization.LowerCase);
      AddressStandartizationMixedRadioButton.IsChecked = (af.Standardization == AddressStandardization.MixedCase);
      // The dictionary box is only editable in mixed-case mode. The same rule is applied again in
      // AddressStandartizationUpperRadioButton_Click.
      MixDictTextBox.IsEnabled = AddressStandartizationMixedRadioButton.IsChecked.Value;
      LeaveOutPunctuationCheckBox.IsChecked = af.LeaveOutPunctuation;
      // The dictionary keys are not shown; only the values are joined. MixCaseDictFromString
      // rebuilds the keys from those values.
      MixDictTextBox.Text = MixCaseDictToString(af.MixCaseDict);

      // Name Keywords
      EditKeywordsGroup.Visibility = L10n.MarketRegion == Common.MarketRegion.China ? Visibility.Hidden : Visibility.Visible;
    }

    // Load interface languages to the combo box
    private void LoadInterfaceLanguages() {
      // remove previous items
      InterfaceLanguagesComboBox.Items.Clear();

      // The saved culture is matched by CultureInfo.Name and decides which item is selected. It
      // also decides the culture used for sorting.
      string selectedCulture = Properties.Settings.Default.CurrentCulture;
      int currentCultureIndex = -1;
      System.Globalization.CultureInfo uiCulture = System.Globalization.CultureInfo.CurrentCulture;
      // fill interface languages combo with supported cultures
      foreach (string culture in Properties.Settings.Default.SupportedCultures) {
        System.Globalization.CultureInfo cultureInfo = null;
        try {
          // Culture names that GetCultureInfo rejects are swallowed, leaving cultureInfo null so
          // that entry is skipped.
          cultureInfo = System.Globalization.CultureInfo.GetCultureInfo(culture);
        } catch(Exception) {
        }
        if (cultureInfo != null) {
          // Items are display strings, not CultureInfo objects. UpdateSettings therefore maps the
          // selected text back to a culture with CultureForNativeName.
          InterfaceLanguagesComboBox.Items.Add(Tools.PrettyName(cultureInfo.NativeName, cultureInfo));
          if (cultureInfo.Name == selectedCulture) {
            currentCultureIndex = InterfaceLanguagesComboBox.Items.Count - 1;
            uiCulture = cultureInfo;
          }
        }
      }

      if (currentCultureIndex > 0) {
        InterfaceLanguagesComboBox.SelectedIndex = currentCultureIndex;
      } else {
        // With no match, the first item is selected. An index of 0 also ends here, which selects
        // the same item.
        InterfaceLanguagesComboBox.SelectedIndex = 0;
      }

      // sort
      SortDescription sd = new SortDescription(null, System.ComponentModel.ListSortDirection.Ascending);
      InterfaceLanguagesComboBox.Items.SortDescriptions.Clear();
      InterfaceLanguagesComboBox.Items.Culture = uiCulture;
      // The SortDescription with a null property sorts the strings themselves, comparing them by
      // uiCulture. This is the selected culture, or the current culture when none matched.
      InterfaceLanguagesComboBox.Items.SortDescriptions.Add(sd);
    }

    private void LoadLocations() {
      // Clear previous list
      LocationComboBox.ItemsSource = null;

      // Load sorted list of locations
      List<LocationInfo> locations = new List<LocationInfo>(Locations.Default.GetSortedLocations(Properties.Settings.Default.Culture));
      LocationComboBox.ItemsSource = locations;
      LocationComboBox.DisplayMemberPath = "Name";

      // Show current selection
      LocationComboBox.SelectedIndex = locations.FindIndex(l => l.Iso3166Code == Properties.Settings.Default.CurrentLocation);
    }

    private void UpdateDefaultObjectFontLabel(TextBlock label, FontInfo fontInfo) {
      label.Text = FontInfoToString(_defaultObjectFontInfo);
      label.FontFamily = fontInfo.FontFamily;
      label.FontSize = fontInfo.Size;
      label.FontStyle = fontInfo.FontStyle;
      label.FontWeight = fontInfo.FontWeight;
      label.TextDecorations = fontInfo.TextDecorations;
    }

    private static string FontInfoToString(FontInfo info) {
      // The format string comes from localized resources and takes the font name and point size,
      // in that order.
      return string.Format(PreferencesFormLoc.FontInfoToStringFormat, info.Name, info.SizeInPoints);
    }

    // Convert dictionary to a string
    private static string MixCaseDictToString(SerializableDictionary<string, string> dict) {
      // FoldAcc threads a single StringBuilder through every pair, appending each value followed
      // by a semicolon. Keys are dropped.
      StringBuilder sb = dict.FoldAcc(new FP.AccProc<KeyValuePair<string, string>, StringBuilder>(delegate(KeyValuePair<string, string> kv, StringBuilder s) {
        s.AppendFormat("{0};", kv.Value);
      }), new StringBuilder());

      // Remove last semicolon
      if (sb.Length > 0) {
        // For example, the values "McDonald" and "PO" build "McDonald;PO;", and this strips it to
        // "McDonald;PO". An empty dictionary gives an empty string.
        sb.Remove(sb.Length - 1, 1);
      }

      return sb.ToString();
    }

    private static SerializableDictionary<string, string> MixCaseDictFromString(string str) {
      SerializableDictionary<string, string> d = new SerializableDictionary<string, string>();
      // Empty segments such as the middle of "a;;b" are skipped. A whitespace-only segment is not
      // skipped, because the emptiness test runs before Trim.
      foreach (string s in str.Split(';')) {
        if (!string.IsNullOrEmpty(s)) {
          // The key is the lower-cased, trimmed word passed through PrettyName, and the value
          // keeps the user's casing. Two words with the same key keep only the later one, so
          // "McDonald;MCDONALD" stores "MCDONALD".
          d[Tools.PrettyName(s.ToLower().Trim(), null)] = s.Trim();
        }
      }
      return d;
    }

    private void UpdateSettings() {
      var settings = Properties.Settings.Default;

      // update UI culture only if it has been changed
      string prevCulture = settings.CurrentCulture;

      // Default logo
      settings.DefaultLogoFilePath = _defaultLogoFileName;

      // Default return address
      settings.DefaultReturnAddress = DefaultReturnAddressTextBox.Text;

      // Measurement Units
      settings.MeasurementUnits = MeasurementUnitsInches.IsChecked.Value ? MeasureUnits.English : MeasureUnits.Metric;

      settings.DisableLabelMismatchConfirmation = SuppressCheckLabelSizeCheckBox.IsChecked.Value;

      settings.SuppressLabelFileSavePrompt = SuppressSaveLabelFilePromptCheckBox.IsChecked.Value;

      // show rulers
      settings.ShowRulers = ShowRulersCheckBox.IsChecked.Value;

      // Automatic printing when the Paste button is clicked
      settings.PasteButtonAutomaticallyPrint = PasteButtonAutomaticallyPrintCheckBox.IsChecked.Value;

      // Default print copies
      settings.DefaultPrintCopies = DefaultPrintCopies;

      // Default label font
      settings.DefaultObjectFont = new FontInfoPref(_defaultObjectFontInfo);

      // The runtime default font is updated right away from the value just assigned, not only
      // after the settings are saved.
      CALROREXDefaults.LabelObjectFont = Properties.Settings.Default.DefaultObjectFont.FontInfo;

      // Customer experience improvement program
      if (!Properties.Settings.Default.DisableAutomaticWebConnections) {
        DataTracking.DataTrackingSettings.Default.IsDataTrackingEnabled = DataTrackingEnabledCheckBox.IsChecked.Value;
      }

      // Flow direction
      settings.FlowDirection = LeftToRightRadioButton.IsChecked.Value ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;

      // Interface language
      settings.CurrentCulture = settings.CultureForNativeName(InterfaceLanguagesComboBox.SelectedItem.ToString());

      // Location
      LocationInfo selectedLocation = LocationComboBox.ItemsSource.Cast<LocationInfo>().ElementAtOrDefault(LocationComboBox.SelectedIndex);
      if (selectedLocation != null) {
        settings.CurrentLocation = selectedLocation.Iso3166Code;
      } else {
        Trace.TraceWarning("Preferences.UpdateSettings(): unable to get selected location");
      }

      // Start with this label file
      settings.LabelFileSettings.IsAlwaysStartWithFile = StartWithThisLabelRadioButton.IsChecked.Value
        && !string.IsNullOrEmpty(AlwaysStartWithThisLabelTextBox.Text);
      // The file name is stored even when IsAlwaysStartWithFile is false, so it is still there
      // next time.
      settings.LabelFileSettings.AlwaysStartWithFileName = AlwaysStartWithThisLabelTextBox.Text;

      // Files folders
      settings.LabelFilesFolder = LabelFilesFolderTextBox.Text;
      settings.AddressBookFilesFolder = AddressBookFilesFolderTextBox.Text;

      // Print quality
      if (PrintQualityTextRadioButton.IsChecked.Value) {
        settings.LabelWriterPrintQuality = LabelWriterPrintQuality.Text;
      } else if (PrintQualityBarcodeRadioButton.IsChecked.Value) {
        settings.LabelWriterPrintQuality = LabelWriterPrintQuality.BarcodeAndGraphics;
      } else {
        // Any state other than the first two buttons checked maps to Auto. The same last-branch
        // fallback gives Right for alignment and MixedCase for standardization.
        settings.LabelWriterPrintQuality = LabelWriterPrintQuality.Auto;
      }

      // Label Alignment
      if (LabelAlignmentLeftRadioButton.IsChecked.Value) {
        settings.TapePrintersAlignment = TapeAlignment.Left;
      } else if (LabelAlignmentCenterRadioButton.IsChecked.Value) {
        settings.TapePrintersAlignment = TapeAlignment.Center;
      } else {
        settings.TapePrintersAlignment = TapeAlignment.Right;
      }

      // Cut Method
      settings.TapePrintersCutMode = CutLabelCutRadioButton.IsChecked.Value ? TapeCutMode.AutoCut : TapeCutMode.ChainMarks;

      // Address fixer settings
      AddressFixerSettings af = AddressFixerSettings.Default;
      if (AddressStandartizationUpperRadioButton.IsChecked.Value) {
        af.Standardization = AddressStandardization.UpperCase;
      } else if (AddressStandartizationLowerRadioButton.IsChecked.Value) {
        af.Standardization = AddressStandardization.LowerCase;
      } else {
        af.Standardization = AddressStandardization.MixedCase;
      }
      af.LeaveOutPunctuation = LeaveOutPunctuationCheckBox.IsChecked.Value;
      af.MixCaseDict = MixCaseDictFromString(MixDictTextBox.Text);

      // reload name keywords if needed
      if (prevCulture != settings.CurrentCulture) {
        // Name keywords are reloaded only when the interface culture actually changed.
        NameKeywordsSettings.Default.NameKeywords.Load();
      }
    }

    #region Folders validation

    /// <summary>
    /// An empty return means the folder exists or was created here. Otherwise the exception message
    /// is returned as the error text. Validation therefore creates missing folders as a side
    /// effect.
    /// </summary>
    private string IsFolderValid(string folder) {
      if (!Directory.Exists(folder)) {
        try {
          Directory.CreateDirectory(folder);
        }
        catch (Exception ex) {
          return ex.Message;
        }
      }
      return string.Empty;
    }

    private void ShowInvalidFolderError(string errorDescription, UIElement control) {
      // The Folders tab is switched to before focusing, so the offending box is visible when the
      // warning appears.
      TabControl.SelectedItem = FoldersTabItem;
      control.Focus();
      MessageBox.Show(errorDescription, Strings.Error, MessageBoxButton.OK, MessageBoxImage.Warning);
    }

    private bool ValidateFolders() {

      // Verify label files folder exists
      string labelFilesFolder = LabelFilesFolderTextBox.Text.Trim();
      string errorMessage;
      // An empty or whitespace-only path is accepted without checking. The label folder is checked
      // first, and the first failure stops validation.
      if (!string.IsNullOrEmpty(labelFilesFolder)) {
        errorMessage = IsFolderValid(labelFilesFolder);
        if (!string.IsNullOrEmpty(errorMessage)) {
          ShowInvalidFolderError(errorMessage, LabelFilesFolderTextBox);
          return false;
        }
      }

      // Verify address book files folder exists
      string addressBookFilesFolder = AddressBookFilesFolderTextBox.Text.Trim();
      if (!string.IsNullOrEmpty(addressBookFilesFolder)) {
        errorMessage = IsFolderValid(addressBookFilesFolder);
        if (!string.IsNullOrEmpty(errorMessage)) {
          ShowInvalidFolderError(errorMessage, AddressBookFilesFolderTextBox);
          return false;
        }
      }

      return true;
    }

    #endregion

    #endregion

    #endregion

    #endregion

    #region Help
    // Run context-sensitive help
    protected override void OnHelp(EventArgs e) {
      // Determine which tab is open, and navigate to the appropriate help topic
      if (TabControl.SelectedItem == UserInfoTabItem) {
        // Each tab maps to its own help topic id. A selected tab not listed here shows no help.
        CalrorexHelp.Show(1010);
      } else if (TabControl.SelectedItem == GeneralTabItem) {
        CalrorexHelp.Show(1011);
      } else if (TabControl.SelectedItem == LabelWriterTabItem) {
        CalrorexHelp.Show(1012);
      } else if (TabControl.SelectedItem == TapeTabItem) {
        CalrorexHelp.Show(1013);
      } else if (TabControl.SelectedItem == AddressFixerTabItem) {
        CalrorexHelp.Show(1009);
      } else if (TabControl.SelectedItem == FunctionalTabItem) {
        CalrorexHelp.Show(1043);
      } else if (TabControl.SelectedItem == FoldersTabItem) {
        CalrorexHelp.Show(1041);
      }
    }
    #endregion

    private void CalrorexDialog_Initialized(object sender, EventArgs e) {
      var settings = Properties.Settings.Default;

      // A stored size of 0 or less keeps the size declared in XAML.
      if (settings.PreferencesFormWidth > 0) {
        Width = settings.PreferencesFormWidth;
      }
      if (settings.PreferencesFormHeight > 0) {
        Height = settings.PreferencesFormHeight;
      }
    }

    private void CalrorexDialog_Closed(object sender, EventArgs e) {
      // This runs on every close, including Cancel. The size only reaches disk if ShowModal saves
      // afterwards.
      Properties.Settings.Default.PreferencesFormWidth = Width;
      Properties.Settings.Default.PreferencesFormHeight = Height;
    }

    private void SelectDefaultLogoButton_Click(object sender, RoutedEventArgs e) {
      string fileName = null;

      // The dialog opens in the current logo's folder. GetDirectoryName can give an empty result,
      // and then My Pictures is used instead.
      if (!string.IsNullOrEmpty(_defaultLogoFileName)) {
        // Use default logo's dir
        fileName = System.IO.Path.GetDirectoryName(_defaultLogoFileName);
      }

      if (string.IsNullOrEmpty(fileName)) {
        // Use 'My pictures' dir
        fileName = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
      }

      OpenFileDialog dlg = new OpenFileDialog();
      dlg.InitialDirectory = fileName;
      dlg.CheckFileExists = true;
      dlg.Multiselect = false;
      dlg.Filter = Strings.ImageFilesFilter;

      // Only an accepted selection changes the preview and the field. The setting itself changes
      // later, in UpdateSettings on OK.
      if (dlg.ShowDialog().Value) {
        // Default logo changed
        DefaultLogoImage.Source = Runtime.ImageObject.LoadImageFromUri(dlg.FileName);
        _defaultLogoFileName = dlg.FileName;
      }
    }

    private void SelectDefaultFontButton_Click(object sender, RoutedEventArgs e) {
      // Symbol fonts are filtered out before the font dialog is shown.
      IEnumerable<FontFamilyInfo> fonts = AppFonts.LoadSystemFonts().Where(f => !f.IsSymbolFont);
      _defaultObjectFontInfo = FontDialog.ShowModal(this, fonts, _defaultObjectFontInfo, true, true, delegate() {
        CalrorexHelp.Show(1033);
      });
      // The label is refreshed from the field, which now holds what FontDialog.ShowModal returned.
      UpdateDefaultObjectFontLabel(DefaultObjectFontLabel, _defaultObjectFontInfo);
    }

    private void BrowseAlwaysStartWithThisLabelButton_Click(object sender, RoutedEventArgs e) {
      // The start folder comes from the saved setting, not from the folder box on the Folders tab,
      // so unsaved edits there do not affect this dialog.
      string dir = Properties.Settings.Default.LabelFilesFolder;
      if (string.IsNullOrEmpty(dir)) {
        dir = App.LabelsFolder;
      }

      Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog {
        AddExtension = true,
        CheckFileExists = true,
        CheckPathExists = true,
        DereferenceLinks = true,
        Multiselect = false,
        Filter = Properties.Resources.OpenLabelDialogFilter,
        InitialDirectory = dir
      };

      if (!dlg.ShowDialog().Value) {
        return;
      }

      AlwaysStartWithThisLabelTextBox.Text = dlg.FileName;
    }

    private void BrowseLabelFilesFolderButton_Click(object sender, RoutedEventArgs e) {
      string initialFolder = LabelFilesFolderTextBox.Text;
      // A missing or empty path falls back to the application's labels folder. CreateDirectory
      // then makes sure that folder exists before the browser opens on it.
      if (string.IsNullOrEmpty(initialFolder) || !Directory.Exists(initialFolder)) {
        initialFolder = App.LabelsFolder;
      }
      // Create folder if not exists
      Directory.CreateDirectory(initialFolder);

      string selectedFolder = ChooseFolder(initialFolder);
      // A cancelled browser returns null, which leaves the box unchanged.
      if (!string.IsNullOrEmpty(selectedFolder)) {
        LabelFilesFolderTextBox.Text = selectedFolder;
      }
    }

    private static string ChooseFolder(string initialFolder) {
      System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog {
        SelectedPath = initialFolder
      };
      // Any result other than OK, such as Cancel, is treated as no selection.
      if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK) {
        return null;
      }
      return dlg.SelectedPath;
    }

    private void BrowseAddressBookFilesFolderButton_Click(object sender, RoutedEventArgs e) {
      string initialFolder = AddressBookFilesFolderTextBox.Text;
      if (string.IsNullOrEmpty(initialFolder) || !Directory.Exists(initialFolder)) {
        initialFolder = App.AddressBookFolder;
      }
      // Create folder if not exists
      Directory.CreateDirectory(initialFolder);

      string selectedFolder = ChooseFolder(initialFolder);
      if (!string.IsNullOrEmpty(selectedFolder)) {
        AddressBookFilesFolderTextBox.Text = selectedFolder;
      }
    }

    private void ProductImprovementHyperlink_Click(object sender, RoutedEventArgs e) {
      UiUtils.ShowInBrowserUI(WebSiteIntegration.ProductImprovementUrl);
    }

    private void AddressStandartizationUpperRadioButton_Click(object sender, RoutedEventArgs e) {
      // The dictionary box is re-synced from the Mixed button's state, so it is enabled exactly
      // when mixed case is chosen.
      MixDictTextBox.IsEnabled = AddressStandartizationMixedRadioButton.IsChecked.Value;
    }

    private void EditKeywordsButton_Click(object sender, RoutedEventArgs e) {
      EditKeywordsForm dlg = new EditKeywordsForm();

      dlg.Owner = this;
      dlg.NameKeywords = NameKeywordsSettings.Default.NameKeywords;
      bool? dialogResult = dlg.ShowDialog();
      // The keywords are saved as soon as this sub-dialog returns true. Cancelling Preferences
      // afterwards does not undo that.
      if (dialogResult.HasValue && dialogResult.Value) {
        NameKeywordsSettings.Default.NameKeywords = dlg.NameKeywords;
        NameKeywordsSettings.Default.NameKeywords.Save();
      }
    }

    #region Folders validation

    private bool CheckIfAnyInvalidChars(char[] chToExclude, string testStr) {
      Debug.Assert(testStr != null);
      // Returns true as soon as any character of testStr is in the excluded set.
      if (testStr.IndexOfAny(chToExclude) != -1) {
        return true;
      }
      return false;
    }

    private bool ContainsInvalidCharsInFolderName(string input) {
      Debug.Assert(input != null);
      // The invalid-path character array is fetched once and cached in _invalidPathChars for later
      // keystrokes.
      if (_invalidPathChars == null) {
        _invalidPathChars = Path.GetInvalidPathChars();
      }
      return _invalidPathChars != null && _invalidPathChars.Length > 0 && CheckIfAnyInvalidChars(_invalidPathChars, input);
    }

    private char[] _invalidPathChars;

    private void FilesFolderTextBox_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e) {
      // Marking the event handled rejects typed text that contains an invalid path character, so
      // it never reaches the box.
      e.Handled = ContainsInvalidCharsInFolderName(e.Text);
    }

    #endregion
  }
}
