/*
 * Drives the ribbon in a contact inspector window. On load, the quick-print button's visibility
 * follows the add-in configuration. Each button click takes the contact open in the active
 * inspector and passes it to LabelWriterAddin.Default, either to print it directly or to open the
 * print dialog with the inspector's bounds.
 */
namespace Outlook07DymoAddIn
{
    public partial class InspectorRibbon
    {
        private void InspectorRibbon_Load(object sender, Microsoft.Office.Tools.Ribbon.RibbonUIEventArgs e)
        {
            // If the add-in or its DymoAddin is not available, the configuration is never read and
            // the button keeps the visibility it already has.
            if (LabelWriterAddin.Default != null && LabelWriterAddin.Default.DymoAddin != null)
            {
                this.QuickPrintBtn.Visible = LabelWriterAddin.Default.DymoAddin.Configuration.EnableQuickPrint;
            }
        }

        private void QuickPrintBtn_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            using (new DymoAddinUI.LanguageSelector())
            {
                Microsoft.Office.Interop.Outlook.Inspector insp = ThisAddIn.HostApplication.ActiveInspector();

                if (insp != null)
                {
                    // The as cast gives null for any current item that is not a ContactItem, so
                    // such clicks do nothing, just as when there is no active inspector.
                    Microsoft.Office.Interop.Outlook.ContactItem cont = insp.CurrentItem as Microsoft.Office.Interop.Outlook.ContactItem;

                    if (cont != null)
                    {
                        LabelWriterAddin.Default.PrintContact(cont);
                    }
                }
            }
        }

        private void PrintLabelBtn_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            using (new DymoAddinUI.LanguageSelector())
            {
                Microsoft.Office.Interop.Outlook.Inspector insp = ThisAddIn.HostApplication.ActiveInspector();

                if (insp != null)
                {
                    Microsoft.Office.Interop.Outlook.ContactItem cont = insp.CurrentItem as Microsoft.Office.Interop.Outlook.ContactItem;

                    if (cont != null)
                    {
                        LabelWriterAddin.Default.ShowPrintContactDlg(cont, insp.Left, insp.Top, insp.Width, insp.Height);
                    }
                }
            }
        }
    }
}
