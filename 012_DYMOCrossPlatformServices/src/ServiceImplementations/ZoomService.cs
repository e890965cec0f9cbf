/*
 * Holds the zoom factor, rounds it and clamps it to a range, and saves it as the "ZoomFactor"
 * preference. It publishes ZoomChangedEvent whenever the value is set to something different.
 * Loading and incrementing both go through the ZoomLevel setter, so they get the same rounding,
 * clamping, saving and publishing.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using System;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
    /// <summary>
    /// Provides utilities for working with zoom
    /// </summary>
    [DYMOServiceExport(typeof(IZoomService))]
    public class ZoomService : IZoomService
    {
        private const string ZOOMFACTOR = "ZoomFactor";

        /// <summary>
        /// The allowed range is 0.1 to 4.0, and each step changes the zoom by 0.1.
        /// </summary>
        private double MAX_ZOOM = 4.0;
        private double MIN_ZOOM = .1;
        private double ZOOM_DELTA = .1;
        private double _zoomLevel = 1;
        private IApplicationPreferenceHelper _preferenceHelper;

        /// <summary>
        /// The Current Zoom Factor
        /// </summary>
        public double ZoomLevel
        {
            get { return _zoomLevel; }
            set
            {
                // The comparison uses the incoming value before rounding. For example, setting
                // 1.004 while at 1.0 passes the check, rounds to 1.0, and still saves and
                // publishes.
                if (_zoomLevel != value)
                {
                    // Rounding to two places keeps repeated 0.1 steps from drifting, so 1.0 plus
                    // 0.1 is stored as 1.1. Clamping happens after rounding: 4.05 becomes 4.0, and
                    // 0.05 becomes 0.1.
                    _zoomLevel = Math.Round(value, 2);

                    if (_zoomLevel < MIN_ZOOM)
                    {
                        _zoomLevel = MIN_ZOOM;
                    }

                    if (_zoomLevel > MAX_ZOOM)
                    {
                        _zoomLevel = MAX_ZOOM;
                    }

                    PreferenceHelper.AddOrUpdateValue<double>(ZOOMFACTOR, _zoomLevel);

                    // The event service is resolved again on every change rather than cached.
                    var eventService = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value;
                    eventService.GetEvent<ZoomChangedEvent>().Publish(_zoomLevel);
                }
            }
        }

        protected IApplicationPreferenceHelper PreferenceHelper
        {
            get
            {
                if (_preferenceHelper == null)
                {
                    _preferenceHelper = ServiceLocator.Instance.CreateTypeFromInterface<IApplicationPreferenceHelper>();
                }
                return _preferenceHelper;
            }
        }

        /// <summary>
        /// Loads current zoom level from preferences
        /// </summary>
        public void LoadZoomLevelFromPreference()
        {
            // The current level serves as the default. When no value is stored, the setter sees an
            // unchanged value and neither saves nor publishes.
            ZoomLevel = PreferenceHelper.GetValueOrDefault<double>(ZOOMFACTOR, _zoomLevel);
        }

        /// <summary>
        /// Increases or decreases the zoom level
        /// </summary>
        public void IncrementZoom(EZoomDirection zoomDirection)
        {
            // Any direction other than In zooms out. At 4.0, zooming in gives 4.1, which is
            // clamped back to 4.0. Because 4.1 differed from 4.0, the setter still saves and
            // publishes.
            if (zoomDirection == EZoomDirection.In)
            {
                ZoomLevel += ZOOM_DELTA;
            }
            else
            {
                ZoomLevel -= ZOOM_DELTA;
            }

        }
    }
}
