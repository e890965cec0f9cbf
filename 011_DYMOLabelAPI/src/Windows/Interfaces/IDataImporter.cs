namespace DYMO.LabelAPI.Interfaces
{
    /// <summary>
    /// Reads tables of a data file (spreadsheet, database, text) for merging into labels.
    /// </summary>
    public interface IDataImporter
    {
    }
}
