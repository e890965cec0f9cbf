/*
 * Describes what is inserted in a printer as one of four kinds, and carries a LabelInfo only for
 * Some. Unknown, Empty and Invalid are shared instances created once at type initialization, while
 * Some builds a new object on each call. Compare against the three shared values by reference if
 * needed, but test InsertedKind to detect Some.
 */
namespace DYMO.CALROREX.Runtime
{
    using System;

    public class InsertedLabelInfo
    {
        /// <summary>
        /// Private, so instances come only from the three static properties and from Some.
        /// </summary>
        InsertedLabelInfo(InsertedLabelInfo.Kind kind, LabelInfo labelInfo)
        {
            _kind = kind;
            _labelInfo = labelInfo;
        }

        #region Members

        public enum Kind
        {
            Unknown,
            Empty,
            Invalid,
            Some
        }

        readonly Kind _kind;
        readonly LabelInfo _labelInfo;

        #endregion

        #region Properties

        public static InsertedLabelInfo Unknown { get { return _unknown; } }
        public static InsertedLabelInfo Empty { get { return _empty; } }
        public static InsertedLabelInfo Invalid { get { return _invalid; } }

        public static InsertedLabelInfo Some(LabelInfo labelInfo)
        {
            // labelInfo is not checked, so Some(null) gives a Some whose LabelInfo is null.
            return new InsertedLabelInfo(Kind.Some, labelInfo); 
        }

        public Kind InsertedKind { get { return _kind; } }

        public LabelInfo LabelInfo
        {
            get
            {
                if (_kind == Kind.Some)
                    return _labelInfo;

                // Thrown for Empty as well as for Unknown and Invalid, so check InsertedKind
                // before reading.
                throw new InvalidOperationException("InsertedLabelInfo is Unknown or Invalid");
            }
        }

        #endregion

        #region Initialization

        static readonly InsertedLabelInfo _unknown = new InsertedLabelInfo(Kind.Unknown, null);
        static readonly InsertedLabelInfo _empty = new InsertedLabelInfo(Kind.Empty, null);
        static readonly InsertedLabelInfo _invalid = new InsertedLabelInfo(Kind.Invalid, null);

        #endregion
    }
}
