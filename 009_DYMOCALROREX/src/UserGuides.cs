using System.Collections.ObjectModel;
using System.Linq;
using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX
{
    /// <summary>
    /// A user guide of the Help menu: its menu text and the base file name of its PDF, to which
    /// MainWindow.OpenUserGuide adds the language.
    /// </summary>
    public class UserGuide
    {
        public UserGuide(string title, string fileName, bool hasUSSpecificVersion)
        {
            Title = title;
            FileName = fileName;
            HasUSSpecificVersion = hasUSSpecificVersion;
        }

        public string Title { get; private set; }
        public string FileName { get; private set; }
        public bool HasUSSpecificVersion { get; private set; }

        public override string ToString()
        {
            return Title;
        }
    }

    /// <summary>
    /// The software user guide, then the guides of the kinds of printer installed.
    /// </summary>
    public class UserGuidesCollection : ObservableCollection<UserGuide>
    {
        public UserGuidesCollection(Runtime.Printers printers)
        {
            Add(new UserGuide(MainWindowLoc.HelpSoftwareUserGuideMenuItem_Header, "SoftwareUserGuide.pdf", true));
            AddIf(printers, "LabelWriter 4XL", MainWindowLoc.HelpLW4XLUserGuideMenuItem_Header, "LW4XLUserGuide.pdf");
            if (printers.Any(p => p is LabelWriterPrinter))
                Add(new UserGuide(MainWindowLoc.HelpLWUserGuideMenuItem_Header, "LWUserGuide.pdf", false));
            AddIf(printers, "LabelWriter Wireless", Properties.Resources.HelpUserGuideMenu_LWW, "LWWUserGuide.pdf");
            AddIf(printers, "LabelManager 280", Properties.Resources.HelpUserGuideMenu_LM280, "LM280UserGuide.pdf");
            AddIf(printers, "LabelManager 420P", Properties.Resources.HelpUserGuideMenu_420P, "LM420PUserGuide.pdf");
            AddIf(printers, "LabelManager 450", Properties.Resources.HelpUserGuideMenu_LM450, "LM450UserGuide.pdf");
            AddIf(printers, "LabelManager 500TS", Properties.Resources.HelpUserGuideMenu_LM500TS, "LM500TSUserGuide.pdf");
            AddIf(printers, "LabelManager PCII", Properties.Resources.HelpUserGuideMenu_LMPCII, "LMPCIIUserGuide.pdf");
            AddIf(printers, "LabelPoint 350", Properties.Resources.HelpUserGuideMenu_LP350, "LP350UserGuide.pdf");
            AddIf(printers, "MobileLabeler", Properties.Resources.HelpUserGuideMenu_MLS, "MLSUserGuide.pdf");
            AddIf(printers, "PnP", Properties.Resources.HelpUserGuideMenu_PNP, "PnPUserGuide.pdf");
        }

        /// <summary>
        /// Adds the guide when an installed printer's name contains the model name.
        /// </summary>
        private void AddIf(Runtime.Printers printers, string modelName, string title, string fileName)
        {
            if (printers.Any(p => p.Name.Contains(modelName)))
                Add(new UserGuide(title, fileName, false));
        }
    }
}
