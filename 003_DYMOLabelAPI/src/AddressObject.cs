/*
 * Draws a text label object as an address and stores a barcode position alongside the inherited
 * text properties. Render works on a clone of FormattedText, so spans it adds never reach the
 * stored text, and passes the result to the drawing context with the background brush. Clone,
 * Equals and the XML write/read pair each extend the TextObject versions with BarcodePosition, so
 * a new property here has to be added to all four to survive copying, comparison and saving.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;

namespace DYMO.LabelAPI
{
    [DYMOLabelObjectExport(typeof(ILabelObject), "AddressObject", typeof(IAddressObject), typeof(Resources.Localization.LabelObjectNameLoc), "Address", "address", 20)]
    public class AddressObject : TextObject, IAddressObject
    {
        /// <summary>
        /// Element name shared by WriteProperties and ReadProperties; both must use the same string
        /// or a saved label will not read back.
        /// </summary>
        private const string BARCODE_POSITION = "BarcodePosition";

        public EIMBBarcodePosition BarcodePosition {
            get => EIMBBarcodePosition.None; set{ } }

        public AddressObject() { }

        public AddressObject(string name, DYMOFormattedText text, ObjectLayout layout, bool isCloning = false)
            : base(name, text, layout, isCloning)
        {
        }

        /// <summary>
        /// Finds the first five-digit group, optionally followed by a hyphen or whitespace and four
        /// more digits, e.g. "12345" or "12345-6789".
        /// </summary>
        private Regex _zipCodeRegex = new Regex(@"\d{5}(?:[-\s]\d{4})?");
        public override void Render(IDrawingContext dc, DYMOSize size)
        {
            // Cloned so any spans inserted below belong only to this drawing pass, and the
            // object's own text is the same on every render.
            DYMOFormattedText dymoText = FormattedText.Clone() as DYMOFormattedText;

            if (BarcodePosition != EIMBBarcodePosition.None)
            {
                try
                {
                    Match match = _zipCodeRegex.Match(dymoText.ToString());
                    if (match.Success)
                    {
                        var ls = new LineTextSpan(new TextSpan(ServiceLocator.Instance.CreateTypeFromInterface<IIMBEncoder>().Encode(match.Value), new FontInfo("USPSIMBStandard", 15.0f, Brushes.Black), ETextFitMode.None));
                        if (BarcodePosition == EIMBBarcodePosition.Top)
                        {
                            dymoText.LineTextSpans.Insert(0, ls);
                        }
                        else
                        {
                            dymoText.LineTextSpans.Add(ls);
                        }
                    }
                }
                catch (KeyNotFoundException) { }
                catch (InvalidOperationException) { }
            }

            dc.DrawText(new TextDrawingParameters(dymoText, size, BackgroundBrush));
        }

        public override object Clone()
        {
            DYMOFormattedText text = (DYMOFormattedText)this.FormattedText.Clone();
            ObjectLayout layout = (ObjectLayout)this.Layout.Clone();
            // Passing true marks the copy as cloning while CloneHelper copies the remaining base
            // state; the flag is cleared before the copy is returned.
            AddressObject item = new AddressObject(this.Name, text, layout, true);
            item.BarcodePosition = this.BarcodePosition;
            item.IsVertical = this.IsVertical;
            CloneHelper(item);
            item.IsCloning = false;

            return item;
        }

        public override bool Equals(object obj)
        {
            var addrObj = obj as AddressObject;
            // Base equality decides the result; BarcodePosition can only turn a true result into
            // false, and only when obj is an AddressObject.
            var result = base.Equals(obj);
            if (addrObj != null)
            {
                if(result && BarcodePosition != addrObj.BarcodePosition)
                {
                    result = false;
                }
            }

            return result;
        }

        public override int GetHashCode()
        {
            // Delegating to base keeps hashing consistent with Equals, because objects equal here
            // are also equal under the base comparison.
            return base.GetHashCode();
        }

        protected override void WriteProperties(XmlWriter writer)
        {
            base.WriteProperties(writer);
            // Written after all base properties, so ReadProperties must read it last, in the same
            // position.
            writer.WriteElementString(BARCODE_POSITION, BarcodePosition.ToString());
        }
        protected override void ReadProperties(XmlReader reader)
        {
            base.ReadProperties(reader);
            // Reads the next element as text; Enum.Parse throws ArgumentException if the text is
            // not an EIMBBarcodePosition name.
            BarcodePosition = (EIMBBarcodePosition)Enum.Parse(typeof(EIMBBarcodePosition), reader.ReadElementContentAsString());
        }
    }
}
