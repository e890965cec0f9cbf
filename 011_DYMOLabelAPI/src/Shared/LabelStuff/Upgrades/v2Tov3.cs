/*
 * Edits a label document in place and returns the same instance. The text of barcode and QR code
 * Data elements, and of QR code web address URLs, is wrapped in a DataString element. Every label
 * object lacking BorderStyle, and every address object lacking BarcodePosition, gets one inserted
 * with a default value after a known sibling.
 */
using System.Linq;
using System.Xml;

namespace DYMO.LabelAPI.Shared.LabelStuff.Upgrades;

internal class v2Tov3 : LabelFileUpgrade
{
    public override XmlDocument UpgradeLabelFile(XmlDocument doc)
    {
        UpdateBarcodes(doc);
        UpdateQRCodes(doc);
        UpdateBorderStyle(doc);
        UpdateAddressObjects(doc);

        return doc;
    }

    private void UpdateBarcodes(XmlDocument doc)
    {
        // The * step matches any container under DYMOLabel, so objects in every such section are
        // found.
        var barCodeData = doc.SelectNodes("//DYMOLabel/*/LabelObjects/BarcodeObject/Data");
        var qrCodeData = doc.SelectNodes("//DYMOLabel/*/LabelObjects/QRCodeObject/Data");

        foreach (XmlElement element in barCodeData)
        {
            UpdateDataNode(element, doc);
        }

        foreach (XmlElement element in qrCodeData)
        {
            UpdateDataNode(element, doc);
        }
    }

    private void UpdateQRCodes(XmlDocument doc)
    {
        var qrCodeData = doc.SelectNodes("//DYMOLabel/*/LabelObjects/QRCodeObject/WebAddressDataHolder/URL");

        foreach (XmlElement element in qrCodeData)
        {
            XmlNode parentNode = element.ParentNode;               
            string data = element.InnerText;               
            var dataString = doc.CreateElement("DataString");
            dataString.InnerText = data;

            // Clearing the holder's InnerText removes the URL element itself and leaves only the
            // new DataString, so URL text x ends up as DataString text x in the same holder.
            parentNode.InnerText = string.Empty;
            parentNode.AppendChild(dataString);
        }
    }

    private void UpdateBorderStyle(XmlDocument doc)
    {
        var labelObjects = doc.SelectNodes("//DYMOLabel/*/LabelObjects/*");

        foreach (var node in labelObjects)
        {
            var childNodes = ((XmlNode)node).ChildNodes.OfType<XmlNode>();
            var borderStyle = childNodes.Where(p => p.Name == "BorderStyle").FirstOrDefault();

            // Nodes not found means pre 8.5 labels
            if (borderStyle == null)
            {
                borderStyle = doc.CreateElement("BorderStyle");
                // Enum ToString yields the member name, so the element text is SolidLine.
                borderStyle.InnerText = EDashPattern.SolidLine.ToString();

                // nodes produced from serialization are ordered, so this works
                var outlined = childNodes.Where(p => p.Name == "IsOutlined").FirstOrDefault();
                // An object without BorderStyle must have an IsOutlined child, since a null
                // outlined throws here.
                outlined.ParentNode.InsertAfter(borderStyle, outlined);
            }
        }
    }

    private void UpdateAddressObjects(XmlDocument doc)
    {
        var labelObjects = doc.SelectNodes("//DYMOLabel/*/LabelObjects/AddressObject");

        foreach (XmlNode labelObject in labelObjects)
        {
            var childNodes = labelObject.ChildNodes.Cast<XmlNode>();
            var barcodePosition = childNodes.Where(p => p.Name == "BarcodePosition");

            // Nodes not found means pre 8.5 labels
            if (barcodePosition.Count() <= 0)
            {
                XmlElement newElement = doc.CreateElement("BarcodePosition");
                newElement.InnerText = EIMBBarcodePosition.None.ToString();
                // First throws InvalidOperationException when the address object has no
                // FormattedText child.
                var formattedText = childNodes.Where(p => p.Name == "FormattedText").First();

                // nodes produced from serialization are ordered, so this works
                labelObject.InsertAfter(newElement, formattedText);
            }
        }
    }

    private void UpdateDataNode(XmlElement element, XmlDocument doc)
    {
        if (element.HasChildNodes)
        {
            // Data already wrapped in one of these three elements is left as it is, so running the
            // upgrade twice does not nest DataString elements.
            if (element.FirstChild.Name.Equals("DataString") || element.FirstChild.Name.Equals("MappableDataString") ||
                element.FirstChild.Name.Equals("MultiDataString"))
            {
                return;
            }
        }
        string data = element.InnerText;
        var dataString = doc.CreateElement("DataString");
        dataString.InnerText = data;
        // InnerText joins all descendant text, and setting it to empty drops every child, so
        // <Data>12345</Data> becomes <Data><DataString>12345</DataString></Data>.
        element.InnerText = string.Empty;
        element.AppendChild(dataString);
    }
}
