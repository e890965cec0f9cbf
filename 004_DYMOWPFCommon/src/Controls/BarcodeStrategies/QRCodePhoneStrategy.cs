/*
 * Handles the phone-number kind of QR code, whose mapping is a literal "tel:" text item followed
 * by the number's items. HandleMappings copies everything after that first item into the single
 * edit box. TextChanged rebuilds the mapping from the box's items with "tel:" put back in front.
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
    public class QRCodePhoneStrategy : QRCodeTypeStrategy
    {
        /// <summary>
        /// Accepts "tel" in any letter case followed by a colon, e.g. "TEL:+123"; QRCodeStrategy
        /// also requires the match to start at index 0.
        /// </summary>
        private Regex _validationRegex = new Regex(@"(?i)tel(?-i):.*");
        public override Regex ValidationRegex
        {
            get { return _validationRegex; }
        }

        private bool _isLoading;

        public QRCodePhoneStrategy()
            : base(QRCodeType.PhoneNumber)
        {
        }

        /// <summary>
        /// Kept as given; HandleMappings treats its first item as the "tel:" prefix and never shows
        /// it in the box.
        /// </summary>
        public override void InitializeData(DataMapping mapping)
        {
            DataMapping = mapping;
        }

        public override void HandleMappings(IEnumerable<MapEditBox> mebs)
        {
            _isLoading = true;
            try
            {
                // Needs exactly one box and at least one item after the prefix.
                if (mebs.Count() == 1 && DataMapping.Items.Count > 1)
                {
                    for (int i = 1; i < DataMapping.Items.Count; i++)
                    {
                        AdjustFontSize(DataMapping.Items[i]);
                        mebs.First().AddMappingItem(DataMapping.Items[i]);
                    }

                    FireMappingsLoaded(mebs.First());
                }
            }
            finally
            {
                _isLoading = false;
            }
        }

        public override void TextChanged(MapEditBox meb)
        {
            if (!_isLoading)
            {
                _isLoading = true;
                try
                {
                    DataMapping dataMapping = new DataMapping(String.Empty, meb.MappedItems);
                    dataMapping.Items.Insert(0, new DataMappingTextItem(new TextData(CreateStyledText("tel:"))));

                    DataMapping = dataMapping;
                }
                finally
                {
                    _isLoading = false;
                }
            }
            
        }


    }
}
