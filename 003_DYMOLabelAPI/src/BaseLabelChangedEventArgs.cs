/*
 * Root type of the label change event arguments: each instance can wrap the event that caused it,
 * which forms a chain that ListOfInnerEventArgs flattens for handlers.
 */
using DYMO.LabelAPI.Interfaces;
using System;
using System.Collections.Generic;

namespace DYMO.LabelAPI
{
    public class BaseLabelChangedEventArgs : EventArgs
    {
        #region Construction
        internal BaseLabelChangedEventArgs(BaseLabelChangedEventArgs inner)
        {
            InnerEventArgs = inner;
        }
        #endregion

        #region Properties
        public BaseLabelChangedEventArgs InnerEventArgs { get; protected set; }

        public IEnumerable<BaseLabelChangedEventArgs> ListOfInnerEventArgs
        {
            get
            {
                // A new list is built on every read by walking outward from the immediate inner
                // event, leaving this one out; if A wraps B and B wraps C, A yields B then C.
                List<BaseLabelChangedEventArgs> innerArgs = new List<BaseLabelChangedEventArgs>();

                BaseLabelChangedEventArgs args = this.InnerEventArgs;
                while (args != null)
                {
                    innerArgs.Add(args);
                    args = args.InnerEventArgs;
                }

                return innerArgs;
            }
        }
        #endregion
    }
}
