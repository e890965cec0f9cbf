namespace DYMO.CALROREX {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class PreferencesFormLoc {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PreferencesFormLoc() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DYMO.CALROREX.PreferencesFormLoc", typeof(PreferencesFormLoc).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AddressBookFolderCaption_Text {
            get {
                return ResourceManager.GetString("AddressBookFolderCaption_Text", resourceCulture);
            }
        }

        internal static string AddressBookGroupTitle {
            get {
                return ResourceManager.GetString("AddressBookGroupTitle", resourceCulture);
            }
        }

        internal static string AddressCapitalizationGroupBox_Header {
            get {
                return ResourceManager.GetString("AddressCapitalizationGroupBox_Header", resourceCulture);
            }
        }

        internal static string AddressFixerTabGroupTitle_Options {
            get {
                return ResourceManager.GetString("AddressFixerTabGroupTitle_Options", resourceCulture);
            }
        }

        internal static string AddressFixerTabItem_Header {
            get {
                return ResourceManager.GetString("AddressFixerTabItem_Header", resourceCulture);
            }
        }

        internal static string AddressStandartizationLowerRadioButton_Content {
            get {
                return ResourceManager.GetString("AddressStandartizationLowerRadioButton_Content", resourceCulture);
            }
        }

        internal static string AddressStandartizationMixedRadioButton_Content {
            get {
                return ResourceManager.GetString("AddressStandartizationMixedRadioButton_Content", resourceCulture);
            }
        }

        internal static string AddressStandartizationUpperRadioButton_Content {
            get {
                return ResourceManager.GetString("AddressStandartizationUpperRadioButton_Content", resourceCulture);
            }
        }

        internal static string BrowseAddressBookFilesFolderButton_Content {
            get {
                return ResourceManager.GetString("BrowseAddressBookFilesFolderButton_Content", resourceCulture);
            }
        }

        internal static string BrowseAlwaysStartWithThisLabelButton_Content {
            get {
                return ResourceManager.GetString("BrowseAlwaysStartWithThisLabelButton_Content", resourceCulture);
            }
        }

        internal static string BrowseLabelFilesFolderButton_Content {
            get {
                return ResourceManager.GetString("BrowseLabelFilesFolderButton_Content", resourceCulture);
            }
        }

        internal static string CancelButton_Content {
            get {
                return ResourceManager.GetString("CancelButton_Content", resourceCulture);
            }
        }

        internal static string CapitalizationExceptionsCaption_Text {
            get {
                return ResourceManager.GetString("CapitalizationExceptionsCaption_Text", resourceCulture);
            }
        }

        internal static string CutLabelChainMarksRadioButton_Content {
            get {
                return ResourceManager.GetString("CutLabelChainMarksRadioButton_Content", resourceCulture);
            }
        }

        internal static string CutLabelCutRadioButton_Content {
            get {
                return ResourceManager.GetString("CutLabelCutRadioButton_Content", resourceCulture);
            }
        }

        internal static string DataTrackingDesctiption_Text {
            get {
                return ResourceManager.GetString("DataTrackingDesctiption_Text", resourceCulture);
            }
        }

        internal static string DataTrackingEnabledCheckBox_Content {
            get {
                return ResourceManager.GetString("DataTrackingEnabledCheckBox_Content", resourceCulture);
            }
        }

        internal static string DataTrackingHyperlink_Text {
            get {
                return ResourceManager.GetString("DataTrackingHyperlink_Text", resourceCulture);
            }
        }

        internal static string DefaultFontGroupBox_Header {
            get {
                return ResourceManager.GetString("DefaultFontGroupBox_Header", resourceCulture);
            }
        }

        internal static string DefaultLogoGroupBox_Header {
            get {
                return ResourceManager.GetString("DefaultLogoGroupBox_Header", resourceCulture);
            }
        }

        internal static string DefaultReturnAddressGroupBox_Header {
            get {
                return ResourceManager.GetString("DefaultReturnAddressGroupBox_Header", resourceCulture);
            }
        }

        internal static string DisplayGroupBox_Header {
            get {
                return ResourceManager.GetString("DisplayGroupBox_Header", resourceCulture);
            }
        }

        internal static string EditKeywordsButton {
            get {
                return ResourceManager.GetString("EditKeywordsButton", resourceCulture);
            }
        }

        internal static string FlowDirectionGroupBox_Header {
            get {
                return ResourceManager.GetString("FlowDirectionGroupBox_Header", resourceCulture);
            }
        }

        internal static string FoldersTabItem_Header {
            get {
                return ResourceManager.GetString("FoldersTabItem_Header", resourceCulture);
            }
        }

        internal static string FontInfoToStringFormat {
            get {
                return ResourceManager.GetString("FontInfoToStringFormat", resourceCulture);
            }
        }

        internal static string FunctionalTabItem_Header {
            get {
                return ResourceManager.GetString("FunctionalTabItem_Header", resourceCulture);
            }
        }

        internal static string GeneralTabItem_Header {
            get {
                return ResourceManager.GetString("GeneralTabItem_Header", resourceCulture);
            }
        }

        internal static string InterfaceLangugeGroupBox_Header {
            get {
                return ResourceManager.GetString("InterfaceLangugeGroupBox_Header", resourceCulture);
            }
        }

        internal static string LabelAlignmentCenterRadioButton_Content {
            get {
                return ResourceManager.GetString("LabelAlignmentCenterRadioButton_Content", resourceCulture);
            }
        }

        internal static string LabelAlignmentGrroupBox_Header {
            get {
                return ResourceManager.GetString("LabelAlignmentGrroupBox_Header", resourceCulture);
            }
        }

        internal static string LabelAlignmentLeftRadioButton_Content {
            get {
                return ResourceManager.GetString("LabelAlignmentLeftRadioButton_Content", resourceCulture);
            }
        }

        internal static string LabelAlignmentRightRadioButton_Content {
            get {
                return ResourceManager.GetString("LabelAlignmentRightRadioButton_Content", resourceCulture);
            }
        }

        internal static string LabelFileFolderCaption_Text {
            get {
                return ResourceManager.GetString("LabelFileFolderCaption_Text", resourceCulture);
            }
        }

        internal static string LabelWriterTabItem_Header {
            get {
                return ResourceManager.GetString("LabelWriterTabItem_Header", resourceCulture);
            }
        }

        internal static string LeaveOutPunctuationCheckBox_Content {
            get {
                return ResourceManager.GetString("LeaveOutPunctuationCheckBox_Content", resourceCulture);
            }
        }

        internal static string LeftToRightRadioButton_Content {
            get {
                return ResourceManager.GetString("LeftToRightRadioButton_Content", resourceCulture);
            }
        }

        internal static string LocationGroupBox_Header {
            get {
                return ResourceManager.GetString("LocationGroupBox_Header", resourceCulture);
            }
        }

        internal static string MeasumentUnitsGroupBox_Header {
            get {
                return ResourceManager.GetString("MeasumentUnitsGroupBox_Header", resourceCulture);
            }
        }

        internal static string MeasurementUnitsInches_Content {
            get {
                return ResourceManager.GetString("MeasurementUnitsInches_Content", resourceCulture);
            }
        }

        internal static string MeasurementUnitsMM_Content {
            get {
                return ResourceManager.GetString("MeasurementUnitsMM_Content", resourceCulture);
            }
        }

        internal static string OKButton_Content {
            get {
                return ResourceManager.GetString("OKButton_Content", resourceCulture);
            }
        }

        internal static string OpenLastUsedLabelRadioButton_Content {
            get {
                return ResourceManager.GetString("OpenLastUsedLabelRadioButton_Content", resourceCulture);
            }
        }

        internal static string OptionsGroupBox_Header {
            get {
                return ResourceManager.GetString("OptionsGroupBox_Header", resourceCulture);
            }
        }

        internal static string PasteButtonAutomaticallyPrintCheckBox_Content {
            get {
                return ResourceManager.GetString("PasteButtonAutomaticallyPrintCheckBox_Content", resourceCulture);
            }
        }

        internal static string PrintCopiesGroupBox_Header {
            get {
                return ResourceManager.GetString("PrintCopiesGroupBox_Header", resourceCulture);
            }
        }

        internal static string PrintCopiesText_Text {
            get {
                return ResourceManager.GetString("PrintCopiesText_Text", resourceCulture);
            }
        }

        internal static string PrintingMultipleLabelsCaption_Text {
            get {
                return ResourceManager.GetString("PrintingMultipleLabelsCaption_Text", resourceCulture);
            }
        }

        internal static string PrintQualityAutoRadioButton_Content {
            get {
                return ResourceManager.GetString("PrintQualityAutoRadioButton_Content", resourceCulture);
            }
        }

        internal static string PrintQualityBarcodeRadioButton_Content {
            get {
                return ResourceManager.GetString("PrintQualityBarcodeRadioButton_Content", resourceCulture);
            }
        }

        internal static string PrintQualityTextRadioButton_Content {
            get {
                return ResourceManager.GetString("PrintQualityTextRadioButton_Content", resourceCulture);
            }
        }

        internal static string PrintQuilityGroupBox_Header {
            get {
                return ResourceManager.GetString("PrintQuilityGroupBox_Header", resourceCulture);
            }
        }

        internal static string RightToLeftRadioButton_Content {
            get {
                return ResourceManager.GetString("RightToLeftRadioButton_Content", resourceCulture);
            }
        }

        internal static string SelectDefaultFontButton_Content {
            get {
                return ResourceManager.GetString("SelectDefaultFontButton_Content", resourceCulture);
            }
        }

        internal static string SelectDefaultLogoButton_Content {
            get {
                return ResourceManager.GetString("SelectDefaultLogoButton_Content", resourceCulture);
            }
        }

        internal static string ShowRulersCheckBox_Content {
            get {
                return ResourceManager.GetString("ShowRulersCheckBox_Content", resourceCulture);
            }
        }

        internal static string StartupLabelGroupBox_Header {
            get {
                return ResourceManager.GetString("StartupLabelGroupBox_Header", resourceCulture);
            }
        }

        internal static string StartWithThisLabelRadioButton_Content {
            get {
                return ResourceManager.GetString("StartWithThisLabelRadioButton_Content", resourceCulture);
            }
        }

        internal static string SuppressCheckLabelSizeCheckBox_Content {
            get {
                return ResourceManager.GetString("SuppressCheckLabelSizeCheckBox_Content", resourceCulture);
            }
        }

        internal static string SuppressSaveLabelFilePromptCheckBox_Content {
            get {
                return ResourceManager.GetString("SuppressSaveLabelFilePromptCheckBox_Content", resourceCulture);
            }
        }

        internal static string TapeAutoCutGroupBox_Header {
            get {
                return ResourceManager.GetString("TapeAutoCutGroupBox_Header", resourceCulture);
            }
        }

        internal static string TapeTabItem_Header {
            get {
                return ResourceManager.GetString("TapeTabItem_Header", resourceCulture);
            }
        }

        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }

        internal static string UserInfoTabItem_Header {
            get {
                return ResourceManager.GetString("UserInfoTabItem_Header", resourceCulture);
            }
        }
    }
}
