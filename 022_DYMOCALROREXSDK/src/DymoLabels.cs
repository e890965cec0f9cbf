using System;
using System.Runtime.InteropServices;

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
        /// Every member here logs its name and returns a fixed value: true for setters, an empty
        /// string for text queries, zero for counts.
        /// </summary>
        public bool SetAddress(long AddrIdx, string Address)
        {
            System.Diagnostics.Trace.TraceInformation("method: SetAddress()");
            bool bRet = true;
            return bRet;
        }

        public bool SetField(string Field, string Text)
        {
            System.Diagnostics.Trace.TraceInformation("method: SetField()");
            bool bRet = true;
            return bRet;
        }

        public void PostNet(long Index, string Position)
        {
            System.Diagnostics.Trace.TraceInformation("method: PostNet()");
        }

        /// <summary>
        /// Returns an empty string for any field name, including unknown or null names.
        /// </summary>
        public string GetText(string Field)
        {
            System.Diagnostics.Trace.TraceInformation("method: GetText()");
            string strRet = "";
            return strRet;
        }

        public string GetObjectNames(bool bVariableOnly)
        {
            System.Diagnostics.Trace.TraceInformation("method: GetObjectNames()");
            string strRet = "";
            return strRet;
        }

        /// <summary>
        /// Always zero and not logged, unlike the other members.
        /// </summary>
        public long AddressFieldCount
        {
            get 
            {
                long lRet = 0;
                return lRet;
            }
        }

        public bool PasteFromClipboard(string ObjectName)
        {
            System.Diagnostics.Trace.TraceInformation("method: PasteFromClipboard()");
            bool bRet = true;
            return bRet;
        }

        public bool SetImageFile(string ObjectName, string FileName)
        {
            System.Diagnostics.Trace.TraceInformation("method: SetImageFile()");
            bool bRet = true;
            return bRet;
        }

        public bool PasteImageFromClipboard(string ObjectName)
        {
            System.Diagnostics.Trace.TraceInformation("method: PasteImageFromClipboard()");
            bool bRet = true;
            return bRet;
        }

        public bool SetImageURL(string ObjectName, string imageURL, string imageTypeStr)
        {
            System.Diagnostics.Trace.TraceInformation("method: SetImageURL()");
            bool bRet = true;
            return bRet;
        }
    }
}
