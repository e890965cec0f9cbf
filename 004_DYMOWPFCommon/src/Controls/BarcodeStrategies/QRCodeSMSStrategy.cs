/*
 * Handles the SMS kind of QR code, whose mapping is a literal "sms:" text item, the phone items, a
 * ":" text item and the message items. InitializeData splits an existing mapping into phone and
 * message parts. When the first item is not exactly "sms:", it instead starts with both parts
 * empty and builds a fresh mapping. HandleMappings fills the two named edit boxes from the parts.
 * TextChanged stores one box's items and rebuilds the whole mapping through CreateDataMapping,
 * returning at once while _isLoading is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.CALROREX.MappingControls;

namespace DYMO.WPFCommon.Controls.BarcodeStrategies
{
    public class QRCodeSMSStrategy : QRCodeTypeStrategy
    {
        private const string MEB_PHONE = "mapPhone";
        private const string MEB_MESSAGE = "mapMsg";

        private bool _isLoading;
        private IEnumerable<DataMappingItem> _phoneMappings;
        private IEnumerable<DataMappingItem> _messageMappings;

        /// <summary>
        /// Needs "sms" in any case, a colon, then a second colon later on the same line:
        /// "SMS:555:Hi" matches, "sms:555" does not. The final class takes every character but NUL,
        /// so the message may span lines.
        /// </summary>
        private Regex _validationRegex = new Regex(@"(?i)sms(?-i):.*:[^\0]*");
        public override Regex ValidationRegex
        {
            get { return _validationRegex; }
        }

        public QRCodeSMSStrategy()
            : base(QRCodeType.SMS)
        {
        }
        public override void InitializeData(DataMapping mapping)
        {
            List<DataMappingItem> textItems = new List<DataMappingItem>();
            List<DataMappingItem> urlItems = new List<DataMappingItem>();

            // Compared exactly, case included; the lower-case "sms:" is what CreateDataMapping
            // writes.
            if (mapping.Items.Count == 0 || !(mapping.Items[0] is DataMappingTextItem) || (mapping.Items[0] as DataMappingTextItem).Text.Text != @"sms:")
            {
                _phoneMappings = textItems;
                _messageMappings = urlItems;

                // Only the incoming target field name is kept; the new mapping holds "sms:" and
                // ":" with nothing between or after.
                DataMapping = CreateDataMapping(mapping.TargetFieldName);

                return;
            }

            DataMapping = mapping;

            // The phone part runs from index 1 to the first text item whose text is exactly ":".
            // Without that separator, all remaining items go to the phone part.
            int i = 1;
            while (i < DataMapping.Items.Count && (!(DataMapping.Items[i] is DataMappingTextItem) || !((DataMapping.Items[i] as DataMappingTextItem).Text.Text == ":")))
            {
                DataMappingItem item = DataMapping.Items[i];
                AdjustFontSize(item);
                textItems.Add(item);
                i++;
            }

            // Skips the ":" separator; the message is every remaining item, with no terminator.
            // Example: items sms:, a phone field, :, Hi give phone [field] and message [Hi].
            i++;

            for (; i < DataMapping.Items.Count; i++)
            {
                DataMappingItem item = DataMapping.Items[i];
                AdjustFontSize(item);
                urlItems.Add(item);
            }

            _phoneMappings = textItems;
            _messageMappings = urlItems;
        }

        public override void HandleMappings(IEnumerable<MapEditBox> mebs)
        {
            _isLoading = true;
            try
            {
                // Needs exactly two boxes and more than one mapping item; otherwise nothing is
                // loaded and no MappingsLoaded fires.
                if (mebs.Count() == 2 && DataMapping.Items.Count > 1)
                {
                    foreach (MapEditBox meb in mebs)
                    {
                        switch (meb.Name)
                        {
                            case MEB_PHONE:
                                AddItemsToMEB(_phoneMappings, meb);
                                break;
                            case MEB_MESSAGE:
                                AddItemsToMEB(_messageMappings, meb);
                                break;
                        }

                        FireMappingsLoaded(meb);
                    }
                }
            }
            finally
            {
                _isLoading = false;
            }
        }

        public override void TextChanged(MapEditBox meb)
        {
            if (_isLoading)
            {
                return;
            }

            _isLoading = true;
            try
            {

                switch (meb.Name)
                {
                    case MEB_PHONE:
                        // The part becomes the box's own item sequence, read again on every
                        // rebuild.
                        _phoneMappings = meb.MappedItems;
                        break;
                    case MEB_MESSAGE:
                        _messageMappings = meb.MappedItems;
                        break;
                }
                // Every time when the sub string of the barcode string has changed, a new DataMapping 
                // should be constructed and applied to to the property DataMapping
                DataMapping = CreateDataMapping(DataMapping.TargetFieldName);
            }
            finally
            {
                _isLoading = false;
            }
        }

        /// <summary>
        /// Creates a new DataMapping out of all the sub strings
        /// </summary>
        /// <param name="targetfieldName">Name of the target field</param>
        /// <returns></returns>
        private DataMapping CreateDataMapping(string targetfieldName)
        {
            DataMapping dataMapping = new DataMapping(targetfieldName);

            dataMapping.Items.Add(new DataMappingTextItem(new TextData(CreateStyledText("sms:"))));

            foreach (DataMappingItem item in _phoneMappings)
            {
                dataMapping.Items.Add(item);
            }

            // InitializeData splits at the first text item that is exactly ":", so a lone ":" text
            // item inside the phone part would end it there.
            dataMapping.Items.Add(new DataMappingTextItem(new TextData(CreateStyledText(":"))));

            foreach (DataMappingItem item in _messageMappings)
            {
                dataMapping.Items.Add(item);
            }

            return dataMapping;
        }

        private void AddItemsToMEB(IEnumerable<DataMappingItem> items, MapEditBox box)
        {
            foreach (DataMappingItem item in items)
            {
                box.AddMappingItem(item);
            }
        }
    }
}
