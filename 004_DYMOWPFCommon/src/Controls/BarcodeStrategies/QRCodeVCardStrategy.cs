using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DYMO.Common;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.WPFCommon.Controls.BarcodeStrategies
{
    /// <summary>
    /// vCard kind: the whole mapping is the card text, from "BEGIN:VCARD", edited in one box.
    /// </summary>
    public class QRCodeVCardStrategy : QRCodeTypeStrategy
    {
        private Regex _validationRegex = new Regex(@"^(?i)BEGIN:VCARD");
        public override Regex ValidationRegex
        {
            get { return _validationRegex; }
        }

        private bool _isLoading;

        public QRCodeVCardStrategy()
            : base(QRCodeType.vCard)
        {
        }

        public override void InitializeData(DataMapping mapping)
        {
            DataMapping = mapping;
        }

        public override void HandleMappings(IEnumerable<MapEditBox> mebs)
        {
            _isLoading = true;
            try
            {
                if (mebs.Count() == 1)
                {
                    foreach (DataMappingItem item in DataMapping.Items)
                    {
                        AdjustFontSize(item);
                        mebs.First().AddMappingItem(item);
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
                    DataMapping = new DataMapping(String.Empty, meb.MappedItems);
                }
                finally
                {
                    _isLoading = false;
                }
            }
        }
    }
}
