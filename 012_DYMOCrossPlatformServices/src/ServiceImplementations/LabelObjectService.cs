/*
 * Tracks which label objects are selected and which kinds of label object can be created. The
 * selection lives in CurrentLabelObjects. Its setter attaches a handler to the collection's own
 * change notifications. On the first assignment only, it also subscribes OnLabelChanged to
 * CurrentLabelChangedEvent, so label switches are followed only after something has assigned the
 * selection once. Replacing the collection and editing it in place both publish
 * CurrentLabelObjectsChangedEvent and ask DYMOCommandManager to requery commands. When the label
 * changes, OnLabelChanged rebuilds the selection by name and assigns it back through the setter.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Helpers;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
    [DYMOServiceExport(typeof(ILabelObjectService))]
    public class LabelObjectService : ILabelObjectService, IDYMOService
    {
        /// <summary>
        /// When true, replacing CurrentLabelObjects through the setter does not publish
        /// CurrentLabelObjectsChangedEvent. In-place edits still publish through the collection
        /// handler.
        /// </summary>
        private bool _isFromLabelObjectProperties;

        private EnumerableCollection<ILabelObject> _currentLabelObjects;

        public EnumerableCollection<ILabelObject> CurrentLabelObjects
        {
            get
            {
                if (_currentLabelObjects == null)
                {
                    _currentLabelObjects = new EnumerableCollection<ILabelObject>();
                    // A collection created here already has the change handler attached, so an Add
                    // or Clear on it publishes at once.
                    CollectionSubscibeToEvents();
                }
                return _currentLabelObjects;
            }
            set
            {
                // Runs once per service instance. OnLabelChanged is hooked to
                // CurrentLabelChangedEvent only here, never from the getter.
                if (!Subscribed)
                {
                    SubscribeToEvents();
                    Subscribed = true;
                }

                // The getter never returns null, so this always detaches the handler from the
                // current collection. If the field was null, the getter first creates and attaches
                // a fresh collection.
                if (CurrentLabelObjects != null)
                {
                    CollectionUnsubscribeToEvents();
                }

                var changedObjects = false;

                // A non-null value that Equals reports as different counts as a change, and so
                // does null. A value Equals reports as equal but with a different reference also
                // counts as a change. Only the very same instance is no change, and then the
                // handler detached above is reattached.
                if (value != null && (!value.Equals(CurrentLabelObjects)))
                {
                    changedObjects = true;
                }
                else if (value == null && CurrentLabelObjects != null)
                {
                    changedObjects = true;
                }
                else if (value != CurrentLabelObjects)
                {
                    // This will happen when new objects added to the collection
                    CollectionUnsubscribeToEvents();
                    changedObjects = true;
                }
                else
                {
                    changedObjects = false;
                    CollectionSubscibeToEvents();
                }

                if (changedObjects)
                {
                    // Assigning null leaves the field null, so the next read of
                    // CurrentLabelObjects builds a new empty collection with its handler attached.
                    _currentLabelObjects = value;

                    if (value != null)
                    {
                        // Only the new collection gets the handler; the old one was detached
                        // above, so edits to it no longer publish.
                        CollectionSubscibeToEvents();
                    }

                    if (!_isFromLabelObjectProperties)
                    {
                        // Publishes the new collection, or null, unless
                        // SetIsFromLabelObjectProperties has set the flag.
                        EventService.GetEvent<CurrentLabelObjectsChangedEvent>().Publish(value);
                    }

                    // need to refresh toolbar
                    DYMOCommandManager.Instance.InvalidateRequerySuggested();
                }
            }
        }

        private EnumerableCollection<ILabelObjectCapabilities> _potentialLabelObjects;

        public EnumerableCollection<ILabelObjectCapabilities> PotentialLabelObjects
        {
            get
            {
                if (_potentialLabelObjects == null)
                {
                    // Built once on first read from the capability metadata of every ILabelObject
                    // export the service locator yields, sorted by OrderIndex ascending. Later
                    // reads return the same collection.
                    _potentialLabelObjects =
                        new EnumerableCollection<ILabelObjectCapabilities>(
                            ServiceLocator
                                .Instance
                                .CreateMany<ILabelObject, ILabelObjectCapabilities>()
                                .Select(p => p.Metadata)
                                .OrderBy(o => o.OrderIndex)
                            );
                }
                return _potentialLabelObjects;
            }
        }

        #region IService Implementation
        /// <summary>
        /// Guards the one-time subscription to CurrentLabelChangedEvent that the
        /// CurrentLabelObjects setter makes.
        /// </summary>
        private bool Subscribed { get; set; }

        private void CollectionSubscibeToEvents()
        {
            CurrentLabelObjects.CollectionChanged += CurrentLabelObjects_CollectionChanged;
        }

        private void CollectionUnsubscribeToEvents()
        {
            CurrentLabelObjects.CollectionChanged -= CurrentLabelObjects_CollectionChanged;
        }

        /// <summary>
        /// Runs on any add, remove or clear of the attached collection and always publishes,
        /// whatever _isFromLabelObjectProperties says.
        /// </summary>
        void CurrentLabelObjects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            EventService.GetEvent<CurrentLabelObjectsChangedEvent>().Publish(CurrentLabelObjects);
            DYMOCommandManager.Instance.InvalidateRequerySuggested();
        }

        private void SubscribeToEvents()
        {
            EventService.GetEvent<CurrentLabelChangedEvent>().Subscribe(OnLabelChanged);
        }

        /// <summary>
        /// Keeps the selected objects that still exist by name in the new label, in the old
        /// selection's order, using the new label's instances. Example: selection A,B with new
        /// objects B,C gives B. Selection A with new objects C,D matches nothing, so the first
        /// object, C, is selected.
        /// </summary>
        private void OnLabelChanged(ILabel<ILayoutManager> label)
        {
            // A null label empties the existing collection in place, and its change handler
            // publishes the cleared selection.
            if (null == label) { CurrentLabelObjects.Clear(); return; }
            // Objects whose names DowStorageLabelHelper recognises are left out, so they can
            // neither stay selected nor become the fallback. A label without a layout manager
            // yields null here and ends with an empty selection.
            var currentLabelObjects = label?.LayoutManager?.LabelObjects?.Where(a => !DowStorageLabelHelper.IsDowStorageLabel(a.Name)).ToList();
            var newCurrentObjects = new EnumerableCollection<ILabelObject>();
            foreach (var curCurrentObj in CurrentLabelObjects)
            {
                string currentName = curCurrentObj.Name;
                var matchNameCurrentObj = currentLabelObjects?.FirstOrDefault(a => a.Name == currentName);
                if (null != matchNameCurrentObj)
                {
                    newCurrentObjects.Add(matchNameCurrentObj);
                }
            }
            if (newCurrentObjects.Count == 0 && currentLabelObjects?.Count > 0)
            {
                newCurrentObjects.Add(currentLabelObjects.First());
            }
            // Assigning through the setter swaps the handler onto the new collection and
            // publishes, subject to _isFromLabelObjectProperties.
            CurrentLabelObjects = newCurrentObjects;

        }

        #endregion

        #region IService implementations

        private ILabelService _labelService;
        protected ILabelService LabelService
        {
            get
            {
                if (_labelService == null)
                {
                    _labelService = ServiceLocator.Instance
                        .CreateServiceFromInterface<ILabelService>().Value;
                }
                return _labelService;
            }
        }

        /// <summary>
        /// Resolved from the service locator on first use and reused for the life of this service.
        /// </summary>
        IDYMOEventService _eventService;
        protected IDYMOEventService EventService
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

        #endregion
        /// <summary>
        /// The flag stays as set until this is called again; nothing else in this class resets it.
        /// </summary>
        public void SetIsFromLabelObjectProperties(bool isFromLabelObjectProperties)
        {
            _isFromLabelObjectProperties = isFromLabelObjectProperties;
        }
    }
}
