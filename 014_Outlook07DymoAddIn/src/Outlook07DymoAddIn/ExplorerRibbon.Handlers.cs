/*
 * Handles the explorer-window ribbon. The two buttons take the current selection from _explorer
 * and hand it to LabelWriterAddin.Default, either to print at once or to open the print dialog.
 * The folder-switch handler shows the tab only for contact folders. Nothing happens while
 * _explorer is null.
 */
namespace Outlook07DymoAddIn
{
    public partial class ExplorerRibbon
    {
        private void _explorer_FolderSwitch()
        {
            if (_explorer != null)
            {
                Microsoft.Office.Interop.Outlook.MAPIFolder sel = _explorer.CurrentFolder;

                if (sel != null)
                {
                    // A folder whose default item type is contacts shows the tab, and a mail or
                    // calendar folder hides it. A null folder leaves the visibility as it was.
                    DymoAddInTab.Visible = (sel.DefaultItemType == Microsoft.Office.Interop.Outlook.OlItemType.olContactItem);
                }
            }
        }

        private void QuickPrintBtn_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            using (new DymoAddinUI.LanguageSelector())
            {
                if (_explorer != null)
                {
                    Microsoft.Office.Interop.Outlook.Selection selection = _explorer.Selection;

                    if (selection != null)
                    {
                        LabelWriterAddin.Default.PrintSelectedContacts(selection);
                    }
                }
            }
        }

        private void printLabelBtn_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            using (new DymoAddinUI.LanguageSelector())
            {
                if (_explorer != null)
                {
                    Microsoft.Office.Interop.Outlook.Selection selection = _explorer.Selection;

                    if (selection != null)
                    {
                        // The explorer window's left, top, width and height go along with the
                        // selection, whereas quick print sends only the selection.
                        LabelWriterAddin.Default.ShowPrintSelectedContactsDlg(selection, _explorer.Left, _explorer.Top, _explorer.Width, _explorer.Height);
                    }
                }
            }
        }
    }
}
