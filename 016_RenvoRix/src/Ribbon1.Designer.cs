using System.Drawing;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Microsoft.Office.Tools.Ribbon;

namespace RenvoRix
{
    partial class Ribbon1 : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        [System.Diagnostics.DebuggerNonUserCode()]
        public Ribbon1()
                : base(Globals.Factory.GetRibbonFactory())
        {
            using (DymoAddinUI.LanguageSelector resLang = new DymoAddinUI.LanguageSelector())
            {
                InitializeComponent();
            }
        }
        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Ribbon1));
            this.DymoAddinTab = this.Factory.CreateRibbonTab();
            this.group1 = this.Factory.CreateRibbonGroup();
            this.QuickPrintBtn = this.Factory.CreateRibbonButton();
            this.PrintLabelBtn = this.Factory.CreateRibbonButton();
            this.DymoAddinTab.SuspendLayout();
            this.group1.SuspendLayout();
            this.SuspendLayout();
            // 
            // DymoAddinTab
            // 
            this.DymoAddinTab.Groups.Add(this.group1);
            resources.ApplyResources(this.DymoAddinTab, "DymoAddinTab");
            this.DymoAddinTab.Name = "DymoAddinTab";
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
            this.QuickPrintBtn.Image = global::RenvoRix.Properties.Resources.lw16;
            resources.ApplyResources(this.QuickPrintBtn, "QuickPrintBtn");
            this.QuickPrintBtn.Name = "QuickPrintBtn";
            this.QuickPrintBtn.ShowImage = true;
            this.QuickPrintBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.QuickPrintBtn_Click);
            // 
            // PrintLabelBtn
            // 
            this.PrintLabelBtn.Image = global::RenvoRix.Properties.Resources.lw16;
            resources.ApplyResources(this.PrintLabelBtn, "PrintLabelBtn");
            this.PrintLabelBtn.Name = "PrintLabelBtn";
            this.PrintLabelBtn.ShowImage = true;
            this.PrintLabelBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.PrintLabelBtn_Click);
            // 
            // Ribbon1
            // 
            this.Name = "Ribbon1";
            this.RibbonType = "Microsoft.Excel.Workbook";
            this.Tabs.Add(this.DymoAddinTab);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.Ribbon1_Load);
            this.DymoAddinTab.ResumeLayout(false);
            this.DymoAddinTab.PerformLayout();
            this.group1.ResumeLayout(false);
            this.group1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        #endregion

        internal RibbonTab DymoAddinTab;
        private Microsoft.Office.Tools.Ribbon.RibbonGroup group1;
        private Microsoft.Office.Tools.Ribbon.RibbonButton QuickPrintBtn;
        private Microsoft.Office.Tools.Ribbon.RibbonButton PrintLabelBtn;
    }
}
