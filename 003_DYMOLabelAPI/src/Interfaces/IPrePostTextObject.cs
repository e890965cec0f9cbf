/*
 * Text object contract that adds prefix and postfix strings, and exposes each one as a text span.
 */
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.LabelAPI.Interfaces
{
    public interface IPrePostTextObject : ITextObject
    {
        string Prefix { get; set; }
        TextSpan PrefixSpan { get; }

        string Postfix { get; set; }
        TextSpan PostfixSpan { get; }

        void SetPrePostFromSpans();
    }
}
