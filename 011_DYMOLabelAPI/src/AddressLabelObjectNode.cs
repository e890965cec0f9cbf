/*
 * Turns an address element of the source label into an address object. The base constructor calls
 * the overridden GetProperties, which reads the text settings and then the barcode position.
 * CreateLabelObject then asks the layout manager for an IAddressObject and copies everything onto
 * it through SetProperties.
 */
using DYMO.LabelAPI.Interfaces;
using System.Xml;

namespace DYMO.LabelAPI
{
    class AddressLabelObjectNode : TextLabelObjectNode
    {
        /// <summary>
        /// Any value other than AboveAddress or BelowAddress means no barcode. The model names only
        /// the position above the address (Top); below the address reads as no barcode.
        /// </summary>
        private const string BARCODEPOSITION = (@"BarcodePosition");

        public AddressLabelObjectNode(XmlNode calrorexNode, ILayoutManager layoutManager) : base(calrorexNode, layoutManager)
        {
        }

        public override ILabelObject CreateLabelObject()
        {
            var newLabelObject = LayoutManager.CreateLabelObject<IAddressObject>(Name);
            SetProperties(newLabelObject);
            return newLabelObject;
        }

        private EIMBBarcodePosition BarcodePosition { get; set; }

        protected override void GetProperties()
        {
            base.GetProperties();

            // The element is required: if it is absent, SelectSingleNode returns null and reading
            // InnerText throws.
            string barcodePosition = CALROREXNode.SelectSingleNode(BARCODEPOSITION).InnerText;

            // The match is exact and case-sensitive: AboveAddress gives Top, BelowAddress gives
            // Bottom, and any other text, including an empty element, gives None.
            if (barcodePosition == @"AboveAddress")
            {
                BarcodePosition = EIMBBarcodePosition.Top;
                return;
            }

            if (barcodePosition == @"BelowAddress")
            {
                BarcodePosition = EIMBBarcodePosition.Bottom;
                return;
            }

            BarcodePosition = EIMBBarcodePosition.None;
        }


        protected override void SetProperties(ILabelObject labelObject)
        {
            // The base call runs first and casts the object to ITextObject, so an address object
            // must also be a text object for this to succeed.
            base.SetProperties(labelObject);
            ((IAddressObject)labelObject).BarcodePosition = BarcodePosition;
        }
    }
}
