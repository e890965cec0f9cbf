// Stands in for the ACT! framework (Act.Framework, its contacts and histories): an in-memory
// database of contacts with their fields and history entries.
using System;
using System.Collections.Generic;
using System.Linq;
using Act.Framework.Contacts;
using Act.Framework.Histories;

namespace Act.Framework
{
    public class ActFramework
    {
        public ContactManager Contacts { get; } = new ContactManager();
        public HistoryManager Histories { get; } = new HistoryManager();
    }
}

namespace Act.Framework.Contacts
{
    public class Contact
    {
        public Dictionary<string, object> Fields { get; } = new Dictionary<string, object>();
        public List<History> Histories { get; } = new List<History>();
    }

    public class ContactList
    {
        readonly List<Contact> _contacts;
        public ContactList(params Contact[] contacts) { _contacts = contacts.ToList(); }
        public int Count { get { return _contacts.Count; } }
        public Contact this[int index] { get { return _contacts[index]; } }
    }

    public class ContactFieldDescriptor
    {
        public ContactFieldDescriptor(string name, string displayName) { Name = name; DisplayName = displayName; }
        public string Name { get; private set; }
        public string DisplayName { get; private set; }
        public object GetValue(Contact contact)
        {
            object v;
            return contact.Fields.TryGetValue(Name, out v) ? v : null;
        }
    }

    public class ContactManager
    {
        public List<ContactFieldDescriptor> Fields { get; } = new List<ContactFieldDescriptor>();
        public ContactFieldDescriptor[] GetContactFieldDescriptors() { return Fields.ToArray(); }
    }
}

namespace Act.Framework.Histories
{
    public enum SystemHistoryType { Scheduled, Completed }

    /// <summary>The history type whose type GUID marks an entry that clears nothing.</summary>
    public class HistoryClearType { }

    public class HistoryType
    {
        public HistoryType(SystemHistoryType type) { Type = type; }
        public SystemHistoryType Type { get; private set; }
    }

    public class History
    {
        public Guid ClearType { get; set; }
        public HistoryType HistoryType { get; set; }
        public bool IsPrivate { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string Regarding { get; set; }
        public string Details { get; set; }
    }

    public class HistoryManager
    {
        public History CreateHistory(Contact contact, Guid clearType, HistoryType type, bool isPrivate, DateTime start, DateTime end, string regarding, string details)
        {
            var h = new History { ClearType = clearType, HistoryType = type, IsPrivate = isPrivate, StartTime = start, EndTime = end, Regarding = regarding, Details = details };
            contact.Histories.Add(h);
            return h;
        }
    }
}
