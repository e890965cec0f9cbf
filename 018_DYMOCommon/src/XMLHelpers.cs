/*
 * Extension that reports whether an XmlWriter has written nothing yet, judged by its underlying
 * stream still being at position zero.
 */
using System.Xml;

namespace DYMO.Common
{
    public static class XMLHelpers
    {
        public static bool IsStartOfWrite(this XmlWriter writer)
        {
            bool isStart = false;

            // Any writer that is not an XmlTextWriter, or that has no base stream, is reported as
            // not at the start.
            XmlTextWriter xmlTextWriter = writer as XmlTextWriter;
            if (xmlTextWriter != null)
            {
                if(xmlTextWriter.BaseStream != null && xmlTextWriter.BaseStream.Position == 0L)
                    return true;
            }

            return isStart;
        }
    }
}
