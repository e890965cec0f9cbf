/*
 * Loads a text QR code's stored data mapping into a single edit box, and discards it if the loaded
 * text exceeds a length cap. Whenever the user edits, it rebuilds the mapping from the box's
 * items. A shared loading flag stops the edit handler from rewriting the mapping while
 * HandleMappings is filling the box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.Common;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.CALROREX.MappingControls;

namespace DYMO.WPFCommon.Controls.BarcodeStrategies
{
    public class QRCodeTextStrategy: QRCodeTypeStrategy
    {
        public int MaxLength
        {
            // Length cap checked in HandleMappings after loading.
            get { return 1000; }
        }
        private bool _isLoading;
        private string _text;
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
                OnPropertyChanged("Text");
            }
        }
        public QRCodeTextStrategy():base(QRCodeType.Text)
        {
            
        }

        public override bool IsValidData(string data, DataMapping mapping)
        {
           // Every value is accepted here; length is enforced only when mappings load.
           return true;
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
                // Works only with exactly one box; with null, none or several boxes nothing loads
                // and no loaded event fires.
                if (mebs != null && mebs.Count() == 1)
                {
                    foreach (DataMappingItem item in DataMapping.Items)
                    {
                        AdjustFontSize(item);
                        mebs.First().AddMappingItem(item);
                    }
                    //Check that text boundaries are not larger than data boundaries
                    if (!string.IsNullOrEmpty(mebs.First().Text) && mebs.First().Text.Length > MaxLength)
                    {
                        // For example, 1200 loaded characters exceed 1000, so the box is emptied
                        // and the mapping reset, yet the loaded event below still fires.
                        mebs.First().ClearContent();
                        DataMapping = new DataMapping();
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
            if(!_isLoading)
            {
                _isLoading = true;
                try {
                    // Replaces the mapping with one built from the box's current items, using an
                    // empty first argument.
                    DataMapping = new DataMapping(string.Empty, meb.MappedItems);
                }
                finally
                {
                    _isLoading = false;
                }
            }
        }
    }
}
