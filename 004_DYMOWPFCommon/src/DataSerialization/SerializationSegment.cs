/*
 * Models one piece of a label text, the slice between startindx and endindx, whose value either
 * stays fixed or advances each time a serialized copy is produced. Variable segments step numeric
 * text as a long and left-pad it with zeros to the starting width. They step Latin-letter text
 * through the ConvertFromBase26/ConvertToBase26 extensions, keeping lower case, and leave other
 * text as it is, except that blank text becomes empty. IncrementFromCurrent moves on from the
 * stored CurrentValue, while IncrementFromInitial(times) jumps straight from originalValue; both
 * write the result back to CurrentValue. The internal setters change type, order, serialization
 * type and count directly on the backing fields, bypassing the checks and notifications of the
 * public setters.
 */
using System;
using System.Windows.Controls;
using DYMO.Common;
using DYMO.WPFCommon.MVVM;

namespace DYMO.WPFCommon.DataSerialization
{
    public class SerializationSegment : BasePropertyNotify, ICloneableT<SerializationSegment>, IEquatable<SerializationSegment>
    {
        private ESegmentType SegmentTypeProperty;
        private string CurrentValueProperty;
        private int _increment = 0;
        private ESerializationType SerializationTypeProperty;
        private int _order = 0;
        private int _SerializeOrder = 0;
        private int _RowOrder = 0;

        public int startindx{ get; set;}
        public int endindx { get; set; }
        public ESegmentType SegmentType
        {
            get { return SegmentTypeProperty; }
            set
            {
                // Only a real change acts: switching to Fixed forces Increment to 0, and switching
                // to any other type sets Increment to 1 only if it was 0, so a custom step
                // survives.
                if (value != SegmentTypeProperty)
                {
                    SegmentTypeProperty = value;
                    if (value == ESegmentType.Fixed)
                    {
                        if (Increment != 0)
                            Increment = 0;
                    }
                    else
                    {
                        if (Increment == 0)
                            Increment = 1;
                    }
                    OnPropertyChanged("SegmentType");
                }
            }
        }
        public string CurrentValue
        {
            get { return CurrentValueProperty; }
            set
            {
                // Unlike the other setters, this one raises no notification.
                CurrentValueProperty = value;
            }
        }

        public string originalValue { get; set; }
        public int Increment
        {
            get
            {
                return _increment;
            }
            set
            {
                if (value != _increment)
                {
                    _increment = value;
                    OnPropertyChanged("Increment");
                }
            }
        }
       
        private int _count = 1;
        public int Count
        {
            get
            {
                return _count;
            }
            set
            {
                if (value != _count)
                {
                    _count = value;
                    OnPropertyChanged("Count");
                }
            }
        }
       

        public ESerializationType SerializationType
        {
            get { return SerializationTypeProperty; }
        }

        public bool EnabledCount
        {
            get
            {
                // Sequential serialization always allows editing the count; otherwise only a
                // segment with serialize order 0 can edit it.
                if (SerializationType == ESerializationType.Sequential)
                    return true;
                else
                    return SerializeOrder == 0;
            }
        }

        public int Order
        {
            get
            {
                return _order;
            }
            set
            {
                if (_order != value)
                {
                    _order = value;
                    OnPropertyChanged("Order");
                }
            }
        }

        public int SerializeOrder
        {
            get
            {
                return _SerializeOrder;
            }
            set
            {
                if (_SerializeOrder != value)
                {
                    _SerializeOrder = value;
                    OnPropertyChanged("SerializeOrder");
                }
            }
        }

        public int RowOrder
        {
            get
            {
                return _RowOrder;
            }
            set
            {
                // Not notified, unlike Order and SerializeOrder.
                _RowOrder = value;
            }
        }

        public SerializationSegment()
        {
            // Every segment starts as Simultaneous; only SetSerializationType changes it, as there
            // is no public setter.
            SerializationTypeProperty = ESerializationType.Simultaneous;
        }

        public SerializationSegment(ESegmentType _SegmentType)
            : this()
        {
            SegmentType = _SegmentType;
        }

        public SerializationSegment(int _order, int _serializeorder, ESegmentType _SegmentType)
            : this(_SegmentType)
        {
            // SegmentType has already been applied by the chained constructor, which adjusts
            // Increment. A Fixed segment gets serialize order 7, the same value SetToFixedSegment
            // uses, whatever was passed; both writes go to the field and raise no notification.
            Order = _order;
            if (_SegmentType == ESegmentType.Fixed)
            {
                _SerializeOrder = 7;
            }
            else
            {
                _SerializeOrder = _serializeorder;
            }
        }


        /// <summary>
        /// Constructor initializing a segment with actual values
        /// </summary>
        /// <param name="text">String to be stored</param>
        /// <param name="stIndx">Start index</param>
        /// <param name="edIndx">End index</param>
        public SerializationSegment(string text, int stIndx, int edIndx, int ordernumber, int _serializeorder, ESegmentType _SegmentType, int roworder)
            : this(ordernumber, _serializeorder, _SegmentType)
        {
          
            this.originalValue = text;
            this.startindx = stIndx;
            this.endindx = edIndx;
            RowOrder = roworder;
            // Copies originalValue into CurrentValue so that stepping starts from the text just
            // stored.
            setCurrentValue();
            Increment = 1;
        }

