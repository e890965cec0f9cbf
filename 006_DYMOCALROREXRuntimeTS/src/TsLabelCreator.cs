using System.Data;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.CALROREX.Runtime.TS
{
    /// <summary>
    /// Makes one 500TS label per data row from the label designed in the wizard and the mappings of
    /// its text, barcode and file name to the data fields. A mapping's target is the name of what it
    /// fills.
    /// </summary>
    public class TsLabelCreator
    {
        public const string FileNameMappingName = "FileName";

        /// <summary>The mappings the file names come from: the last ones labels were made with.</summary>
        public DataMappingListCollection DataMappings { get; set; }

        public TsLabel CreateLabelFromMappings(TsLabel label, DataMappingListCollection mappings, DataRow row)
        {
            DataMappings = mappings;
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
            DataMapping fileName = DataMappings == null ? null : DataMappings.Mapping(FileNameMappingName);
            return fileName == null ? string.Empty : fileName.Map(row).Text;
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
