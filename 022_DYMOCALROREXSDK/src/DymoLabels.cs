using System;
using System.Runtime.InteropServices;
using DYMO.CALROREX.SDK.CALROREX7SDK;

namespace DYMO.CALROREX.SDK
{
    /// <summary>
    /// GUID and ProgId are the identity that legacy clients look up; changing either breaks their
    /// activation.
    /// </summary>
    [Guid("3AAD7661-8F83-11D2-8E5D-00A02415E90F"),
     ProgId("Dymo.DymoLabels"),
     ComVisible(true)]
     // IDymoLabels3 was the most recent version of this interface
     // some legacy clients only known about earliers versions so including this for compatibility
    public class DymoLabels : IDymoLabels3
    {
        /// <summary>
        /// The high-level SDK engine, shared with DymoAddIn: the fields set here are those of the
        /// label DymoAddIn opened. Every member logs its name and hands on to it.
        /// </summary>
        private readonly ISDKDymoLabels _labels = new DymoHighLevelSDK().DymoLabels;

        public bool SetAddress(long AddrIdx, string Address)
        {
            System.Diagnostics.Trace.TraceInformation("method: SetAddress()");
            return _labels.SetAddress((int)AddrIdx, Address);
        }

        public bool SetField(string Field, string Text)
        {
            System.Diagnostics.Trace.TraceInformation("method: SetField()");
            return _labels.SetField(Field, Text);
        }

        public void PostNet(long Index, string Position)
        {
            System.Diagnostics.Trace.TraceInformation("method: PostNet()");
            _labels.PostNet((int)Index, Position);
        }

        public string GetText(string Field)
        {
            System.Diagnostics.Trace.TraceInformation("method: GetText()");
            return _labels.GetText(Field);
        }

        public string GetObjectNames(bool bVariableOnly)
        {
            System.Diagnostics.Trace.TraceInformation("method: GetObjectNames()");
            return _labels.GetObjectNames(bVariableOnly);
        }

        /// <summary>
        /// Not logged, unlike the other members.
        /// </summary>
        public long AddressFieldCount
        {
            get 
            {
                return _labels.AddressFieldCount;
            }
        }

        public bool PasteFromClipboard(string ObjectName)
        {
            System.Diagnostics.Trace.TraceInformation("method: PasteFromClipboard()");
            return _labels.PasteFromClipboard(ObjectName);
        }

        public bool SetImageFile(string ObjectName, string FileName)
        {
            System.Diagnostics.Trace.TraceInformation("method: SetImageFile()");
            return _labels.SetImageFile(ObjectName, FileName);
        }

        public bool PasteImageFromClipboard(string ObjectName)
        {
            System.Diagnostics.Trace.TraceInformation("method: PasteImageFromClipboard()");
            return _labels.PasteImageFromClipboard(ObjectName);
        }

        public bool SetImageURL(string ObjectName, string imageURL, string imageTypeStr)
        {
            System.Diagnostics.Trace.TraceInformation("method: SetImageURL()");
            return _labels.SetImageURL(ObjectName, imageURL, imageTypeStr);
        }
    }
}
