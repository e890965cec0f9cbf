namespace DYMO.CALROREX.Properties {
    using System;
    using System.Diagnostics;
    
    
    /// <summary>
    ///   Class which provides access to the settings.
    /// </summary>
    /// <exclude/>
    /// <doc-id>10081</doc-id>
    /// <overloads>There are no overloads for this property.</overloads>
    /// <remarks>
    ///   Remarks for Settings 
    /// </remarks>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        private const string CultureKey = @"Software\DYMO\CALROREX8";
        private const string CultureValue = "Culture";
        
        private const string LocationValue = "Location";

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        /// <summary>
        ///   <para>Gets the default copy of the settings.</para>
        /// </summary>
        /// <returns>The default copy of the settings.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for Default
        /// </remarks>
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        ///   Gets or sets the AddressBookFileName setting value.
        /// </summary>
        /// <returns>The AddressBookFileName setting value.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for AddressBookFileName.
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AddressBookFileName {
            get {
                return ((string)(this["AddressBookFileName"]));
            }
            set {
                this["AddressBookFileName"] = value;
            }
        }
        
        /// <summary>
        ///   <para>Gets or sets the MainWindowState setting value.</para>
        /// </summary>
        /// <returns>The MainWindowState setting value.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for MainWindowState.
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        public global::System.Windows.WindowState MainWindowState {
            get {
                return ((global::System.Windows.WindowState)(this["MainWindowState"]));
            }
            set {
                this["MainWindowState"] = value;
            }
        }
        
        /// <summary>
        ///   <para>Gets or sets the PrinterInfos setting value.</para>
        /// </summary>
        /// <returns>The PrinterInfos setting value.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for PrinterInfos.     
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public PrinterPersistInfos PrinterInfos {
            get {
                return ((PrinterPersistInfos)(this["PrinterInfos"]));
            }
            set {
                this["PrinterInfos"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets DisableLabelMismatchConfirmation.
        /// </summary>
        /// <returns> DisableLabelMismatchConfirmation.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DisableLabelMismatchConfirmation {
            get {
                return ((bool)(this["DisableLabelMismatchConfirmation"]));
            }
            set {
                this["DisableLabelMismatchConfirmation"] = value;
            }
        }

        /// <summary>
        ///   <para>Gets or sets the DesignZoom setting value.</para>
        /// </summary>
        /// <returns>The DesignZoom setting value.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for DesignZoom.     
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double DesignZoom {
            get {
                return ((double)(this["DesignZoom"]));
            }
            set {
                this["DesignZoom"] = value;
            }
        }
        
        /// <summary>
        ///   <para>Gets or sets the InterfaceZoom setting value.</para>
        /// </summary>
        /// <returns>The InterfaceZoom setting value.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for InterfaceZoom.     
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double InterfaceZoom {
            get {
                return ((double)(this["InterfaceZoom"]));
            }
            set {
                this["InterfaceZoom"] = value;
            }
        }
        
        /// <summary>
        ///   <para>Gets or sets the MergePrintSelectFileFolder setting value.</para>
        /// </summary>
        /// <returns>The MergePrintSelectFileFolder setting value.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for MergePrintSelectFileFolder.     
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MergePrintSelectFileFolder {
            get {
                return ((string)(this["MergePrintSelectFileFolder"]));
            }
            set {
                this["MergePrintSelectFileFolder"] = value;
            }
        }
        
        /// <summary>
        ///   <para>Gets or sets the MainWindowLeft setting value.</para>
        /// </summary>
        /// <returns>The MainWindowLeft setting value.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for MainWindowLeft.     
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double MainWindowLeft {
            get {
                return ((double)(this["MainWindowLeft"]));
            }
            set {
                this["MainWindowLeft"] = value;
            }
        }
        
        /// <summary>
        ///   <para>Gets or sets the MainWindowTop setting value.</para>
        /// </summary>
        /// <returns>The MainWindowTop setting value.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for MainWindowTop.     
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double MainWindowTop {
            get {
                return ((double)(this["MainWindowTop"]));
            }
            set {
                this["MainWindowTop"] = value;
            }
        }
        
        /// <summary>
        ///   <para>Gets or sets the MainWindowWidth setting value.</para>
        /// </summary>
        /// <returns>The MainWindowWidth setting value.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for MainWindowWidth.     
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1020")]
        public double MainWindowWidth {
            get {
                return ((double)(this["MainWindowWidth"]));
            }
            set {
                this["MainWindowWidth"] = value;
            }
        }
        
        /// <summary>
        ///   <para>Gets or sets the MainWindowHeight setting value.</para>
        /// </summary>
        /// <returns>The MainWindowHeight setting value.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for MainWindowHeight.     
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("650")]
        public double MainWindowHeight {
            get {
                return ((double)(this["MainWindowHeight"]));
            }
            set {
                this["MainWindowHeight"] = value;
            }
        }
        
        /// <summary>
        ///   <para>Gets or sets the MergePrintWizardLeft setting value.</para>
        /// </summary>
        /// <returns>The MergePrintWizardLeft setting value.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for MergePrintWizardLeft.     
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double MergePrintWizardLeft {
            get {
                return ((double)(this["MergePrintWizardLeft"]));
            }
            set {
                this["MergePrintWizardLeft"] = value;
            }
        }
        
        /// <summary>
        ///   <para>Gets or sets the MergePrintWizardTop setting value.</para>
        /// </summary>
        /// <returns>The MergePrintWizardTop setting value.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for MergePrintWizardTop.     
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double MergePrintWizardTop {
            get {
                return ((double)(this["MergePrintWizardTop"]));
            }
            set {
                this["MergePrintWizardTop"] = value;
            }
        }
        
        /// <summary>
        ///   <para>Gets or sets the MergePrintWizardWidth setting value.</para>
        /// </summary>
        /// <returns>The MergePrintWizardWidth setting value.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for MergePrintWizardWidth.     
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("720")]
        public double MergePrintWizardWidth {
            get {
                return ((double)(this["MergePrintWizardWidth"]));
            }
            set {
                this["MergePrintWizardWidth"] = value;
            }
        }
        
        /// <summary>
        ///   <para>Gets or sets the MergePrintWizardHeight setting value.</para>
        /// </summary>
        /// <returns>The MergePrintWizardHeight setting value.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for MergePrintWizardHeight.     
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("480")]
        public double MergePrintWizardHeight {
            get {
                return ((double)(this["MergePrintWizardHeight"]));
            }
            set {
                this["MergePrintWizardHeight"] = value;
            }
        }
        
        /// <summary>
        ///   <para>Gets or sets the ABExportLastUsedFolder setting value.</para>
        /// </summary>
        /// <returns>The ABExportLastUsedFolder setting value.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for ABExportLastUsedFolder.     
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ABExportLastUsedFolder {
            get {
                return ((string)(this["ABExportLastUsedFolder"]));
            }
            set {
                this["ABExportLastUsedFolder"] = value;
            }
        }
        
        /// <summary>
        ///   <para>Gets or sets the ABOpenLastUsedFolder setting value.</para>
        /// </summary>
        /// <returns>The ABOpenLastUsedFolder setting value.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for ABOpenLastUsedFolder.     
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ABOpenLastUsedFolder {
            get {
                return ((string)(this["ABOpenLastUsedFolder"]));
            }
            set {
                this["ABOpenLastUsedFolder"] = value;
            }
        }
        
        /// <summary>
        ///   <para>Gets or sets the LabelWriterPrintQuality setting value.</para>
        /// </summary>
        /// <returns>The LabelWriterPrintQuality setting value.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for LabelWriterPrintQuality.     
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Auto")]
        public LabelWriterPrintQuality LabelWriterPrintQuality {
            get {
                return ((LabelWriterPrintQuality)(this["LabelWriterPrintQuality"]));
            }
            set {
                this["LabelWriterPrintQuality"] = value;
            }
        }
        
        /// <summary>
        ///   <para>Gets or sets the TapePrintersAlignment setting value.</para>
        /// </summary>
        /// <returns>The TapePrintersAlignment setting value.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for TapePrintersAlignment.     
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Center")]
        public global::DYMO.Common.TapeAlignment TapePrintersAlignment {
            get {
                return ((global::DYMO.Common.TapeAlignment)(this["TapePrintersAlignment"]));
            }
            set {
                this["TapePrintersAlignment"] = value;
            }
        }
        
        /// <summary>
        ///   <para>Gets or sets the TapePrintersCutMode setting value.</para>
        /// </summary>
        /// <returns>The TapePrintersCutMode setting value.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for TapePrintersCutMode.     
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AutoCut")]
        public global::DYMO.Common.TapeCutMode TapePrintersCutMode {
            get {
                return ((global::DYMO.Common.TapeCutMode)(this["TapePrintersCutMode"]));
            }
            set {
                this["TapePrintersCutMode"] = value;
            }
        }
        
        /// <summary>
        ///   <para>Gets or sets the ABImportLastUsedFolder setting value.</para>
        /// </summary>
        /// <returns>The ABImportLastUsedFolder setting value.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for ABImportLastUsedFolder.     
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ABImportLastUsedFolder {
            get {
                return ((string)(this["ABImportLastUsedFolder"]));
            }
            set {
                this["ABImportLastUsedFolder"] = value;
            }
        }
        
        /// <summary>
        ///   <para>Gets or sets the LabelTypesMruList setting value.</para>
        /// </summary>
        /// <returns>The LabelTypesMruList setting value.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for LabelTypesMruList.     
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("nil")]
        public MruList LabelTypesMruList {
            get {
                return ((MruList)(this["LabelTypesMruList"]));
            }
            set {
                this["LabelTypesMruList"] = value;
            }
        }
        
        /// <summary>
        ///   <para>Gets or sets the SelectImageLastUsedFolder setting value.</para>
        /// </summary>
        /// <returns>The SelectImageLastUsedFolder setting value.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for SelectImageLastUsedFolder.     
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectImageLastUsedFolder {
            get {
                return ((string)(this["SelectImageLastUsedFolder"]));
            }
            set {
                this["SelectImageLastUsedFolder"] = value;
            }
        }
        
        /// <summary>
        ///   <para>Gets or sets the LastNewsTitle setting value.</para>
        /// </summary>
        /// <returns>The LastNewsTitle setting value.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for LastNewsTitle.     
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastNewsTitle {
            get {
                return ((string)(this["LastNewsTitle"]));
            }
            set {
                this["LastNewsTitle"] = value;
            }
        }
        
        /// <summary>
        ///   <para>Gets or sets the DefaultLogoFilePath setting value.</para>
        /// </summary>
        /// <returns>The DefaultLogoFilePath setting value.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for DefaultLogoFilePath.     
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultLogoFilePath {
            get {
                return ((string)(this["DefaultLogoFilePath"]));
            }
            set {
                this["DefaultLogoFilePath"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets Measurement units for the application. 
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("English")]
        public global::DYMO.Common.MeasureUnits MeasurementUnits {
            get {
                return ((global::DYMO.Common.MeasureUnits)(this["MeasurementUnits"]));
            }
            set {
                this["MeasurementUnits"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets Preferences Form width.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double PreferencesFormWidth {
            get {
                return ((double)(this["PreferencesFormWidth"]));
            }
            set {
                this["PreferencesFormWidth"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets Preferences Form height.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double PreferencesFormHeight {
            get {
                return ((double)(this["PreferencesFormHeight"]));
            }
            set {
                this["PreferencesFormHeight"] = value;
            }
        }
        
        /// <summary>
        ///   <para>Gets or sets the default return address setting value.</para>
        /// </summary>
        /// <returns>The default return address setting value.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for DefaultReturnAddress.     
        /// </remarks>         
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultReturnAddress {
            get {
                return ((string)(this["DefaultReturnAddress"]));
            }
            set {
                this["DefaultReturnAddress"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets whether or not rulers are visible in the interface.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowRulers {
            get {
                return ((bool)(this["ShowRulers"]));
            }
            set {
                this["ShowRulers"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets whether the 'paste' button on the taskbar automatically prints the label.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PasteButtonAutomaticallyPrint {
            get {
                return ((bool)(this["PasteButtonAutomaticallyPrint"]));
            }
            set {
                this["PasteButtonAutomaticallyPrint"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets default label print copies number.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int DefaultPrintCopies {
            get {
                return ((int)(this["DefaultPrintCopies"]));
            }
            set {
                this["DefaultPrintCopies"] = value;
            }
        }
        
        /// <summary>
        /// Gets or set default font for free-form labels.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Arial|12|None")]
        public FontInfoPref DefaultObjectFont {
            get {
                return ((FontInfoPref)(this["DefaultObjectFont"]));
            }
            set {
                this["DefaultObjectFont"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets Font Form Width.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("640")]
        public double FontFormWidth {
            get {
                return ((double)(this["FontFormWidth"]));
            }
            set {
                this["FontFormWidth"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets Font Form height.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("500")]
        public double FontFormHeight {
            get {
                return ((double)(this["FontFormHeight"]));
            }
            set {
                this["FontFormHeight"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets last label type selected.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LabelTypeCategory {
            get {
                return ((string)(this["LabelTypeCategory"]));
            }
            set {
                this["LabelTypeCategory"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets stores width of content tab for dynamic label from odm file.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double ContentTabWidth {
            get {
                return ((double)(this["ContentTabWidth"]));
            }
            set {
                this["ContentTabWidth"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets stores active tab for dynamic label from odm file in content tab.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ContentTabActiveTab {
            get {
                return ((string)(this["ContentTabActiveTab"]));
            }
            set {
                this["ContentTabActiveTab"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets stores active tab in labels tab.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LabelsTabActiveTab {
            get {
                return ((string)(this["LabelsTabActiveTab"]));
            }
            set {
                this["LabelsTabActiveTab"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets stores height of label objects list in labels tab.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double DesignerLabelObjectsHeight {
            get {
                return ((double)(this["DesignerLabelObjectsHeight"]));
            }
            set {
                this["DesignerLabelObjectsHeight"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets Last used address books.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("nil")]
        public MruList AddressBooksMruList {
            get {
                return ((MruList)(this["AddressBooksMruList"]));
            }
            set {
                this["AddressBooksMruList"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets whether the software uses Outlook as address book
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AddressBookUseOutlook {
            get {
                return ((bool)(this["AddressBookUseOutlook"]));
            }
            set {
                this["AddressBookUseOutlook"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the FlowDirection setting
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("LeftToRight")]
        public global::System.Windows.FlowDirection FlowDirection {
            get {
                return ((global::System.Windows.FlowDirection)(this["FlowDirection"]));
            }
            set {
                this["FlowDirection"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets font which was used for last symbol insertion.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Dymo Symbols")]
        public string InsertSymbolLastUsedFont {
            get {
                return ((string)(this["InsertSymbolLastUsedFont"]));
            }
            set {
                this["InsertSymbolLastUsedFont"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets last used symbol from grid.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int InsertSymbolLastUsedSymbolIndex {
            get {
                return ((int)(this["InsertSymbolLastUsedSymbolIndex"]));
            }
            set {
                this["InsertSymbolLastUsedSymbolIndex"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets width of insert symbol form.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double InsertSymbolFormWidth {
            get {
                return ((double)(this["InsertSymbolFormWidth"]));
            }
            set {
                this["InsertSymbolFormWidth"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets height of insert symbol form.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double InsertSymbolFormHeight {
            get {
                return ((double)(this["InsertSymbolFormHeight"]));
            }
            set {
                this["InsertSymbolFormHeight"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets SuppressLabelFileSavePrompt.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SuppressLabelFileSavePrompt {
            get {
                return ((bool)(this["SuppressLabelFileSavePrompt"]));
            }
            set {
                this["SuppressLabelFileSavePrompt"] = value;
            }
        }

        /// <summary>
        /// Gets or sets LabelFilesFolder.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LabelFilesFolder {
            get {
                return ((string)(this["LabelFilesFolder"]));
            }
            set {
                this["LabelFilesFolder"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets AddressBookFilesFolder.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AddressBookFilesFolder {
            get {
                return ((string)(this["AddressBookFilesFolder"]));
            }
            set {
                this["AddressBookFilesFolder"] = value;
            }
        }
        
        /// <summary>
        /// Gets Product DYMO online root URL.
        /// </summary>
        /// <returns>Product DYMO online root URL.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DYMOOnlineRootUrl {
            get {
                return ((string)(this["DYMOOnlineRootUrl"]));
            }
        }
        
        /// <summary>
        /// Gets or sets whether is the user registered.
        /// </summary>
        /// <returns>Is the user registered.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsUserRegistered {
            get {
                return ((bool)(this["IsUserRegistered"]));
            }
            set {
                this["IsUserRegistered"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the last time when registration check was done.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2005-01-01")]
        public global::System.DateTime LastRegisterCheckTime {
            get {
                return ((global::System.DateTime)(this["LastRegisterCheckTime"]));
            }
            set {
                this["LastRegisterCheckTime"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the the number of times we checked for registration.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int RegistrationCheckCount {
            get {
                return ((int)(this["RegistrationCheckCount"]));
            }
            set {
                this["RegistrationCheckCount"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the index of the last selected entry in the Address book.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        public int AddressBookSelectedEntryIndex {
            get {
                return ((int)(this["AddressBookSelectedEntryIndex"]));
            }
            set {
                this["AddressBookSelectedEntryIndex"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets whether the Setting were upgrade or not
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsSettingsUpgraded {
            get {
                return ((bool)(this["IsSettingsUpgraded"]));
            }
            set {
                this["IsSettingsUpgraded"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets whether or not to export in UTF8 encoding.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AddressBookExportUTF8Encoding {
            get {
                return ((bool)(this["AddressBookExportUTF8Encoding"]));
            }
            set {
                this["AddressBookExportUTF8Encoding"] = value;
            }
        }
        
        /// <summary>
        /// Indicates whether the CALROREX Software is allowed to play an animation movie
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool EnableAnimation {
            get {
                return ((bool)(this["EnableAnimation"]));
            }
        }
        
        /// <summary>
        /// Indicates whether the CALROREX Software is allowed to check/use the Software Update URL
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool EnableSoftwareUpdate {
            get {
                return ((bool)(this["EnableSoftwareUpdate"]));
            }
        }
        
        /// <summary>
        /// Specifies the URL folder where to look for the SoftwareUpdate installation kit
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SoftwareUpdateFolderUrl {
            get {
                return ((string)(this["SoftwareUpdateFolderUrl"]));
            }
        }
        
        /// <summary>
        /// Specifies the URL folder where to find PDF manuals for downloading
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ManualsFolderUrl {
            get {
                return ((string)(this["ManualsFolderUrl"]));
            }
        }
        
        /// <summary>
        /// Specifies the URL of the product registration web page
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProductRegistrationUrl {
            get {
                return ((string)(this["ProductRegistrationUrl"]));
            }
        }
        
        /// <summary>
        /// Specifies the URL of the page about the product improvement program
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProductImprovementUrl {
            get {
                return ((string)(this["ProductImprovementUrl"]));
            }
        }
        
        /// <summary>
        /// Specifies the URL of the online labels store
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string BuyLabelsUrl {
            get {
                return ((string)(this["BuyLabelsUrl"]));
            }
        }
        
        /// <summary>
        /// Specifies the URL of the technical support web page
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string TechnicalSupportUrl {
            get {
                return ((string)(this["TechnicalSupportUrl"]));
            }
        }
        
        /// <summary>
        /// Specifies the URL of the DYMO Stamps web application
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DymoStampsUrl {
            get {
                return ((string)(this["DymoStampsUrl"]));
            }
        }
        
        /// <summary>
        /// Specifies the URL of the RSS news feed
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RssNewsFeedUrl {
            get {
                return ((string)(this["RssNewsFeedUrl"]));
            }
        }
        
        /// <summary>
        /// Specify whether or not connections to the Web are to be blocked
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DisableAutomaticWebConnections {
            get {
                return ((bool)(this["DisableAutomaticWebConnections"]));
            }
        }
        
        /// <summary>
        /// Gets or sets IsMergePrintWizardGettingStartedPageDisplayed.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsMergePrintWizardGettingStartedPageDisplayed {
            get {
                return ((bool)(this["IsMergePrintWizardGettingStartedPageDisplayed"]));
            }
            set {
                this["IsMergePrintWizardGettingStartedPageDisplayed"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the last selected folder name in Outlook address book.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ABOutlookSelectedFolderName {
            get {
                return ((string)(this["ABOutlookSelectedFolderName"]));
            }
            set {
                this["ABOutlookSelectedFolderName"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the parent name of the last selected folder in Outlook address book.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ABOutlookSelectedFolderParentName {
            get {
                return ((string)(this["ABOutlookSelectedFolderParentName"]));
            }
            set {
                this["ABOutlookSelectedFolderParentName"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the LabelFileSettings containing user last label setting configuration.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"
                    <LabelFileSettings xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
                        <IsLastUsedFileUntitled>false</IsLastUsedFileUntitled>
                        <IsAlwaysStartWithFile>false</IsAlwaysStartWithFile>
                    </LabelFileSettings>
                ")]
        public LabelFileSettings LabelFileSettings {
            get {
                return ((LabelFileSettings)(this["LabelFileSettings"]));
            }
            set {
                this["LabelFileSettings"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets indication if software shoud scan the Outlook folders or not.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool EnableOutlookFoldersScan {
            get {
                return ((bool)(this["EnableOutlookFoldersScan"]));
            }
            set {
                this["EnableOutlookFoldersScan"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets indication if software should use the cached Outlook folder list.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UseCachedOutlookFoldersList {
            get {
                return ((bool)(this["UseCachedOutlookFoldersList"]));
            }
            set {
                this["UseCachedOutlookFoldersList"] = value;
            }
        }
        
        /// <summary>
        /// Indicates whether online news functionality is allowed or not.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool OnlineNewsAllowed {
            get {
                return ((bool)(this["OnlineNewsAllowed"]));
            }
        }
        
        /// <summary>
        /// Indicates whether link to DYMO Stamps site is shown on the 'Buy Labels' page or not.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool DymoStampsAllowed {
            get {
                return ((bool)(this["DymoStampsAllowed"]));
            }
        }
        
        /// <summary>
        /// Indicates whether links to DYMO labels online store are shown on the 'Buy Labels' page or not.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool BuyLabelsAllowed {
            get {
                return ((bool)(this["BuyLabelsAllowed"]));
            }
        }
        
        /// <summary>
        /// Indicates whether RSS news functionality is allowed or not.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool RssNewsAllowed {
            get {
                return ((bool)(this["RssNewsAllowed"]));
            }
        }
        
        /// <summary>
        /// Indicates whether first run wizard functionality is allowed or not.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FirstRunWizardAllowed {
            get {
                return ((bool)(this["FirstRunWizardAllowed"]));
            }
        }
        
        /// <summary>
        /// Indicates whether registration functionality is allowed or not.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool RegistrationAllowed {
            get {
                return ((bool)(this["RegistrationAllowed"]));
            }
        }
        
        /// <summary>
        /// Indicates whether the DYMO usage tracking functionality is allowed
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool DataTrackingAllowed {
            get {
                return ((bool)(this["DataTrackingAllowed"]));
            }
        }
        
        /// <summary>
        /// Indicates whether online user guide functionality is allowed or not.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool OnlineUserGuideAllowed {
            get {
                return ((bool)(this["OnlineUserGuideAllowed"]));
            }
        }
        
        /// <summary>
        /// Indicates whether online help functionality is allowed or not.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool OnlineHelpAllowed {
            get {
                return ((bool)(this["OnlineHelpAllowed"]));
            }
        }
        
        /// <summary>
        /// Indicates whether technical support functionality is allowed or not.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool OnlineTechSupportAllowed {
            get {
                return ((bool)(this["OnlineTechSupportAllowed"]));
            }
        }
        
        /// <summary>
        /// Indicates whether or not to show Technical support wizard next time.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DontShowTSGettingStartedPage {
            get {
                return ((bool)(this["DontShowTSGettingStartedPage"]));
            }
            set {
                this["DontShowTSGettingStartedPage"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the last folder used to select a file in the Technical support wizard.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string TSWizardSelectFileFolder {
            get {
                return ((string)(this["TSWizardSelectFileFolder"]));
            }
            set {
                this["TSWizardSelectFileFolder"] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets stores Size of Technical support wizard.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("990, 600")]
        public global::System.Drawing.Size TSWizardSize {
            get {
                return ((global::System.Drawing.Size)(this["TSWizardSize"]));
            }
            set {
                this["TSWizardSize"] = value;
            }
        }
        
        /// <summary>
        ///   <para>Gets or sets the TSWizardLocation setting value.</para>
        /// </summary>
        /// <returns>The TSWizardLocation setting value.</returns>
        /// <overloads>There are no overloads for this property.</overloads>
        /// <remarks>
        ///   Remarks for TSWizardLocation.     
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1,-1")]
        public global::System.Windows.Point TSWizardLocation {
            get {
                return ((global::System.Windows.Point)(this["TSWizardLocation"]));
            }
            set {
                this["TSWizardLocation"] = value;
            }
        }
        private readonly string[] _supportedCultures = new string[] {
                "en",
                "cs",
                "da",
                "de",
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
                "zh-Hans"};
        
        private string _currentCulture = "";
        
        private string _currentLocation = "";
        
        public Settings() {
            SettingsSaving += new System.Configuration.SettingsSavingEventHandler(this.SettingsSavingEventHandler);

            _currentCulture = LoadCurrentCulture();
            _currentLocation = LoadCurrentLocation();
        }
        
        private void SettingsSavingEventHandler(object sender, System.ComponentModel.CancelEventArgs e) {
            SaveCurrentCulture(_currentCulture);
            SaveCurrentLocation(_currentLocation);
        }

        public System.Collections.Generic.IEnumerable<string> SupportedCultures {
            get {
                return _supportedCultures;
            }
        }
        
        public bool IsCultureSupported(string culture) {
            foreach (string supported in _supportedCultures) {
                if (supported == culture) {
                    return true;
                }
            }

            return false;
        }

        private static bool IsLocationSupported(string locationIsoCode) {
            return global::DYMO.Common.FP.Exists<LocationInfo>(Locations.Default, l => l.Iso3166Code == locationIsoCode);
        }
        
        public string CultureForNativeName(string nativeName) {
            foreach (string supported in _supportedCultures) {
                System.Globalization.CultureInfo ci = null;

                try {
                    ci = System.Globalization.CultureInfo.GetCultureInfo(supported);
                }
                catch (Exception ex) {
                    System.Diagnostics.Trace.TraceError("Unable to create culture: {0}", 
                        Runtime.ExceptionUtils.GetExceptionTraceInfo(ex));
                }

                if (ci != null) {
                    //need Upper() because "cs".ToUpper() != cs.NativeName.ToUpper()
                    if (ci.NativeName.ToUpper(ci) == nativeName.ToUpper(ci)) {
                        return supported;
                    }
                }
            }

            return "";
        }

        public string CurrentCulture {
            get {
                _currentCulture = LoadCurrentCulture();
                return _currentCulture;
            }
            set {
                _currentCulture = value;
                SaveCurrentCulture(_currentCulture);
            }
        }

        public string CurrentLocation {
            get {
                _currentLocation = LoadCurrentLocation();
                return _currentLocation;
            }
            set {
                _currentLocation = value;
                SaveCurrentLocation(_currentLocation);
            }
        }

        public System.Globalization.CultureInfo Culture {
            get {
                return System.Globalization.CultureInfo.GetCultureInfo(_currentCulture);
            }
        }
        
        private void SaveCurrentCulture(string value) {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(CultureKey);
            if( key != null ) { 
                key.SetValue(CultureValue, value);
            }

        }

        private void SaveCurrentLocation(string value){
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(CultureKey);
            if (key != null){
                key.SetValue(LocationValue, value);
            }
        }

        private string LoadCurrentCulture() {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(CultureKey);
            string currentCulture = "";
            if (key != null) {
                object value = key.GetValue(CultureValue, "");
                if (value is string) {
                    currentCulture = value as string;
                }
            }

            if (currentCulture == "") {
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(CultureKey);
                if (key != null) {
                    object value = key.GetValue(CultureValue, "");
                    if (value is string) {
                        currentCulture = value as string;
                    }
                }
            }

            if (IsCultureSupported(currentCulture)) {
                return currentCulture;
            }

            return _supportedCultures[0];
        }

        private string LoadCurrentLocation() {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(CultureKey);
            string currentLocation = "";
            
            if (key != null) {
                object value = key.GetValue(LocationValue, "");
                if (value is string) {
                    currentLocation = value as string;
                }
            }

            if (currentLocation == "") {
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(CultureKey);
                if (key != null) {
                    object value = key.GetValue(LocationValue, "");
                    if (value is string) {
                        currentLocation = value as string;
                    }
                }
            }

            if(string.IsNullOrEmpty(currentLocation))
            {
                currentLocation = System.Globalization.RegionInfo.CurrentRegion.Name;
                Trace.TraceInformation("LoadCurrentLocation(): no location found in the Registry, got system location '{0}'", currentLocation);
            }

            if (IsLocationSupported (currentLocation))  {
                return currentLocation;
            } else{
                Trace.TraceInformation("LoadCurrentLocation(): location '{0}' is not supported, returns  default 'US'",currentLocation);
                return "US";
            }
        }
        
        public void SelectLanguage() {
            System.Globalization.CultureInfo uiCulture = null;
            try {
                uiCulture = new System.Globalization.CultureInfo(CurrentCulture, true);
            }
            catch (Exception ex) {
                Trace.TraceError("Unable to create ui culture {0}: {1}", 
                    CurrentCulture,
                    Runtime.ExceptionUtils.GetExceptionTraceInfo(ex));
            }

            if (uiCulture == null) {
                uiCulture = System.Threading.Thread.CurrentThread.CurrentUICulture; 
            }

            // culture
            string langCode = CurrentCulture;
            if (langCode.Length > 2) {
                langCode = langCode.Substring(0, 2);
            }
            string culture = String.Format("{0}-{1}", langCode, CurrentLocation);
            System.Globalization.CultureInfo cultureInfo = null;
            try {
                cultureInfo = new System.Globalization.CultureInfo(culture, true);
            }
            catch (Exception ex) {
                Trace.TraceError("Unable to create culture {0}: {1}", 
                    culture, 
                    Runtime.ExceptionUtils.GetExceptionTraceInfo(ex));
            }

            if (cultureInfo == null) {
                cultureInfo = uiCulture;
            }

            System.Threading.Thread.CurrentThread.CurrentUICulture = uiCulture;

            //Set ume design dictionary culture
            RootLibrary.WPF.Localization.LocalizeDictionary.Instance.Culture = uiCulture;

            //Set DYMO dictionary culture
            WPFCommon.Localization.LocalizeDictionary.Instance.Culture = uiCulture;
             
            //Set culture for neutral cultures for numbers formatting
            if (!cultureInfo.IsNeutralCulture)
                System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfo;
        }
    }
}