        /// <summary>
        /// Steps one Increment from CurrentValue, not originalValue, and stores the result; unlike
        /// the methods below, it has no Fixed branch.
        /// </summary>
        public string IncrementFromInitial()
        {
            return this.IncrementFromString(this.Increment, this.CurrentValue);
        }

        /// <summary>
        /// Computes the value after times steps directly from originalValue: original "007" with
        /// Increment 2 and times 3 gives 7 + 6 = 13, padded to "013". The result also replaces
        /// CurrentValue; a Fixed segment returns CurrentValue unchanged.
        /// </summary>
        public string IncrementFromInitial(int times)
        {
            if (this.SegmentType == ESegmentType.Fixed)
            {
                return this.CurrentValue;
            }
            else
            {
                int increase = times * this.Increment;
                return this.IncrementFromString(increase, this.originalValue);
            }
        }
        /// <summary>
        /// Advances one step from CurrentValue and stores it, so repeated calls walk the sequence,
        /// for example "09", "10", "11".
        /// </summary>
        public string IncrementFromCurrent()
        {
            if (this.SegmentType == ESegmentType.Fixed)
            {
                return this.CurrentValue;
            }
            return this.IncrementFromString(this.Increment,this.CurrentValue);
           
        }

        private string IncrementFromString(int increase, string startValue)
        {
            string retVal = startValue;
            // The numeric and alphabetic tests look at CurrentValue, but parsing uses startValue;
            // the two differ when called from IncrementFromInitial(times). A number that is not
            // a whole number, such as "9.99", stays unchanged like other text.
            long asNumber;
            if (Tools.IsNumeric(CurrentValue) && long.TryParse(startValue, out asNumber))
            {
                // Padding only widens: "0099" plus 1 gives "0100", while "99" plus 1 gives "100"
                // because nothing is trimmed.
                asNumber += increase;
                retVal = asNumber.ToString();
                while (retVal.Length < startValue.Length)
                {
                    retVal = "0" + retVal;
                }
            }
            else
            {
                if (Tools.IsLatinAlpha(CurrentValue.ToUpper()))
                {
                    long asAlpha = startValue.ConvertFromBase26();
                    asAlpha += (long)increase;
                    retVal = asAlpha.ConvertToBase26();
                    // Only lower-case start text is lowered; otherwise the conversion's output is
                    // returned as it is.
                    if (Tools.IsLowerCase(startValue))
                    {
                        retVal = retVal.ToLower();
                    }
                }
                else
                {
                    // Blank text becomes empty; any other text that is neither numeric nor letters
                    // is returned unchanged.
                    if (string.IsNullOrEmpty(CurrentValue.Trim()))
                    {
                        retVal = "";
                    }
                }

            }
            

            // Every path writes back to CurrentValue, including the ones that leave the value
            // unchanged.
            CurrentValue = retVal;
            return retVal;
        }

        internal void setCurrentValue()
        {
                CurrentValue = originalValue;
        }


        /// <summary>
        /// Copies through the public setters, so Count, Order and SerializeOrder notify on the
        /// clone. SegmentType is assigned last, and its setter may adjust the Increment just copied
        /// when the type differs from the new instance's default. SerializationType is not copied,
        /// so the clone is Simultaneous.
        /// </summary>
        public SerializationSegment Clone() { return new SerializationSegment() { startindx = this.startindx, endindx = this.endindx, CurrentValue = this.CurrentValue, originalValue = this.originalValue, Increment = this.Increment, Count = this.Count, Order = this.Order, RowOrder = this.RowOrder, SerializeOrder = this.SerializeOrder, SegmentType = this.SegmentType }; }

        /// <summary>
        /// Compares only the original value, step, count, order and row; type, indices and current
        /// value are ignored.
        /// </summary>
        public bool Equals(SerializationSegment other)
        {
            // A null other throws NullReferenceException, since its fields are read without a
            // check.
            if (originalValue != other.originalValue) return false;
            if (Increment != other.Increment) return false;
            if (Count != other.Count) return false;
            if (Order != other.Order) return false;
            if (RowOrder != other.RowOrder) return false;
            return true;
        }

        internal void SetValues(int sIndx, int eIndx, string content)
        {
            // Does not touch CurrentValue; call setCurrentValue afterwards to restart from the new
            // content.
            startindx = sIndx;
            endindx = eIndx;
            originalValue = content;

        }

        internal void SetToFixedSegment()
        {
            // Writes the type field directly, skipping the SegmentType setter and its
            // notification; only Increment notifies.
            SegmentTypeProperty = ESegmentType.Fixed;
            this._SerializeOrder = 7;
            Increment = 0;
        }

        internal void setSerializationOrder(int serOrder)
        {
            _SerializeOrder = serOrder;
        }

        internal void SetToVariableSegment(int serializationOrder) {
            
            // Like SetToFixedSegment, this bypasses the SegmentType setter; Increment is reset to
            // 1 even if a custom step was set.
            SegmentTypeProperty = ESegmentType.Variable;
            Increment = 1;
            setSerializationOrder(serializationOrder);
        }
        internal  void SetSerializationType(ESerializationType _serializationType)
        {
            SerializationTypeProperty = _serializationType;
            // Notifies EnabledCount because its result depends on the serialization type.
            OnPropertyChanged("EnabledCount");
        }

        internal void SetCount(int newCount)
        {
            // Notifies even when the count is unchanged, unlike the Count setter.
            _count = newCount;
            OnPropertyChanged("Count");
        }
    }
}
