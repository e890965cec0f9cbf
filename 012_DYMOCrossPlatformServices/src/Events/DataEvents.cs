/*
 * Declares six data and label-object events. Each class only fixes the payload type of DYMOEvent,
 * such as a DataTable, a row index or an ILabelObject.
 */
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.CrossPlatform.Services.Events
{
    public class DataTableChangedEvent : ServiceImplementations.EventService.DYMOEvent<DataTable>
    {
    }

    /// <summary>
    /// The payload is a plain int, and nothing here bounds it to the rows of the current table.
    /// </summary>
    public class CurrentRowChangedEvent : ServiceImplementations.EventService.DYMOEvent<int>
    {
    }

    public class DataMappingAddedEvent : ServiceImplementations.EventService.DYMOEvent<IDataMappable>
    {
    }

    public class LabelObjectActiveTabChangedEvent : ServiceImplementations.EventService.DYMOEvent<ILabelObject>
	{
	}

    public class IllegalContentDelete : ServiceImplementations.EventService.DYMOEvent<ILabelObject>
    {
    }
	
	public class DataHolderChangedEvent : ServiceImplementations.EventService.DYMOEvent<string>
    {
    }
}
