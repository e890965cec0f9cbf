/*
 * Base event data for content changes on one label object, carrying the object, an optional inner
 * event and an optional property name; only PropertyName stays publicly settable afterwards.
 */
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    public class LabelObjectContentChangedEventArgs : BaseLabelChangedEventArgs
    {
        #region Construction
        public LabelObjectContentChangedEventArgs(ILabelObject labelObject, BaseLabelChangedEventArgs inner = null, string propertyName=null)
            : base(inner)
        {
            LabelObject = labelObject;
            PropertyName = propertyName;
        }
        #endregion

        #region Properties
        public ILabelObject LabelObject { get; private set; }

        public string PropertyName { get; set; }
        #endregion
    }
}
