namespace Outlook07DymoAddIn
{
    using System.Collections;
    using System.Collections.Generic;
    using Microsoft.Office.Tools.Ribbon;


    [System.Diagnostics.DebuggerNonUserCode()]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "12.0.0.0")]
    internal sealed class ThisRibbonCollection : RibbonCollectionBase, RibbonReadOnlyCollection
    {
        internal ExplorerRibbon ExplorerRibbon
        {
            get { return this.GetRibbon<ExplorerRibbon>(); }
        }
        
        internal InspectorRibbon InspectorRibbon
        {
            get { return this.GetRibbon<InspectorRibbon>(); }
        }
        
        internal ThisRibbonCollection this[Microsoft.Office.Interop.Outlook.Inspector inspector]
        {
            get { return this.GetRibbonContextCollection<ThisRibbonCollection>(inspector); }
        }
        
        internal ThisRibbonCollection this[Microsoft.Office.Interop.Outlook.Explorer explorer]
        {
            get { return this.GetRibbonContextCollection<ThisRibbonCollection>(explorer); }
        }
        
        #region RibbonReadOnlyCollection Members

        IRibbonExtension RibbonReadOnlyCollection.GetRibbon(System.Type type)
        {
            return base.GetRibbon(type);
        }

        IList<IRibbonExtension> RibbonReadOnlyCollection.GetRibbonContextCollection(object context, System.Type type)
        {
            return base.GetRibbonContextCollection(context, type);
        }

        #endregion
    }
}
