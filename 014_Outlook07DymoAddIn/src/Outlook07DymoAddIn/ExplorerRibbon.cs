/*
 * Adds a ribbon tab to Outlook explorer windows that is visible only while the current folder
 * holds contacts, with two buttons that pass the explorer's selected items to
 * LabelWriterAddin.Default. On Load the ribbon stores itself as the static default instance, casts
 * its Context to an Explorer, subscribes to FolderSwitch and runs the handler once so the tab
 * matches the starting folder. The quick-print button's visibility comes from the add-in
 * configuration, and only when the add-in and its DymoAddin are both loaded. The OfficeRibbon and
 * RibbonComponent members forward straight to RibbonBase.
 */
namespace Outlook07DymoAddIn
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Office.Tools.Ribbon;
    using Microsoft.Office.Interop.Outlook;
    using Office = Microsoft.Office.Core;

    public partial class ExplorerRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase, Microsoft.Office.Tools.Ribbon.OfficeRibbon
    {
        private System.ComponentModel.IContainer components;
        internal Microsoft.Office.Tools.Ribbon.RibbonTab DymoAddInTab;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group1;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton QuickPrintBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton PrintLabelBtn;
        /// <summary>
        /// Stays null until the first Load. Each Load overwrites it, so with several explorer
        /// windows it holds the ribbon loaded last.
        /// </summary>
        public static ExplorerRibbon _defaultInstance;
        /// <summary>
        /// Stays null when Context is not an Explorer, so every handler checks it before use.
        /// </summary>
        private Microsoft.Office.Interop.Outlook.Explorer _explorer;

        public static ExplorerRibbon DefaultInstance
        {
            get { return _defaultInstance; }
        }

        /// <summary>
        /// InitializeComponent runs inside the LanguageSelector scope, where ApplyResources looks
        /// up captions by the current UI culture. The text is therefore fixed when the ribbon is
        /// constructed.
        /// </summary>
        public ExplorerRibbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
            using (new DymoAddinUI.LanguageSelector())
            {
                this.InitializeComponent();
            }
        }

        /// <summary>
        /// The ribbon loads in its explorer window: it follows that explorer's folder switches.
        /// </summary>
        private void ExplorerRibbon_Load(object sender, RibbonUIEventArgs e)
        {
            _defaultInstance = this;
            _explorer = this.Context as Explorer;
            if (_explorer != null)
            {
                _explorer.FolderSwitch += new ExplorerEvents_10_FolderSwitchEventHandler(_explorer_FolderSwitch);
                // Runs once right away, because FolderSwitch fires only on later switches and the
                // tab would otherwise keep its designer visibility for the first folder.
                _explorer_FolderSwitch();
            }
            // If either object is null, QuickPrintBtn keeps its designer visibility. The setting
            // is read only here, so later configuration changes show up only on the next Load.
            if (LabelWriterAddin.Default != null && LabelWriterAddin.Default.DymoAddin != null)
            {
                QuickPrintBtn.Visible = LabelWriterAddin.Default.DymoAddin.Configuration.EnableQuickPrint;
            }
        }

        /// <summary>
        /// An Inbox with olMailItem (0) hides the tab and a contacts folder with olContactItem (2)
        /// shows it. A null CurrentFolder leaves visibility as it was.
        /// </summary>
        private void _explorer_FolderSwitch()
        {
            if (_explorer != null)
            {
                MAPIFolder folder = _explorer.CurrentFolder;
                if (folder != null)
                {
                    this.DymoAddInTab.Visible =
                        (folder.DefaultItemType == OlItemType.olContactItem);
                }
            }
        }

        /// <summary>
        /// Runs inside a LanguageSelector scope and does nothing when there is no explorer or no
        /// selection.
        /// </summary>
        private void QuickPrintBtn_Click(object sender, RibbonControlEventArgs e)
        {
        		using (new DymoAddinUI.LanguageSelector())
            {
            		if (_explorer != null)
  								{
  										Selection itemSelection = _explorer.Selection;
											if (itemSelection != null)
											{
													LabelWriterAddin.Default.PrintSelectedContacts(itemSelection);
											}
  								}
            }
       }

       /// <summary>
       /// Like QuickPrintBtn_Click, but it also passes the explorer window's left, top, width and
       /// height with the selection.
       /// </summary>
       private void printLabelBtn_Click(object sender, RibbonControlEventArgs e)
       {
        		using (new DymoAddinUI.LanguageSelector())
            {
            		if (_explorer != null)
  								{
  										Selection itemSelection = _explorer.Selection;
											if (itemSelection != null)
											{
													LabelWriterAddin.Default.ShowPrintSelectedContactsDlg(itemSelection,
                            _explorer.Left, _explorer.Top, _explorer.Width, _explorer.Height);
											}
  								}
            }
       }

       #region Component Designer generated code
      /// <summary>
      /// Builds the tab, then its group, then the two buttons, and both buttons share the lw16
      /// image. RibbonType ties the ribbon to explorer windows, and ExplorerRibbon_Load is wired to
      /// Load here.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExplorerRibbon));
         this.DymoAddInTab = this.Factory.CreateRibbonTab();
         this.group1 = this.Factory.CreateRibbonGroup();
         this.QuickPrintBtn = this.Factory.CreateRibbonButton();
         this.PrintLabelBtn = this.Factory.CreateRibbonButton();
         this.DymoAddInTab.SuspendLayout();
         this.group1.SuspendLayout();
         this.SuspendLayout();
         // 
         // DymoAddInTab
         // 
         this.DymoAddInTab.Groups.Add(this.group1);
         resources.ApplyResources(this.DymoAddInTab, "DymoAddInTab");
         this.DymoAddInTab.Name = "DymoAddInTab";
         // 
         // group1
         // 
         this.group1.Items.Add(this.QuickPrintBtn);
         this.group1.Items.Add(this.PrintLabelBtn);
         resources.ApplyResources(this.group1, "group1");
         this.group1.Name = "group1";
         // 
         // QuickPrintBtn
         // 
         this.QuickPrintBtn.Image = global::Outlook07DymoAddIn.Properties.Resources.lw16;
         resources.ApplyResources(this.QuickPrintBtn, "QuickPrintBtn");
         this.QuickPrintBtn.Name = "QuickPrintBtn";
         this.QuickPrintBtn.ShowImage = true;
         this.QuickPrintBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.QuickPrintBtn_Click);
         // 
         // PrintLabelBtn
         // 
         this.PrintLabelBtn.Image = global::Outlook07DymoAddIn.Properties.Resources.lw16;
         resources.ApplyResources(this.PrintLabelBtn, "PrintLabelBtn");
         this.PrintLabelBtn.Name = "PrintLabelBtn";
         this.PrintLabelBtn.ShowImage = true;
         this.PrintLabelBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.printLabelBtn_Click);
         // 
         // ExplorerRibbon
         // 
         this.Name = "ExplorerRibbon";
         this.RibbonType = "Microsoft.Outlook.Explorer";
         this.Tabs.Add(this.DymoAddInTab);
         this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.ExplorerRibbon_Load);
         this.DymoAddInTab.ResumeLayout(false);
         this.DymoAddInTab.PerformLayout();
         this.group1.ResumeLayout(false);
         this.group1.PerformLayout();
         this.ResumeLayout(false);

      }
      #endregion

      #region OfficeRibbon Members
        /// <summary>
        /// Disposes the component container only when disposing from code and the container exists,
        /// then always lets RibbonBase release its own resources.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected override void Dispose(bool disposing)
        {
            if ((disposing && (this.components != null)))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Each explicit OfficeRibbon member forwards unchanged to the matching RibbonBase member.
        /// </summary>
        object OfficeRibbon.Context
        {
            get
            {
                return base.Context;
            }
        }

        bool OfficeRibbon.Global
        {
            get
            {
                return base.Global;
            }
            set
            {
                base.Global = value;
            }
        }

        RibbonOfficeMenu OfficeRibbon.OfficeMenu
        {
            get
            {
                return base.OfficeMenu;
            }
        }

        string OfficeRibbon.RibbonId
        {
            get
            {
                return base.RibbonId;
            }
        }

        bool OfficeRibbon.StartFromScratch
        {
            get
            {
                return base.StartFromScratch;
            }
            set
            {
                base.StartFromScratch = value;
            }
        }

        IList<RibbonTab> OfficeRibbon.Tabs
        {
            get
            {
                return base.Tabs;
            }
        }

        string OfficeRibbon.RibbonType
        {
            get
            {
                return base.RibbonType;
            }
            set
            {
                base.RibbonType = value;
            }
        }

        /// <summary>
        /// The event accessors add and remove handlers on RibbonBase's events, so subscribing
        /// through the interface or the class reaches the same handler list.
        /// </summary>
        event EventHandler OfficeRibbon.Close
        {
            add
            {
                base.Close += value;
            }
            remove
            {
                base.Close -= value;
            }
        }

        event RibbonUIEventHandler OfficeRibbon.Load
        {
            add
            {
                base.Load += value;
            }
            remove
            {
                base.Load -= value;
            }
        }

        event RibbonLoadImageEventHandler OfficeRibbon.LoadImage
        {
            add
            {
                base.LoadImage += value;
            }
            remove
            {
                base.LoadImage -= value;
            }
        }

        /// <summary>
        /// Each explicit RibbonComponent member forwards unchanged to the matching RibbonBase
        /// member, covering layout calls and the Parent, RibbonUI, Tag and Name properties.
        /// </summary>
        void RibbonComponent.ResumeLayout(bool b)
        {
            base.ResumeLayout(b);
        }

        void RibbonComponent.PerformDynamicLayout()
        {
            base.PerformDynamicLayout();
        }

        void RibbonComponent.PerformLayout()
        {
            base.PerformLayout();
        }

        void RibbonComponent.ResumeLayout()
        {
            base.ResumeLayout();
        }

        void RibbonComponent.SuspendLayout()
        {
            base.SuspendLayout();
        }

        RibbonComponent RibbonComponent.Parent
        {
            get
            {
                return base.Parent;
            }
        }

        Office.IRibbonUI RibbonComponent.RibbonUI
        {
            get
            {
                return base.RibbonUI;
            }
        }

        object RibbonComponent.Tag
        {
            get
            {
                return base.Tag;
            }
            set
            {
                base.Tag = value;
            }
        }

        string RibbonComponent.Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        #endregion
    }
}
