/*
 * Handles the email kind of QR code, whose mapping is a flat item list: literal prefix and
 * separator text items around three editable parts (address, subject and body). InitializeData
 * splits an existing mapping into the three parts. When the first item is not the "MATMSG:" text,
 * it instead starts with empty parts and builds a fresh mapping. HandleMappings fills the three
 * named edit boxes from those parts. Each later TextChanged stores one box's items and rebuilds
 * the whole mapping with CreateDataMapping, and _isLoading keeps box filling and rebuilding from
 * re-entering TextChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.CALROREX.MappingControls;

namespace DYMO.WPFCommon.Controls.BarcodeStrategies
{
    public class QRCodeEmailStrategy : QRCodeTypeStrategy
    {
        /// <summary>
        /// Edit box names: HandleMappings and TextChanged route items by matching a box's Name
        /// against these, and a box with any other name receives nothing.
        /// </summary>
        private const string MEB_EMAIL = "mapEmail";
        private const string MEB_SUBJECT = "mapSubject";
        private const string MEB_MESSAGE = "mapMsg";

        private bool _isLoading;
        /// <summary>
        /// The three parts in mapping order, without the literal prefixes and separators, which
        /// CreateDataMapping puts back.
        /// </summary>
        private IEnumerable<DataMappingItem> _emailMappings;
        private IEnumerable<DataMappingItem> _subjectMappings;
        private IEnumerable<DataMappingItem> _messageMappings;

        /// <summary>
        /// Checks only for a case-insensitive "MATMSG:" prefix; unlike the base check, a mapping
        /// that starts with a field item is not rejected here.
        /// </summary>
        public override bool IsValidData(string data, DataMapping mapping)
        {
            return data.StartsWith(@"MATMSG:", StringComparison.CurrentCultureIgnoreCase);
        }

        public QRCodeEmailStrategy()
            : base(QRCodeType.Email)
        {
        }

        public override void InitializeData(DataMapping mapping)
        {
            List<DataMappingItem> textItems = new List<DataMappingItem>();
            List<DataMappingItem> noteItems = new List<DataMappingItem>();
            List<DataMappingItem> urlItems = new List<DataMappingItem>();

            // The first item's text is compared exactly, case included, so a lower-case "matmsg:"
            // item does not count and the parts start empty.
            if (mapping.Items.Count == 0 || !(mapping.Items[0] is DataMappingTextItem) || (mapping.Items[0] as DataMappingTextItem).Text.Text != @"MATMSG:")
            {
                _emailMappings = textItems;
                _subjectMappings = noteItems;
                _messageMappings = urlItems;

                // Only the incoming mapping's target field name is kept; the new mapping holds
                // just the literal items.
                DataMapping = CreateDataMapping(mapping.TargetFieldName);

                return;
            }

            DataMapping = mapping;

            // Index 2 skips the "MATMSG:" and "TO:" items. Each separator must be its own text
            // item with exactly the text CreateDataMapping writes; without it, all remaining items
            // go to the current part.
            int i = 2;
            while (i < DataMapping.Items.Count && (!(DataMapping.Items[i] is DataMappingTextItem) || !((DataMapping.Items[i] as DataMappingTextItem).Text.Text == ";")))
            {
                DataMappingItem item = DataMapping.Items[i];
                AdjustFontSize(item);
                textItems.Add(item);
                i++;
            }

            // Skips the ";" that ended the address and the "SUB:" label. If the address loop ran
            // out of items, i passes Count and the later loops add nothing.
            i += 2;

            while (i < DataMapping.Items.Count && (!(DataMapping.Items[i] is DataMappingTextItem) || !((DataMapping.Items[i] as DataMappingTextItem).Text.Text == ";")))
            {
                DataMappingItem item = DataMapping.Items[i];
                AdjustFontSize(item);

                noteItems.Add(item);

                i++;
            }

            // Skips the ";" after the subject and the "BODY:" label.
            i += 2;

            // The body runs to the closing ";;" item, or to the end when there is none; items
            // after ";;" are not kept.
            while (i < DataMapping.Items.Count && (!(DataMapping.Items[i] is DataMappingTextItem) || !((DataMapping.Items[i] as DataMappingTextItem).Text.Text == ";;")))
            {
                DataMappingItem item = DataMapping.Items[i];
                AdjustFontSize(item);

                urlItems.Add(item);

                i++;
            }

            _emailMappings = textItems;
            _subjectMappings = noteItems;
            _messageMappings = urlItems;
        }

        public override void HandleMappings(IEnumerable<MapEditBox> mebs)
        {
            _isLoading = true;
            try
            {
                // Boxes are filled only when exactly three are given and the mapping holds more
                // than one item; otherwise nothing is loaded and no MappingsLoaded fires.
                if (mebs.Count() == 3 && DataMapping.Items.Count > 1)
                {
                    foreach (MapEditBox meb in mebs)
                    {
                        switch(meb.Name)
                        {
                            case MEB_EMAIL:
                                AddItemsToMEB(_emailMappings, meb);
                                break;
                            case MEB_SUBJECT:
                                AddItemsToMEB(_subjectMappings, meb);
                                break;
                            case MEB_MESSAGE:
                                AddItemsToMEB(_messageMappings, meb);
                                break;
                        }

                        // Raised for every box, including one whose name matches no constant.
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
                    case MEB_EMAIL:
                        // The part becomes the box's own item sequence, so each rebuild reads
                        // whatever the box then holds.
                        _emailMappings = meb.MappedItems;
                        break;
                    case MEB_SUBJECT:
                        _subjectMappings = meb.MappedItems;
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

            dataMapping.Items.Add(new DataMappingTextItem(new TextData(CreateStyledText(@"MATMSG:"))));
            dataMapping.Items.Add(new DataMappingTextItem(new TextData(CreateStyledText("TO:"))));

            foreach (DataMappingItem item in _emailMappings)
            {
                dataMapping.Items.Add(item);
            }

            dataMapping.Items.Add(new DataMappingTextItem(new TextData(CreateStyledText(";"))));
            dataMapping.Items.Add(new DataMappingTextItem(new TextData(CreateStyledText("SUB:"))));

            foreach (DataMappingItem item in _subjectMappings)
            {
                dataMapping.Items.Add(item);
            }

            dataMapping.Items.Add(new DataMappingTextItem(new TextData(CreateStyledText(";"))));
            dataMapping.Items.Add(new DataMappingTextItem(new TextData(CreateStyledText("BODY:"))));

            foreach (DataMappingItem item in _messageMappings)
            {
                dataMapping.Items.Add(item);
            }

            dataMapping.Items.Add(new DataMappingTextItem(new TextData(CreateStyledText(@";;"))));

            return dataMapping;
        }

        /// <summary>
        /// Appends in order without clearing what the box already holds.
        /// </summary>
        private void AddItemsToMEB(IEnumerable<DataMappingItem> items, MapEditBox box)
        {
            foreach (DataMappingItem item in items)
            {
                box.AddMappingItem(item);
            }
        }
    }
}
