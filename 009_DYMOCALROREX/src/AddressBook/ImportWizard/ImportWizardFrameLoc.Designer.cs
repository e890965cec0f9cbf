namespace DYMO.CALROREX.AddressBook.ImportWizard {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class ImportWizardFrameLoc {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("DYMO.CALROREX.AddressBook.ImportWizard.ImportWizardFrameLoc", typeof(ImportWizardFrameLoc).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture { get; set; }
        
        internal static string NumberOfRecords { get { return ResourceManager.GetString("NumberOfRecords", Culture); } }
        internal static string SelectSourcePage_Title { get { return ResourceManager.GetString("SelectSourcePage_Title", Culture); } }
        internal static string SelectFilePage_Title { get { return ResourceManager.GetString("SelectFilePage_Title", Culture); } }
        internal static string MapPage_Title { get { return ResourceManager.GetString("MapPage_Title", Culture); } }
        internal static string BackButton_Content { get { return ResourceManager.GetString("BackButton_Content", Culture); } }
        internal static string CancelButton_Content { get { return ResourceManager.GetString("CancelButton_Content", Culture); } }
        internal static string HelpButton_Content { get { return ResourceManager.GetString("HelpButton_Content", Culture); } }
    }
}
