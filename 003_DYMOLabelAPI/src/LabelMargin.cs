using System;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Describes the basis of a margin around a label
    /// </summary>
    public class LabelMargin : ILabelMargin
    {
        /// <summary>
        /// Create a new instance of a label margin object
        /// </summary>
        /// <param name="top">the top margin</param>
        /// <param name="bottom">the bottom margin</param>
        /// <param name="left">the left margin</param>
        /// <param name="right">the right margin</param>
        public LabelMargin(float top, float bottom, float left, float right)
        {
            // The margins use strip names: Leader is the left edge and Trailer is the right edge.
            this.Header = top;
            this.Footer = bottom;
            this.Leader = left;
            this.Trailer = right;
        }

        /// <summary>
        /// the top margin
        /// </summary>
        public float Header
        {
            get; protected set;
        }

        /// <summary>
        /// the bottom margin
        /// </summary>
        public float Footer
        {
            get; protected set;
        }

        /// <summary>
        /// the left margin
        /// </summary>
        public float Leader
        {
            get; protected set;
        }

        /// <summary>
        /// the right margin
        /// </summary>
        public float Trailer
        {
            get; protected set;
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            bool retVal = false;

            LabelMargin other = obj as LabelMargin;
            if (other != null)
            {
                if (this.Header.Equals(other.Header))
                {
                    if (this.Footer.Equals(other.Footer))
                    {
                        if (this.Leader.Equals(other.Leader))
                        {
                            if (this.Trailer.Equals(other.Trailer))
                            {
                                retVal = true;
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// GetHashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // This hash is built from the four margin values, so margins that compare equal hash alike.
            unchecked
            {
                int hash = 17;
                hash = (hash * 31) + this.Header.GetHashCode();
                hash = (hash * 31) + this.Footer.GetHashCode();
                hash = (hash * 31) + this.Leader.GetHashCode();
                hash = (hash * 31) + this.Trailer.GetHashCode();
                return hash;
            }
        }

      /// <summary>
      /// Clone
      /// </summary>
      /// <returns></returns>
      public object Clone()
      {
        return new LabelMargin(this.Header, this.Footer, this.Leader, this.Trailer);
      }
    }
}
