/*
 * Builds styled text for COM clients by appending blocks to a framework builder, then wraps the
 * result in a COM StyledText.
 */
using System.Runtime.InteropServices;

namespace DYMO.Label.Framework.Com
{
    [ComVisible(true)]
    [Guid("CB22ADF1-FCBB-49de-ACFC-7342126D7D22")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class StyledTextBuilder : IStyledTextBuilder
    {
        private readonly DYMO.Label.Framework.StyledTextBuilder _builder;

        public StyledTextBuilder()
        {
            _builder = new DYMO.Label.Framework.StyledTextBuilder();
        }

        public void AppendBlock(IStyledTextBlock block)
        {
            _builder.Append(block);
        }

        public void Append(string text, IFontInfo font, IColor textColor)
        {
            // Combines text, font and color into one new block before appending.
            _builder.Append(new StyledTextBlock(text, font, textColor));
        }

        /// <summary>
        /// Wraps the builder's current styled text; the COM StyledText copies its blocks at this
        /// point.
        /// </summary>
        public IStyledText ToStyledText()
        {
            return new StyledText(_builder.StyledText);
        }
    }
}
