/*
 * Holds one label value as a DataString and lets it be bound to data-table columns, raising
 * notifications when it changes. Setting Value raises the IsValid change, then DataHolderChanged,
 * then the Value change, and the mapping methods either go through that setter or raise the events
 * themselves. A plain value becomes mappable by being wrapped in a MultiDataString, whose items
 * then hold the plain text next to column mappings; removing mappings takes them back out of that
 * list. Cloning and XML serialization are left to subclasses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    public abstract class MappableValueDataHolder : BasePropertyNotify, IDataHolder, IDYMOCloneable, IDYMOXMLSerializable, IDataMappable
    {
        private DataString _value = new DataString();

        public event EventHandler<string> DataHolderChanged;
        public event EventHandler DataMappingChanged;

        public abstract Object Clone();
        public abstract void Serialize(XmlWriter writer);
        public abstract void Deserialize(XmlReader reader);

        public DataString Value
        {
            get { return _value; }
            set
            {
                _value = value;

                OnPropertyChanged("IsValid");

                DataHolderChanged?.Invoke(this, "Value");

                OnPropertyChanged("Value");
            }
        }

        public MappableValueDataHolder Self => this;

        public override bool Equals(object obj)
        {
            // Equality and the hash rest on Value alone, so two holders of different subclasses
            // with equal values compare equal.
            return (obj as MappableValueDataHolder)?.Value.Equals(Value) ?? false;
        }

        public override int GetHashCode()
        {
            return Value?.GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            return Value;
        }

        #region IDataContextHolder

        public virtual IValidator GetValidator(string propertyName)
        {
            return new NotNullValidator();
        }

        /// <summary>
        /// Valid when NotNullValidator reports no error for the current Value, that is, when
        /// Validate returns null.
        /// </summary>
        public virtual bool IsValid => new NotNullValidator().Validate(Value) == null;

        #endregion

        #region IDataMapping

        public void MapData(DataTable dataTable, int rowIndex)
        {
            if (!(Value is IDataMappable dataMappable))
            {
                return;
            }

            dataMappable.MapData(dataTable, rowIndex);

            DataHolderChanged?.Invoke(this, "Value");
            DataMappingChanged?.Invoke(this, null);
        }

        public IEnumerable<string> GetMappedColumns()
        {
            if (!(Value is IDataMappable dataMappable))
            {
                return Enumerable.Empty<string>();
            }

            return dataMappable.GetMappedColumns().ToList();
        }

        public void AddMapping(string columnName)
        {
            // A value that is not yet a MultiDataString is wrapped: the old value becomes its
            // first item and the wrapper is assigned through the setter, so its notifications fire
            // before the column is added. Raising Self afterwards tells bindings on the holder
            // itself to read it again.
            var multiValue = Value as MultiDataString;

            if (multiValue == null)
            {
                multiValue = new MultiDataString();
                multiValue.Items.Add(Value);

                Value = multiValue;
            }

            multiValue.AddMapping(columnName);

            DataHolderChanged?.Invoke(this, "Value");
            DataMappingChanged?.Invoke(this, null);
            OnPropertyChanged("Self");
        }

        public void RemoveMapping(string columnName)
        {
            switch ((object)Value)
            {
                // A single mapped value is cleared to an empty DataString whatever column name is
                // passed.
                case MappableDataString _:
                    Value = new DataString();
                    break;
                case MultiDataString multiValue:
                {
                    // Only the first item mapped to this column is removed; plain text items stay.
                    var mappableDataString =
                        multiValue.Items.OfType<MappableDataString>().FirstOrDefault(x => x.ColumnName == columnName);
                    if (mappableDataString != null)
                    {
                        multiValue.Items.Remove(mappableDataString);
                    }

                    break;
                }
            }

            DataMappingChanged?.Invoke(this, null);
        }

        public void ClearMappings()
        {
            switch ((object)Value)
            {
                case MappableDataString _:
                    Value = new DataString();
                    break;
                case MultiDataString multiValue:
                {
                    // The mapped items are copied with ToArray first because removing from the
                    // list while enumerating it would throw. No change events are raised in this
                    // branch.
                    foreach (var item in multiValue.Items.OfType<MappableDataString>().ToArray())
                    {
                        multiValue.Items.Remove(item);
                    }

                    break;
                }
            }
        }

        #endregion
    }
}
