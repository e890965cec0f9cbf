/*
 * Owns the label being edited and its locked-layout flag, and places newly added label objects on
 * it. Replacing CurrentLabel runs inside an undo transaction and then publishes
 * CurrentLabelChangedEvent, which lets other services follow the new label. The undo service
 * restores labels through CommandForUndoService, whose setter routes back through that same
 * CurrentLabel setter. On non-continuous layouts, an added object is sized to half the layout
 * bounds and centred. It is then shifted diagonally until its origin no longer matches another
 * object's. Collaborating services are resolved lazily from the service locator.
 */
using System;
using System.Linq;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.CrossPlatform.Services.ServiceImplementations.UndoService;
using DYMO.LabelAPI.Helpers;
using DYMO.LabelAPI.Interfaces;
using DYMO.PrinterCommands;
using DYMO.CrossPlatform.Services.Resources;
using DYMO.LabelAPI;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
    [DYMOServiceExport(typeof(ILabelService))]
    public class LabelService : ILabelService, IDYMOService
    {
        private ILabel<ILayoutManager> _currentLabel;

        private IPrinterService _printerService;
        private IPrinterService PrinterService
        {
            get
            {
                if (_printerService == null)
                {
                    _printerService = ServiceLocator.Instance
                        .CreateServiceFromInterface<IPrinterService>().Value;
                }
                return _printerService;
            }
        }

        private IUndoService _undoService;
        private IUndoService UndoService
        {
            get
            {
                if (_undoService == null)
                {
                    _undoService = ServiceLocator.Instance
                        .CreateServiceFromInterface<IUndoService>().Value;
                }
                return _undoService;
            }
        }

        private IDYMOEventService _eventService;
        private IDYMOEventService EventService
        {
            get
            {
                if (_eventService == null)
                {
                    _eventService = ServiceLocator.Instance
                        .CreateServiceFromInterface<IDYMOEventService>().Value;
                }
                return _eventService;
            }
        }

        /// <summary>
        /// Unlike the services above, these cache the Lazy wrapper itself, so the service is
        /// created only when Value is read.
        /// </summary>
        private Lazy<IFileService> _fileService;
        private Lazy<IFileService> FileService
        {
            get
            {
                if (_fileService == null)
                {
                    _fileService = ServiceLocator.Instance
                    .CreateServiceFromInterface<IFileService>();
                }
                return _fileService;
            }
        }
        private Lazy<IConsumableService> _consumableService;
        private Lazy<IConsumableService> ConsumableService
        {
            get
            {
                if (_consumableService == null)
                {
                    _consumableService = ServiceLocator.Instance
                    .CreateServiceFromInterface<IConsumableService>();
                }
                return _consumableService;
            }
        }

        public ILabel<ILayoutManager> CurrentLabel
        {
            get { return _currentLabel; }
            set
            {
                var currentLabelChanged = false;
                // Only a different instance, or null replacing a label, counts as a change.
                // Assigning the current label again publishes nothing.
                if (value != null && value != _currentLabel)
                {
                    currentLabelChanged = true;
                }
                else if (value == null && _currentLabel != null)
                {
                    // curretLabel has to be set to null
                    currentLabelChanged = true;
                }

                if (currentLabelChanged)
                {
                    // The swap happens inside an undo transaction. The event is published after
                    // the transaction is disposed, so listeners run outside it.
                    using (UndoService.CreateTransaction(true))
                    {
                        DYMOLog.Info("Force a garbage collect");
                        GC.Collect();
                        _currentLabel = value;
                    }
                    EventService.GetEvent<CurrentLabelChangedEvent>().Publish(_currentLabel);
                }
            }
        }

        /// <summary>
        /// Needs CurrentLabel to be set; a null label fails when its LayoutManager is read.
        /// </summary>
        public void AddLabelObject(ILabelObject labelObject)
        {
            AddLabelObject(labelObject, this.CurrentLabel);
        }

        public void AddLabelObject(ILabelObject labelObject, ILabel<ILayoutManager> label)
        {
            // Continuous layouts place the object themselves, and no sizing or positioning is
            // applied.
            if (label.LayoutManager is IContinuousLayoutManager)
            {
                label.LayoutManager.AddLabelObject(labelObject);
            }
            else
            {
                var bounds = label.LayoutBounds;

                // for a storage label the layout bounds cover the full storage label, so use the editable bounds instead
                if (DowStorageLabelHelper.IsDowStorageLabel(label.LabelInfo.SKU))
                {
                    bounds = DowStorageLabelHelper.GetEditableLayoutBounds(label.Orientation);
                }

                IDynamicLayoutManager mgr = (IDynamicLayoutManager)label.LayoutManager;
                mgr.AddLabelObject(labelObject);
                // The object gets half the bounds' width and height, and the origin is offset from
                // the centre by half that size, which centres it. Example: bounds 200x100 with
                // centre (100,50) give size 100x50 and origin (50,25).
                var newPosition = bounds.Size * .5f;
                var point = bounds.Center;
                var newPoint = new DYMOPoint((point.X - ((newPosition.Width / 2))),
                                         (point.Y - (newPosition.Height / 2)));
                var original = (DYMOPoint)newPoint.Clone();
                // Shift steps are 7.5% of each bounds dimension. For 200x100 that is 15 and 7.5,
                // so the first retry is (65,32.5).
                float step = (bounds.Size.Width * .075f);
                float step1 = (bounds.Size.Height * .075f);
                int cnt = 0;
                // Only an exactly equal origin counts as a collision, and the search also sees the
                // object just added. Retries 1–3 move +1..+3 steps on both axes and retries 4–6
                // move -1..-3 on both. Retries 7–9 use -x,+y and retries 10–12 use +x,-y. After
                // twelve collisions it falls back to the centred point even if that is occupied.
                while (null != mgr.LabelObjects.FirstOrDefault(a => a.Layout.OriginLocation.Equals(newPoint)))
                {
                    if (cnt < 3)
                    {
                        int adjustment = cnt + 1;
                        newPoint = original + new DYMOPoint(step * adjustment, step1 * adjustment);
                    }
                    else if (cnt >= 3 && cnt < 6)
                    {
                        int adjustment = cnt - 2;
                        newPoint = original + new DYMOPoint(step * adjustment * -1, step1 * adjustment * -1);
                    }
                    else if (cnt >= 6 && cnt < 9)
                    {
                        int adjustment = cnt - 5;
                        newPoint = original + new DYMOPoint(step * adjustment * -1, step1 * adjustment);
                    }
                    else if (cnt >= 9 && cnt < 12)
                    {
                        int adjustment = cnt - 8;
                        newPoint = original + new DYMOPoint(step * adjustment, step1 * adjustment * -1);
                    }
                    else if (cnt == 12)
                    {
                        newPoint = original;
                        break;
                    }
                    cnt++;
                }
                // Resizes before moving, using the size computed above rather than the object's
                // own size.
                mgr.ReSize(labelObject, newPosition);
                mgr.Move(labelObject, newPoint);
            }
        }

        private bool _lockedLayout;

        /// <summary>
        /// Sets and gets whether or not the label layout is locked from editing
        /// </summary>
        public bool LockedLayout
        {
            get
            {
                return _lockedLayout;
            }
            set
            {
                if (value != _lockedLayout)
                {
                    _lockedLayout = value;
                    // Published only when the value actually changes.
                    EventService.GetEvent<CurrentLabelLockedLayoutChanged>().Publish(_lockedLayout);
                }
            }
        }

        private ILabel<ILayoutManager> GetLabelForUndo()
        {
            return CurrentLabel;
        }

        /// <summary>
        /// Any value that is not an ILabel&lt;ILayoutManager&gt; becomes null, which clears the
        /// current label. Either way the full CurrentLabel setter runs, with its undo transaction
        /// and change event.
        /// </summary>
        private void SetLabelForUndo(IDYMOCloneable label)
        {
            CurrentLabel = label as ILabel<ILayoutManager>;
        }

        UndoCommand _cmdForUndoService;
        public UndoCommand CommandForUndoService
        {
            get
            {
                // Created once; the undo service reads and restores the label through these
                // delegates under the fixed identifier.
                if (_cmdForUndoService == null)
                {
                    _cmdForUndoService = new UndoCommand
                    {
                        SetCurrentValue = SetLabelForUndo,
                        GetCurrentValue = GetLabelForUndo,
                        Identifier = "The Label"
                    };
                }
                return _cmdForUndoService;
            }
        }
    }
}
