/*
 * The help service contract covers the current view tokens and tip, read-only next and previous
 * tips, and a per-view reset. It also covers a per-tip opt-out, a show/hide/query trio for hints,
 * and a link lookup taking a label info and geoName.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.CrossPlatform.Services.Interfaces
{
    public interface IHelpService : IDYMOService
    {
        ViewTokens CurrentViewTokens { get; set; }
        HelpTipToken CurrentHelpTipToken { get; set; }
        void DoNotShowAgain(HelpTipToken token);
        HelpTipToken NextHelpTipToken { get; }
        HelpTipToken PreviousHelpTipToken { get; }

        void ResetHelpForView(ViewToken token);

        void DoShowHint(HintToken token);
        void DontShowHint(HintToken token);
        bool ShouldShowHint(HintToken token);

        string GetMatchedLink(ILabelInfo<IPaperInfo> labelInfo, string geoName);
    }
}
