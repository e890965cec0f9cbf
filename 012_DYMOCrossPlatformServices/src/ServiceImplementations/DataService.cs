/*
 * Holds the data table and the row currently merged into the current label, and applies the column
 * mappings again whenever the table, the row, the label or the mappings change. Setting a table
 * resets the row to zero and swaps a data-mapping subscription. It also subscribes once to label
 * changes, publishes DataTableChangedEvent, and changing the row publishes CurrentRowChangedEvent.
 * The services are resolved lazily through the service locator.
 */
using System;
using System.Collections.Generic;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.CrossPlatform.Services.ServiceImplementations.UndoService;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;
using ServiceLocator = DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
    [DYMOServiceExport(typeof(IDataService))]
    public class DataService : IDataService
    {
        /// <summary>
        /// Subscription ticket for label changes; it is created with the first non-null table and
        /// is never released.
        /// </summary>
        private object _labelChangedTicket;
        /// <summary>
        /// Ticket for the data-mapping subscription of the current table, released before each new
        /// table is set.
        /// </summary>
        private object _labelMappingAddedTicket;
        private ILabelService _labelService;
        private IDYMOEventService _eventService;
        private IUndoService _undoService;
        private IDataMappingHelper _dataMappingHelper;
        private LabelAPI.DataTable _currentDataTable;
        private int _currentRow;

        protected ILabelService LabelService
        {
            get
            {
                // Lazy-load
                return _labelService ?? (_labelService = ServiceLocator.ServiceLocator.Instance.CreateServiceFromInterface<ILabelService>().Value);
            }
        }

        protected IDYMOEventService EventService
        {
            get
            {
                // Lazy-load
                return _eventService ?? (_eventService = ServiceLocator.ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value);
            }
        }

        protected IUndoService UndoService
        {
            get
            {
                // Lazy-load
                return _undoService ?? (_undoService = ServiceLocator.ServiceLocator.Instance.CreateServiceFromInterface<IUndoService>().Value);
            }
        }

        public IDataMappingHelper DataMappingHelper
        {
            get { return _dataMappingHelper ?? (_dataMappingHelper = ServiceLocator.ServiceLocator.Instance.CreateTypeFromInterface<IDataMappingHelper>()); }
        }

        public DataTable CurrentDataTable
        {
            get { return _currentDataTable; }
            set
            {
                // The previous table's mapping subscription is dropped first, so each non-null
                // table holds exactly one.
                if (_labelMappingAddedTicket != null)
                {
                    EventService.GetEvent<DataMappingAddedEvent>().Unsubscribe(_labelMappingAddedTicket);
                    _labelMappingAddedTicket = null;
                }
                _currentDataTable = value;
                // The table is stored before the row reset, so a row change from a non-zero row
                // applies mappings against the new table.
                CurrentRow = 0; // reset to 0 on reload
                if (value != null)
                {
                    if (_labelChangedTicket == null)
                    {
                        _labelChangedTicket = EventService.GetEvent<CurrentLabelChangedEvent>()
                            .Subscribe(OnLabelChanged, EDYMOEventType.Normal, "CurrentDataTable");
                    }
                    _labelMappingAddedTicket = EventService.GetEvent<DataMappingAddedEvent>()
                        .Subscribe(OnDataMappingAddded, EDYMOEventType.Normal, "CurrentDataTable");

                    // this is assuming this is actually a reload and we should reset the data back to the first.
                    DataMappingHelper.ApplyMappings(LabelService.CurrentLabel, CurrentDataTable, CurrentRow);
                }


                // Published even when the table is cleared to null.
                EventService.GetEvent<DataTableChangedEvent>().Publish(_currentDataTable);
            }
        }

        public int CurrentRow
        {
            get { return _currentRow; }
            set
            {
                // Setting the same row is a no-op; for example, going from row 3 to 4 applies row
                // 4's values to the label and then publishes 4.
                if (value != _currentRow)
                {
                    _currentRow = value;
                    DataMappingHelper.ApplyMappings(LabelService.CurrentLabel, CurrentDataTable, CurrentRow);
                    EventService.GetEvent<CurrentRowChangedEvent>().Publish(_currentRow);
                }
            }
        }

        private void OnLabelChanged(ILabel<ILayoutManager> label)
        {
            DataMappingHelper.ApplyMappings(LabelService.CurrentLabel, CurrentDataTable, CurrentRow);
        }

        private void OnDataMappingAddded(IDataMappable obj)
        {
            DataMappingHelper.ApplyMappings(LabelService.CurrentLabel, CurrentDataTable, CurrentRow);
        }


        /// <summary>
        /// A null column returns false; otherwise true, and removing the only column clears the
        /// whole table through the CurrentDataTable setter, which also unsubscribes and publishes
        /// the change.
        /// </summary>
        public bool RemoveColumnFromCurrentDataTable(DataColumn column)
        {
            if (column != null)
            {
                if (CurrentDataTable.Columns.Count == 1)
                {
                    // removing the last column will get rid of all the rows - so just set the datatable to null to not have to worry about it
                    CurrentDataTable = null;
                }
                else
                {
                    CurrentDataTable.Columns.Remove(column);
                }
                return true;
            }
            return false;
        }
    }
}
