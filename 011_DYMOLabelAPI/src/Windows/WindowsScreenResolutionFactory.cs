/*
 * Supplies screen resolution and OS facts on Windows and is registered as the override for
 * IScreenResolutionFactory. DPI values are read from the raw monitor DPI once and then cached.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;
using System;
using System.Runtime.CompilerServices;

namespace DYMO.LabelAPI.Windows
{
    [DYMOExport(typeof(IScreenResolutionFactory), true, Override = true)]
    public class WindowsScreenResolutionFactory : IScreenResolutionFactory
    {
        /// <summary>
        /// Static, so the first instance that asks computes the resolution and every instance
        /// shares it.
        /// </summary>
        private static IResolution _resolution;

        public IResolution ScreenResolution
        {
            get
            {
                if (_resolution == null)
                {
                    uint dpi_x, dpi_y;
                    ScreenExtensions.GetDpi(DpiType.Raw, out dpi_x, out dpi_y);

                    // Only the horizontal DPI is used, paired with the current display scale.
                    _resolution = new Resolution(dpi_x, (float)ScreenExtensions.GetScale());
                }

                return _resolution;
            }
        }

        public string Info
        {
            get { return "hello world"; }
        }

        public string ModelName
        {
            get { return "Windows"; }
        }

        private float _dpi;

        public float GetDPI()
        {
            // Zero marks a value not yet read, so a reported raw DPI of zero is queried again on
            // each call. Unlike ScreenResolution, this cache is per instance.
            if (_dpi == 0)
            {
                uint dpi_x, dpi_y;
                ScreenExtensions.GetDpi(DpiType.Raw, out dpi_x, out dpi_y);
                _dpi = dpi_x;
            }
            return _dpi;
        }

        public Version OSVersion
        {
            get { return Environment.OSVersion.Version; }
        }

        public string OSName
        {
            get { return "Windows"; }
        }
    }
}
