/*
 * Keeps a die-cut paper description under its own type, built either empty or from an existing
 * description.
 */
using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    [NoCoverage]
    public class CustomPaper : DieCutPaperInfo
    {
        #region Constructors

        public CustomPaper()
        {
        }

        /// <summary>
        /// Passes every value of the source to the base constructor, including its driver-defined
        /// flag.
        /// </summary>
        public CustomPaper(DieCutPaperInfo dcli)
            : base(dcli.Name, dcli.Size, dcli.PrintableSize, dcli.PrintableOrigin, dcli.Offset, dcli.IsDriverDefined)
        {
        }

        #endregion
    }
}
