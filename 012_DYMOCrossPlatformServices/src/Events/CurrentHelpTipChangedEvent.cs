using DYMO.CrossPlatform.Services.ServiceImplementations;

namespace DYMO.CrossPlatform.Services.Events
{
    public class CurrentHelpTipChangedEvent : ServiceImplementations.EventService.DYMOEvent<HelpTipBundle>
    {
    }

    /// <summary>
    /// Wraps up the message and some indices for useful indicator to display
    /// </summary>
    public class HelpTipBundle
    {
        /// <summary>
        /// No range check is made. tipIndex and tipCount are stored as given, so callers must keep
        /// the index within the count.
        /// </summary>
        public HelpTipBundle(HelpTipToken token, int tipIndex, int tipCount)
        {
            this.HelpTipToken = token;
            this.TipIndex = tipIndex;
            this.TipCount = tipCount;
        }

        public HelpTipToken HelpTipToken { get; private set; }
        public int TipIndex { get; private set; }
        public int TipCount { get; private set; }

    }
}
