namespace DYMO.LabelAPI.Interfaces
{
    /// <summary>
    /// Reads tables of a data file (spreadsheet, database, text) for merging into labels.
    /// </summary>
    public interface IDataImporter
    {
        /// <summary>Open-file dialog filter of the supported files.</summary>
        string FilterString { get; }

        string[] SupportedExtensions { get; }

        bool GetIsHeaderLineSupported(string filename);

        bool FileCanBeOpened(string filename, out string errorString);

        DataTable GetDataTableFromFile(string filename, string table = null, bool useFirstRowAsHeaders = false);
    }
}
