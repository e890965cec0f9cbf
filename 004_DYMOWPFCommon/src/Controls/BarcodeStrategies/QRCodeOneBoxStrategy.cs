/*
 * Base for QR kinds whose mapping lives in one MapEditBox. The mapping's items are loaded into
 * that box, and each edit of the box replaces the mapping with the box's items. A subclass
 * supplies the kind and the pattern compiled into ValidationRegex. An _isLoading flag keeps
 * TextChanged from writing the mapping back while the mapping is being loaded or rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DYMO.Common;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.CALROREX.MappingControls;

namespace DYMO.WPFCommon.Controls.BarcodeStrategies
{
    /// <summary>
    /// A kind whose whole mapping is edited in one box (web page, vCard); the kind's validation
    /// pattern tells its data.
    /// </summary>
    public abstract class QRCodeOneBoxStrategy : QRCodeTypeStrategy
    {
        private readonly Regex _validationRegex;
        public override Regex ValidationRegex
        {
            get { return _validationRegex; }
        }

        private bool _isLoading;

        protected QRCodeOneBoxStrategy(QRCodeType type, string validationPattern)
            : base(type)
        {
            _validationRegex = new Regex(validationPattern);
        }

        /// <summary>
        /// The mapping is kept whole; nothing is split into parts.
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
                // Loads only with exactly one box; with none or several, nothing is loaded and no
                // MappingsLoaded is fired.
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
                // Reset in finally so an exception does not leave later edits ignored.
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
                    // The new mapping has an empty target field name. The flag makes any
                    // TextChanged raised during this step return at once.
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
