// Stands in for the Outlook interop (Microsoft.Office.Interop.Outlook): an in-memory application with
// an explorer over a folder of items and an inspector over one open item.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType { olMailItem = 0, olAppointmentItem = 1, olContactItem = 2, olTaskItem = 3, olJournalItem = 4, olNoteItem = 5, olPostItem = 6, olDistributionListItem = 7 }

    public delegate void ExplorerEvents_10_FolderSwitchEventHandler();

    public class Application
    {
        /// <summary>The contact window in front, if any.</summary>
        public Inspector ActiveInspectorWindow { get; set; }
        public Inspector ActiveInspector() { return ActiveInspectorWindow; }
    }

    public class MAPIFolder
    {
        public MAPIFolder(OlItemType defaultItemType) { DefaultItemType = defaultItemType; }
        public OlItemType DefaultItemType { get; private set; }
    }

    public class Selection : IEnumerable
    {
        readonly List<object> _items;
        public Selection(params object[] items) { _items = new List<object>(items); }
        public int Count { get { return _items.Count; } }
        public IEnumerator GetEnumerator() { return _items.GetEnumerator(); }
    }

    public class Explorer
    {
        MAPIFolder _folder;
        public MAPIFolder CurrentFolder
        {
            get { return _folder; }
            set { _folder = value; if (FolderSwitch != null) FolderSwitch(); }
        }
        public Selection Selection { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public event ExplorerEvents_10_FolderSwitchEventHandler FolderSwitch;
    }

    public class Inspector
    {
        public object CurrentItem { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    /// <summary>A contact: the fields the add-in reads for its labels.</summary>
    public class ContactItem
    {
        public string FullName { get; set; }
        public string CompanyName { get; set; }
        public string MailingAddress { get; set; }
    }
}
