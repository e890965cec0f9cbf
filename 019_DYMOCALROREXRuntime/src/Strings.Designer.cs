namespace DYMO.CALROREX.Runtime {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Strings {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("DYMO.CALROREX.Runtime.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string BarcodeObjectErrorDoesNotFit {
            get {
                return ResourceManager.GetString("BarcodeObjectErrorDoesNotFit", resourceCulture);
            }
        }
        
        internal static string BarcodeObjectErrorInvalidData {
            get {
                return ResourceManager.GetString("BarcodeObjectErrorInvalidData", resourceCulture);
            }
        }
        
        internal static string BarcodeObjectErrorNoData {
            get {
                return ResourceManager.GetString("BarcodeObjectErrorNoData", resourceCulture);
            }
        }
        
        internal static string CellLayoutManager_InvalidBorderWidth {
            get {
                return ResourceManager.GetString("CellLayoutManager_InvalidBorderWidth", resourceCulture);
            }
        }
        
        internal static string ContinuousLabel_InvalidRenderParams {
            get {
                return ResourceManager.GetString("ContinuousLabel_InvalidRenderParams", resourceCulture);
            }
        }
        
        internal static string ContinuousLabelWidthIsNotSupported {
            get {
                return ResourceManager.GetString("ContinuousLabelWidthIsNotSupported", resourceCulture);
            }
        }
        
        internal static string ContinuousLabelWidthIsNotTape {
            get {
                return ResourceManager.GetString("ContinuousLabelWidthIsNotTape", resourceCulture);
            }
        }
        
        internal static string CustomContinuousPaperIsUnsupported {
            get {
                return ResourceManager.GetString("CustomContinuousPaperIsUnsupported", resourceCulture);
            }
        }
        
        internal static string DieCutLabelInvalidPrinter {
            get {
                return ResourceManager.GetString("DieCutLabelInvalidPrinter", resourceCulture);
            }
        }
        
        internal static string ExceptionDuringPrinting {
            get {
                return ResourceManager.GetString("ExceptionDuringPrinting", resourceCulture);
            }
        }
        
        internal static string ImageObjectCantLoadImage {
            get {
                return ResourceManager.GetString("ImageObjectCantLoadImage", resourceCulture);
            }
        }
        
        internal static string InvalidPrintQueueName {
            get {
                return ResourceManager.GetString("InvalidPrintQueueName", resourceCulture);
            }
        }
        
        internal static string InvalidWidgetContentSize {
            get {
                return ResourceManager.GetString("InvalidWidgetContentSize", resourceCulture);
            }
        }
        
        internal static string Label_InvalidDZPrintParams {
            get {
                return ResourceManager.GetString("Label_InvalidDZPrintParams", resourceCulture);
            }
        }
        
        internal static string Label_InvalidLabelWriterPrintParams {
            get {
                return ResourceManager.GetString("Label_InvalidLabelWriterPrintParams", resourceCulture);
            }
        }
        
        internal static string Label_InvalidTapePrintParams {
            get {
                return ResourceManager.GetString("Label_InvalidTapePrintParams", resourceCulture);
            }
        }
        
        internal static string Label_UnsupportedLabel {
            get {
                return ResourceManager.GetString("Label_UnsupportedLabel", resourceCulture);
            }
        }
        
        internal static string LabelCreatedByNewerVersion {
            get {
                return ResourceManager.GetString("LabelCreatedByNewerVersion", resourceCulture);
            }
        }
        
        internal static string OddNumberOfArgumentsIsUnsupported {
            get {
                return ResourceManager.GetString("OddNumberOfArgumentsIsUnsupported", resourceCulture);
            }
        }
        
        internal static string PrintJob_NoLabelsToPrint {
            get {
                return ResourceManager.GetString("PrintJob_NoLabelsToPrint", resourceCulture);
            }
        }
        
        internal static string UnableToDeserializeWidget_InvalidRefId {
            get {
                return ResourceManager.GetString("UnableToDeserializeWidget_InvalidRefId", resourceCulture);
            }
        }
        
        internal static string UnableToLoadLabelTemplate {
            get {
                return ResourceManager.GetString("UnableToLoadLabelTemplate", resourceCulture);
            }
        }
        
        internal static string UnableToLoadLabelTemplateFromUrl {
            get {
                return ResourceManager.GetString("UnableToLoadLabelTemplateFromUrl", resourceCulture);
            }
        }
        
        internal static string UnableToSaveLabelTemplate {
            get {
                return ResourceManager.GetString("UnableToSaveLabelTemplate", resourceCulture);
            }
        }
        
        internal static string UnknownDrawCommand {
            get {
                return ResourceManager.GetString("UnknownDrawCommand", resourceCulture);
            }
        }
        
        internal static string UnknownLayoutManagerClassName {
            get {
                return ResourceManager.GetString("UnknownLayoutManagerClassName", resourceCulture);
            }
        }
        
        internal static string UnknownPathDrawCommandElement {
            get {
                return ResourceManager.GetString("UnknownPathDrawCommandElement", resourceCulture);
            }
        }
        
        internal static string UnknownPrintWidgetClassName {
            get {
                return ResourceManager.GetString("UnknownPrintWidgetClassName", resourceCulture);
            }
        }
        
        internal static string UnsupportedPaper {
            get {
                return ResourceManager.GetString("UnsupportedPaper", resourceCulture);
            }
        }
        
        internal static string UnsupportedTapeWidth {
            get {
                return ResourceManager.GetString("UnsupportedTapeWidth", resourceCulture);
            }
        }
        
        internal static string VirtualPaper_InvalidContLeader {
            get {
                return ResourceManager.GetString("VirtualPaper_InvalidContLeader", resourceCulture);
            }
        }
        
        internal static string VirtualPaper_InvalidContPrintableWidth {
            get {
                return ResourceManager.GetString("VirtualPaper_InvalidContPrintableWidth", resourceCulture);
            }
        }
        
        internal static string VirtualPaper_InvalidContPrintableWidth2 {
            get {
                return ResourceManager.GetString("VirtualPaper_InvalidContPrintableWidth2", resourceCulture);
            }
        }
        
        internal static string VirtualPaper_InvalidContTrailer {
            get {
                return ResourceManager.GetString("VirtualPaper_InvalidContTrailer", resourceCulture);
            }
        }
        
        internal static string VirtualPaper_InvalidContWidth {
            get {
                return ResourceManager.GetString("VirtualPaper_InvalidContWidth", resourceCulture);
            }
        }
        
        internal static string VirtualPaper_InvalidHeight {
            get {
                return ResourceManager.GetString("VirtualPaper_InvalidHeight", resourceCulture);
            }
        }
        
        internal static string VirtualPaper_InvalidPaperInfoType {
            get {
                return ResourceManager.GetString("VirtualPaper_InvalidPaperInfoType", resourceCulture);
            }
        }
        
        internal static string VirtualPaper_InvalidPrintableOrigin {
            get {
                return ResourceManager.GetString("VirtualPaper_InvalidPrintableOrigin", resourceCulture);
            }
        }
        
        internal static string VirtualPaper_InvalidPrintableSize {
            get {
                return ResourceManager.GetString("VirtualPaper_InvalidPrintableSize", resourceCulture);
            }
        }
        
        internal static string VirtualPaper_InvalidSize {
            get {
                return ResourceManager.GetString("VirtualPaper_InvalidSize", resourceCulture);
            }
        }
        
        internal static string VirtualPaper_InvalidWidth {
            get {
                return ResourceManager.GetString("VirtualPaper_InvalidWidth", resourceCulture);
            }
        }
        
        internal static string WrongArgumentTypes {
            get {
                return ResourceManager.GetString("WrongArgumentTypes", resourceCulture);
            }
        }
    }
}
