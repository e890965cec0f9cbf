/*
 * Tracks which label applications exist, which of them suit the paper currently loaded and which
 * one is active. The full list is built once from the service locator, sorted by Order. The
 * allowable list is derived from it on demand for the current paper. Whenever the consumable
 * changes, that list is reset to null, and the reset publishes a change event. Other services are
 * resolved lazily on first use. Changing the current application disposes the previous one if it
 * was ever created, then publishes the new one.
 */
using System;
using System.Linq;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.CrossPlatform.Services.ServiceImplementations.LabelApplicationService
{
  [DYMOServiceExport(typeof(ILabelApplicationService))]
  public class LabelApplicationService : ILabelApplicationService
  {
    #region services

    private ILabelService _labelService;
    private ILabelService LabelService
    {
      get
      {
        if (_labelService == null)
        {
          _labelService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelService>().Value;
        }
        return _labelService;
      }
    }

    private IUndoService _undoService;
    private IUndoService UndoService
    {
      get
      {
        if (_undoService == null)
        {
          _undoService = ServiceLocator.Instance.CreateServiceFromInterface<IUndoService>().Value;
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
          _eventService = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value;
        }
        return _eventService;
      }
    }

    private IConsumableService _consumableService;
    private IConsumableService ConsumableService
    {
      get
      {
        if (_consumableService == null)
        {
          _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<IConsumableService>().Value;
          // The subscription is made here, the first time the consumable service is needed, so
          // paper changes are watched only once something such as AllowableApplications has read
          // it. It runs in the Preview phase, ahead of Normal subscribers, and "ConsumableService"
          // replaces the caller member name in the subscriber's CallerInfo. The event holds this
          // service only weakly.
          EventService.GetEvent<ConsumableChangedEvent>().Subscribe(HandlePaperChange, EDYMOEventType.Preview, "ConsumableService");
        }
        return _consumableService;
      }
    }

    void HandlePaperChange(ILabelInfo<IPaperInfo> labelInfo)
    {
      // Going through the setter clears the cache and publishes the change; the next read
      // recomputes the list for the new paper.
      AllowableApplications = null;
    }

    #endregion
    #region AllLabelApplications
    EnumerableCollection<Lazy<ILabelApplication, ILabelApplicationCapabilities>> _labelApps;
    public EnumerableCollection<Lazy<ILabelApplication, ILabelApplicationCapabilities>> AllLabelApplications
    {
      get
      {
        // Built once and never refreshed; OrderBy sorts ascending, so Order 1 comes before Order
        // 2.
        if (_labelApps == null)
        {
          _labelApps = new EnumerableCollection<Lazy<ILabelApplication, ILabelApplicationCapabilities>>();
          foreach (Lazy<ILabelApplication, ILabelApplicationCapabilities> p in
                            ServiceLocator.Instance.CreateMany<ILabelApplication, ILabelApplicationCapabilities>().OrderBy(p => p.Metadata.Order))
          {
            _labelApps.Add(p);
          }
        }
        return _labelApps;
      }
    }

    #endregion

    #region AllowableApplications
    //applications that are allowable to the current paper
    EnumerableCollection<Lazy<ILabelApplication, ILabelApplicationCapabilities>> _allowableApps;

    public EnumerableCollection<Lazy<ILabelApplication, ILabelApplicationCapabilities>> AllowableApplications
    {
      get
      {
        // A null result is not cached, so while no label info is current the check repeats on
        // every read.
        if (_allowableApps == null && ConsumableService.CurrentLabelInfo != null)
        {
          IPaperInfo currentPaper = ConsumableService.CurrentLabelInfo.PaperInfo;
          _allowableApps = GetApplicationsForPaper(currentPaper);
        }
        return _allowableApps;
      }
      private set
      {
        _allowableApps = value;
        // Published on every assignment, including the reset to null.
        EventService.GetEvent<AllowableLabelApplictionsChangedEvent>().Publish("bogus string");
      }
    }

    #endregion

    #region CurrentLabelApplication

    Lazy<ILabelApplication, ILabelApplicationCapabilities> _currentApp;

    public Lazy<ILabelApplication, ILabelApplicationCapabilities> CurrentLabelApplication
    {
      get
      {
        return _currentApp;
      }
      set
      {
        // Only an application whose Value was already created is disposed, so an unused Lazy is
        // not instantiated just to dispose it.
        if (_currentApp != null && _currentApp.IsValueCreated)
        {
          _currentApp.Value.Dispose();
          _currentApp = null;
        }

        _currentApp = value;
        // Published even when the new value is null.
        EventService.GetEvent<LabelApplicationChangedEvent>().Publish(_currentApp);
      }
    }

    #endregion

    #region DefaultLabelApplication

    public Lazy<ILabelApplication, ILabelApplicationCapabilities> DefaultLabelApplication
    {
      get
      {
        // Null when no exported application is named "Simple".
        return AllLabelApplications.Where(p => p.Metadata.LabelApplicationName.Equals("Simple")).FirstOrDefault();
      }
    }

    #endregion

    #region GetApplicationsForPaper
    public EnumerableCollection<Lazy<ILabelApplication, ILabelApplicationCapabilities>> GetApplicationsForPaper(IPaperInfo paperInfo)
    {
      var results = new EnumerableCollection<Lazy<ILabelApplication, ILabelApplicationCapabilities>>();
      foreach (Lazy<ILabelApplication, ILabelApplicationCapabilities> app in AllLabelApplications)
      {
        // A die-cut paper is matched only by apps with SupportsDieCutPaper, and a continuous one
        // only by apps with SupportsContinuousPaper. A paper implementing both interfaces matches
        // either flag. A null paper matches nothing and gives an empty list. The Order sort of
        // AllLabelApplications is kept.
        if ((paperInfo is IDieCutPaperInfo && app.Metadata.SupportsDieCutPaper) ||
            (paperInfo is IContinuousPaperInfo && app.Metadata.SupportsContinuousPaper))
        {
          results.Add(app);
        }
      }
      return results;
    }
    #endregion

    #region CurrentManageContactViewModel
    object _currentManageContactViewModel;

    public object CurrentManageContactViewModel
    {
      get { return _currentManageContactViewModel; }
      set { _currentManageContactViewModel = value; }
    }
    #endregion

  }
}
