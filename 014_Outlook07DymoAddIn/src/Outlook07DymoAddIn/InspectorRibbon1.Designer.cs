using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;

namespace Outlook07DymoAddIn
{
    public partial class InspectorRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase, Microsoft.Office.Tools.Ribbon.OfficeRibbon
    {
        public InspectorRibbon() : base(Globals.Factory.GetRibbonFactory())
        {
            using (new DymoAddinUI.LanguageSelector())
            {
                InitializeComponent();
            }
        }

        private void InspectorRibbon_Load(object sender, RibbonUIEventArgs e)
        {
            if (LabelWriterAddin.Default != null &&
                LabelWriterAddin.Default.DymoAddin != null)
            {
                QuickPrintBtn.Visible = LabelWriterAddin.Default.DymoAddin.Configuration.EnableQuickPrint;
            }
        }

        private void QuickPrintBtn_Click(object sender, RibbonControlEventArgs e)
        {
            using (new DymoAddinUI.LanguageSelector())
            {
                var currentInspector = ThisAddIn.HostApplication.ActiveInspector();
                if (currentInspector != null)
                {
                    var currentItem = currentInspector.CurrentItem as Microsoft.Office.Interop.Outlook.ContactItem;
                    if (currentItem != null)
                    {
                        LabelWriterAddin.Default.PrintContact(currentItem);
                    }
                }
            }
        }

        private void PrintLabelBtn_Click(object sender, RibbonControlEventArgs e)
        {
            using (new DymoAddinUI.LanguageSelector())
            {
                var currentInspector = ThisAddIn.HostApplication.ActiveInspector();
                if (currentInspector != null)
                {
                    var currentItem = currentInspector.CurrentItem as Microsoft.Office.Interop.Outlook.ContactItem;
                    if (currentItem != null)
                    {
                        LabelWriterAddin.Default.ShowPrintContactDlg(currentItem, currentInspector.Left, currentInspector.Top, currentInspector.Width, currentInspector.Height);
                    }
                }
            }
        }

        /// <summary>
        /// Die erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        internal Microsoft.Office.Tools.Ribbon.RibbonTab DymoAddInTab;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group1;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton QuickPrintBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton PrintLabelBtn;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InspectorRibbon));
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
            this.PrintLabelBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.PrintLabelBtn_Click);
            // 
            // InspectorRibbon
            // 
            this.Name = "InspectorRibbon";
            this.RibbonType = "Microsoft.Outlook.Contact";
            this.Tabs.Add(this.DymoAddInTab);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.InspectorRibbon_Load);
            this.DymoAddInTab.ResumeLayout(false);
            this.DymoAddInTab.PerformLayout();
            this.group1.ResumeLayout(false);
            this.group1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #region OfficeRibbon 成員

        object OfficeRibbon.Context
        {
            get { return base.Context; }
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
            get { return base.OfficeMenu; }
        }

        string OfficeRibbon.RibbonId
        {
            get {
                return base.RibbonId;
            }
        }

        bool OfficeRibbon.StartFromScratch
        {
            get {
                return base.StartFromScratch;
            }
            set {
                base.StartFromScratch = value;
            }
        }

        System.Collections.Generic.IList<RibbonTab> OfficeRibbon.Tabs
        {
            get { return base.Tabs; }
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
        #endregion

        #region RibbonBase Mitglieder

        void Microsoft.Office.Tools.Ribbon.RibbonComponent.ResumeLayout(bool b)
        {
            base.ResumeLayout(b);
        }

        void Microsoft.Office.Tools.Ribbon.RibbonComponent.PerformDynamicLayout()
        {
            base.PerformDynamicLayout();
        }

        void Microsoft.Office.Tools.Ribbon.RibbonComponent.PerformLayout()
        {
            base.PerformLayout();
        }

        void Microsoft.Office.Tools.Ribbon.RibbonComponent.ResumeLayout()
        {
            base.ResumeLayout();
        }

        void Microsoft.Office.Tools.Ribbon.RibbonComponent.SuspendLayout()
        {
            base.SuspendLayout();
        }

        RibbonComponent Microsoft.Office.Tools.Ribbon.RibbonComponent.Parent
        {
            get
            {
                return base.Parent;
            }
        }

        Microsoft.Office.Core.IRibbonUI Microsoft.Office.Tools.Ribbon.RibbonComponent.RibbonUI
        {
            get
            {
                return base.RibbonUI;
            }
        }

        object Microsoft.Office.Tools.Ribbon.RibbonComponent.Tag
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

        string Microsoft.Office.Tools.Ribbon.RibbonComponent.Name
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
