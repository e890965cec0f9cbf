/*
 * Supplies the screen resolution, built on first read from the DPI and scale reported by
 * IScreenDPIHelper, then cached and logged. The export is a singleton, so all callers share the
 * cached value.
 */
namespace DYMO.LabelAPI.Helpers
{
    using DYMO.LabelAPI.Interfaces;
    using DYMO.CrossPlatform.Common.ServiceLocator;
    using DYMO.CrossPlatform.Common;

    /// <summary>
    /// Class is used to encapsulate all native install implementation of ScreenResolutionFactory.
    /// </summary>
    [DYMOExport(typeof(IScreenResolutionFactory), isSingleton: true)]
    public class ScreenResolutionFactory : IScreenResolutionFactory
    {
        private IResolution _resolution;

        public virtual IResolution ScreenResolution
        {
            get
            {
                // The helper is created and queried only while the cache is empty, so any later
                // change in DPI or scale is not picked up.
                if (_resolution == null)
                {
                    var screenDpiHelper = ServiceLocator.Instance.CreateTypeFromInterface<IScreenDPIHelper>();

                    float screenDpi = screenDpiHelper.GetScreenDPI();
                    var screenScale = screenDpiHelper.GetScreenScale();

                    _resolution = new Resolution(screenDpi, screenScale);

                    DYMOLog.Info($"SCREEN RESOLUTION dpi:{screenDpi} scale:{screenScale}");
                }

                return _resolution;
            }
        }
    }
}
