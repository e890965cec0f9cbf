using System.Data;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.CALROREX.Runtime.TS
{
    /// <summary>
    /// Makes one 500TS label per data row from the label designed in the wizard and the mappings of
    /// its text and barcode (by object name) and of the file name to the data fields.
    /// </summary>
    public class TsLabelCreator
    {
        /// <summary>The data source's mapping of the label file names.</summary>
        public DataMapping FileNameDataMapping { get; set; }

        public TsLabel CreateLabelFromMappings(TsLabel label, DataMappingListCollection mappings, DataRow row)
        {
            TsLabel result = label.DeepCopy();
            DataMapping text = mappings.Mapping(TsLabel.TextObjectName);
            if (text != null)
                result.Text = text.Map(row);
            if (result.Barcode != null)
                result.Barcode.Data = GetBarcodeDataForMapping(label, mappings, row);
            return result;
        }

        public string GetBarcodeDataForMapping(TsLabel label, DataMappingListCollection mappings, DataRow row)
        {
            DataMapping barcode = mappings.Mapping(TsLabel.BarcodeObjectName);
            return barcode == null ? label.Barcode.Data : barcode.Map(row).Text;
        }

        public string FileNameFromMapping(DataRow row)
        {
            return FileNameDataMapping == null ? string.Empty : FileNameDataMapping.Map(row).Text;
        }

        /// <summary>True when another row of rows gets the same file name as row.</summary>
        public bool IsFilenameNonUnique(DataRowCollection rows, DataRow row)
        {
            string name = FileNameFromMapping(row);
            foreach (DataRow other in rows)
            {
                if (other != row && FileNameFromMapping(other) == name)
                    return true;
            }
            return false;
        }

        /// <summary>How many rows before row get the same file name.</summary>
        public int GetNumberOfPrecedingNonUniqueFileNames(DataRowCollection rows, DataRow row)
        {
            string name = FileNameFromMapping(row);
            int count = 0;
            for (int i = 0; i < rows.Count && rows[i] != row; i++)
            {
                if (FileNameFromMapping(rows[i]) == name)
                    count++;
            }
            return count;
        }
    }
}
