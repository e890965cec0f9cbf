/*
 * Holds two expand directions as a bindable model built on BasePropertyNotify: one for shape
 * expanders and one for image expanders, each starting at Right. Each setter stores the value and
 * passes the property's name to OnPropertyChanged on every assignment, even when the value is
 * unchanged. A handler delegate type and an EventArgs subclass that carries a property name are
 * declared alongside the model.
 */
using System;
using System.Windows.Controls;
using DYMO.WPFCommon.MVVM;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>
    /// Summary: Stores the expander settings
    /// </summary>
    public class ExpanderModel : BasePropertyNotify
    {
        #region "Delegate"
        public delegate void OnExpanderModelChangedHandler(object sender, OnExpanderModelChanged e);
        #endregion "Delegate"

        #region Variable Declaration
        ExpandDirection _setShapeExpanderDirection = ExpandDirection.Right;
        ExpandDirection _setImageExpanderDirection = ExpandDirection.Right;
        #endregion

        public ExpanderModel()
        {
        }

        #region Properties
        public ExpandDirection SetShapeExpanderDirection
        {
            get { return _setShapeExpanderDirection; }
            set
            {
                _setShapeExpanderDirection = value;
                OnPropertyChanged("SetShapeExpanderDirection");
            }
        }

        public ExpandDirection SetImageExpanderDirection
        {
            get { return _setImageExpanderDirection; }
            set
            {
                _setImageExpanderDirection = value;
                OnPropertyChanged("SetImageExpanderDirection");
            }
        }
        #endregion

    }

    public class OnExpanderModelChanged : EventArgs
    {
        public string propertyName { get; set; }

        /// <summary>
        /// Defaults the name to an empty string by chaining to the other constructor.
        /// </summary>
        public OnExpanderModelChanged()
            : this(string.Empty)
        {
        }

        public OnExpanderModelChanged(string _PropertyName)
        {
            this.propertyName = _PropertyName;
        }
    }
}
