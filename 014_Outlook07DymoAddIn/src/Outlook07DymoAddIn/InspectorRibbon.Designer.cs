namespace Outlook07DymoAddIn {
    partial class InspectorRibbon : Microsoft.Office.Tools.Ribbon.OfficeRibbon {
        
        private System.ComponentModel.IContainer components;
        
        internal Microsoft.Office.Tools.Ribbon.RibbonTab DymoAddInTab;
        
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group1;
        
        internal Microsoft.Office.Tools.Ribbon.RibbonButton QuickPrintBtn;
        
        internal Microsoft.Office.Tools.Ribbon.RibbonButton PrintLabelBtn;

        public InspectorRibbon() {
            using (DymoAddinUI.LanguageSelector languageSelector = new DymoAddinUI.LanguageSelector()) {
                this.InitializeComponent();
            }
        }
        
        protected override void Dispose(bool disposing) {
            if ((disposing && (this.components != null))) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InspectorRibbon));
            this.DymoAddInTab = new Microsoft.Office.Tools.Ribbon.RibbonTab();
            this.group1 = new Microsoft.Office.Tools.Ribbon.RibbonGroup();
            this.QuickPrintBtn = new Microsoft.Office.Tools.Ribbon.RibbonButton();
            this.PrintLabelBtn = new Microsoft.Office.Tools.Ribbon.RibbonButton();
            this.DymoAddInTab.SuspendLayout();
            this.group1.SuspendLayout();
            this.SuspendLayout();
            this.DymoAddInTab.Groups.Add(this.group1);
            resources.ApplyResources(this.DymoAddInTab, "DymoAddInTab");
            this.DymoAddInTab.Name = "DymoAddInTab";
            this.group1.Items.Add(this.QuickPrintBtn);
            this.group1.Items.Add(this.PrintLabelBtn);
            resources.ApplyResources(this.group1, "group1");
            this.group1.Name = "group1";
            this.QuickPrintBtn.Image = global::Outlook07DymoAddIn.Properties.Resources.lw16;
            resources.ApplyResources(this.QuickPrintBtn, "QuickPrintBtn");
            this.QuickPrintBtn.Name = "QuickPrintBtn";
            this.QuickPrintBtn.ShowImage = true;
            this.QuickPrintBtn.Click += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs>(this.QuickPrintBtn_Click);
            this.PrintLabelBtn.Image = global::Outlook07DymoAddIn.Properties.Resources.lw16;
            resources.ApplyResources(this.PrintLabelBtn, "PrintLabelBtn");
            this.PrintLabelBtn.Name = "PrintLabelBtn";
            this.PrintLabelBtn.ShowImage = true;
            this.PrintLabelBtn.Click += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs>(this.PrintLabelBtn_Click);
            this.Name = "InspectorRibbon";
            this.RibbonType = "Microsoft.Outlook.Contact";
            this.Tabs.Add(this.DymoAddInTab);
            this.Load += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonUIEventArgs>(this.InspectorRibbon_Load);
            this.DymoAddInTab.ResumeLayout(false);
            this.DymoAddInTab.PerformLayout();
            this.group1.ResumeLayout(false);
            this.group1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
