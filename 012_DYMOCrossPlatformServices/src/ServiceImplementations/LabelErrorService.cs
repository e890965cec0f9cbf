using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
	[DYMOServiceExport(typeof(ILabelErrorService))]
	public class LabelErrorService : ILabelErrorService
	{
		private readonly object _lockObject = new object();
		/// <summary>
		/// The flag is read by the background loop. Clearing it ends the loop after its current
		/// pass.
		/// </summary>
		private bool _shouldScan = false;
		private ILabel<ILayoutManager> _lastScannedLabel;
		private object _eventTicket;
		private IDataService _dataService;
		private ILabelService _labelService;
		private IDYMOEventService _eventService;
		private IDataMappingHelper _dataMappingHelper;
		private List<LabelObjectError> _lastErrorSet;

		private IDataService DataService =>
			_dataService ?? (_dataService =
				ServiceLocator.Instance.CreateServiceFromInterface<IDataService>().Value);

		private ILabelService LabelService =>
			_labelService ?? (_labelService =
				ServiceLocator.Instance.CreateServiceFromInterface<ILabelService>().Value);

		private IDYMOEventService EventService =>
			_eventService ?? (_eventService =
				ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value);

		/// <summary>
		/// Gets an IDataMappingHelper to resolve the relationship between the current label and the current datatable source.
		/// </summary>
		public IDataMappingHelper DataMappingHelper =>
			_dataMappingHelper ?? (_dataMappingHelper =
				ServiceLocator.Instance.CreateTypeFromInterface<IDataMappingHelper>());

		public List<LabelObjectError> LastErrorSet
		{
			get
			{
				if (_lastErrorSet == null)
				{
					_lastErrorSet = new List<LabelObjectError>();
				}
				return _lastErrorSet;
			}
			private set
			{
				_lastErrorSet = value;
			}
		}

		public void StartScanning()
		{
			_shouldScan = true;
			// The loop starts before the subscription, so the first scan can run before data table
			// changes are being observed.
			ScanLoop();
			// a datatable change forces the next scan to run again.
			_eventTicket = EventService.GetEvent<DataTableChangedEvent>().Subscribe(dt =>
				{
					lock (_lockObject)
					{
						// Forgetting the last scanned label makes the loop treat the current label
						// as new and rescan it against the new rows.
						_lastScannedLabel = null;
					}
				});
		}

		public void StopScanning()
		{
			_shouldScan = false;
			EventService.GetEvent<DataTableChangedEvent>().Unsubscribe(_eventTicket);
			_eventTicket = null;
			lock (_lockObject)
			{
				_lastScannedLabel = null;
			}
		}

		#region Scanning Implementation
		private void ScanLoop()
		{
			Task.Run(async () =>
			{
				while (_shouldScan)
				{
					ILabel<ILayoutManager> workingCopy = null;
					try
					{
						var isNew = false;
						// Scanning works on a clone, so edits to the live label during a scan do
						// not change what is validated.
						workingCopy = LabelService.CurrentLabel == null ? null : LabelService.CurrentLabel.Clone() as ILabel<ILayoutManager>;
						lock (_lockObject)
						{
							if (workingCopy != null)
							{
								// Equality with the last scanned clone decides whether a rescan is
								// needed. Unchanged labels are only polled every 250 ms.
								isNew = _lastScannedLabel == null || !workingCopy.Equals(_lastScannedLabel);
							}
						}
						if (isNew)
						{
							_lastScannedLabel = workingCopy;
							await ScanForErrors();
						}
						else
						{
							await Task.Delay(250);
						}
					}
					catch (NullReferenceException)
					{
						// a little sloppy, but there was no faster way with lower overhead to resolve the threading problem here.
						// the current label may be nulled out in the middle of a scan, so we just try again.
					}
					finally
					{
						workingCopy = null;
					}
				}
			});
		}


		/// <summary>
		/// Takes most recent snapshot of label and tries to find error conditions in whichever 
		/// labelObjects are mapped against a data source.  IF there are no labelObjects mapped against the current
		/// datatable, we set the build errors based on most recent routine.
		/// </summary>
		private async Task ScanForErrors()
		{
			if (_lastScannedLabel == null) return;
			var errorList = new List<LabelObjectError>();
			string mappedLabelObjectName = string.Empty;
			// Per-row checks run only when a table with at least one row is loaded. Otherwise
			// every object is checked once with row 0.
			if (DataService.CurrentDataTable != null && DataService.CurrentDataTable.Rows.Count > 0)
			{
				mappedLabelObjectName = DataMappingHelper.GetMappedLabelObjectName(DataService.CurrentDataTable);

				var mappingLabelCloned = _lastScannedLabel.Clone() as ILabel<ILayoutManager>;
				var labelObject =
					mappingLabelCloned.LayoutManager.LabelObjects.FirstOrDefault(lo => lo.Name == mappedLabelObjectName);
				for (var i = 0; i < DataService.CurrentDataTable.Rows.Count; i++)
				{
					// Each row's values are applied to the same cloned label, and the bound object
					// is checked after every application. A failing row is recorded with its
					// zero-based index.
					DataMappingHelper.ApplyMappings(mappingLabelCloned, DataService.CurrentDataTable, i);
					// This throws when no object has the mapped name. The loop's
					// NullReferenceException handler then retries on the next pass.
					if (!labelObject.IsValidRender)
					{
						errorList.Add(new LabelObjectError(mappedLabelObjectName, i));
					}
				}
				//cleanup
				mappingLabelCloned.LayoutManager.RemoveAll();
				mappingLabelCloned = null;
			}
			// The mapped object is skipped here because it was already checked per row. Other
			// objects report errors against row 0.
			await ValidateLabelObjectContainErrors(_lastScannedLabel, errorList, mappedLabelObjectName, 0);
			LastErrorSet = errorList;
			EventService.GetEvent<LabelErrorsChangedEvent>().Publish(errorList);
		}

		private async Task ValidateLabelObjectContainErrors(ILabel<ILayoutManager> label, IList<LabelObjectError> errorList,
			string mappedLabelObjectName, int errorInt)
		{
			foreach (var labelObject in label.LayoutManager.LabelObjects)
			{
				if (labelObject.Name != mappedLabelObjectName)
				{
					var barcodeObject = labelObject as IBarcodeObject;
					// Barcodes without a resolution hint get one before validation, so their
					// render check has a hint to work with.
					if (barcodeObject != null && barcodeObject.ResolutionHint == null)
					{
						BarcodeHelper.UpdateResolutionHint(barcodeObject, null);
					}

					if (!labelObject.IsValidRender)
					{
						errorList.Add(new LabelObjectError(labelObject.Name, errorInt));
					}
				}

			}
		}

		#endregion
	}
	/// <summary>
	/// Names a label object that failed to render and the zero-based data row it failed on. Row 0
	/// is used for unbound objects.
	/// </summary>
	public class LabelObjectError
	{
		public string LabelObjectName { get; set; }
		public int ErrorRowNumber { get; set; }

		public LabelObjectError(string name, int row)
		{
			LabelObjectName = name;
			ErrorRowNumber = row;
		}
	}
}
