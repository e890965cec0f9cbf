using DYMO.Common;
using System;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// A mutable instance of <see cref="StyledText"/>.
    /// </summary>
    public class StyledTextBuilder : MutableAttributedString<TextStyle>
    {
        #region Constructors

        /// <summary>
        /// See <see cref="AttributedString{TAttributes}.AttributedString()"/>
        /// </summary>
        public StyledTextBuilder()
            : base()
        {
        }

        /// <summary>
        /// See <see cref="AttributedString{TAttributes}.AttributedString(string, TAttributes)"/>
        /// </summary>
        public StyledTextBuilder(string str, TextStyle attributes)
            : base(str, attributes)
        {
        }

        /// <summary>
        /// See <see cref="AttributedString{TAttributes}.AttributedString(IAttributedString{TAttributes},Range)"/>
        /// </summary>
        public StyledTextBuilder(IAttributedString<TextStyle> attributedString, Range range)
            : base(attributedString, range)
        {
        }

        /// <summary>
        /// See <see cref="AttributedString{TAttributes}.AttributedString(IAttributedString{TAttributes},int,int)"/>
        /// </summary>
        public StyledTextBuilder(IAttributedString<TextStyle> attributedString, int index, int count)
            : base(attributedString, index, count)
        {
        }

        /// <summary>
        /// See <see cref="AttributedString{TAttributes}.AttributedString(IAttributedString{TAttributes})"/>
        /// </summary>
        public StyledTextBuilder(IAttributedString<TextStyle> attributedString)
            : base(attributedString)
        {
        }

        #endregion

        /// <summary>
        /// Create an immutable styled text instance that is a copy of this builder.
        /// </summary>
        public StyledText StyledText { get { return new StyledText(this); } }
    }
}
