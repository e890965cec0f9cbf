/*
 * Applies Wi-Fi settings and reports whether the configuration has completed.
 */
namespace DYMO.LabelAPI.Public.Interfaces
{
    public interface IWiFiConfigure
    {
        void Configure(WiFiConfigParameters parameters);
        bool ConfigurationComplete { get; }
    }
}
