/*
 * When status polling happens; None is zero, so a default value means no polling.
 */
namespace DYMO.LabelAPI.Public.Interfaces
{
    public enum EPollingMode
    {
        None = 0,
        DuringPrinting,
        BetweenPages,
        AfterPrinting
    }
}
