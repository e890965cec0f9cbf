/*
 * The data service holds the current DataTable and current row index, and offers column removal
 * that reports success as a bool.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.LabelAPI;

namespace DYMO.CrossPlatform.Services.Interfaces
{
    public interface IDataService : IDYMOService
    {
        DataTable CurrentDataTable { get; set; }
        int CurrentRow { get; set; }

        bool RemoveColumnFromCurrentDataTable(DataColumn column);
    }
}
