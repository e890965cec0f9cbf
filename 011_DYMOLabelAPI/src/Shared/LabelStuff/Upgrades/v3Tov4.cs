/*
 * Adds two elements to each DateTimeObject that lacks them: IsStatic set to False right after
 * TimeFormat, then StaticDateTime holding the current local time right after IsStatic. The
 * document is edited in place and returned.
 */
using System;
using System.Linq;
using System.Xml;

namespace DYMO.LabelAPI.Shared.LabelStuff.Upgrades;

internal class v3Tov4 : LabelFileUpgrade
{
    public override XmlDocument UpgradeLabelFile(XmlDocument doc)
    {
        UpdateDateTimeObjects(doc);

        return doc;
    }

    private void UpdateDateTimeObjects(XmlDocument doc)
    {
        var dateTimeObjects = doc.SelectNodes("//DYMOLabel/*/LabelObjects/DateTimeObject");

        foreach (var node in dateTimeObjects)
        {
            var childNodes = ((XmlNode)node).ChildNodes.OfType<XmlNode>();
            var isStatic = childNodes.Where(p => p.Name == "IsStatic").FirstOrDefault();
            var staticDateTime = childNodes.Where(p => p.Name == "StaticDateTime").FirstOrDefault();

            // Nodes not found means pre 8.5 labels
            if (isStatic == null)
            {
                isStatic = doc.CreateElement("IsStatic");
                isStatic.InnerText = bool.FalseString;

                // nodes produced from serialization are ordered, so this works
                var timeFormat = childNodes.Where(p => p.Name == "TimeFormat").FirstOrDefault();
                // When IsStatic is missing, TimeFormat must exist, or the null timeFormat throws
                // here.
                timeFormat.ParentNode.InsertAfter(isStatic, timeFormat);
            }

            if (staticDateTime == null)
            {
                staticDateTime = doc.CreateElement("StaticDateTime");
                // The round-trip "o" format writes the full date, time and offset, so the value
                // can be parsed back exactly.
                staticDateTime.InnerText = DateTime.Now.ToString("o");
                isStatic.ParentNode.InsertAfter(staticDateTime, isStatic);
            }
        }
    }
}
