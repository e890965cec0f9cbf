using System.Collections.Generic;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// A contact picked from an address book; the default entries pair a label (e.g. "Work") with the value.
    /// </summary>
    public class DYMOContact
    {
        public string FullName { get; set; }
        public string Company { get; set; }
        public KeyValuePair<string, string> DefaultMailingAddress { get; set; }
        public KeyValuePair<string, string> DefaultEMail { get; set; }
        public KeyValuePair<string, string> DefaultPhoneNumber { get; set; }
    }
}
