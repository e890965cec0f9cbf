/*
 * Presents a set of adapters that share one type as a single component. The property list comes
 * from the metadata of the common type given to the constructor, not from the adapters themselves.
 * Each property is exposed once, through a CommonDynamicPropertyDescriptor bound to the first
 * adapter in the list. Plain DynamicPropertyDescriptor objects for the same property on every
 * other adapter are collected in its Peers list.
 */
#region Using Directives

using System;
using System.Collections;
using System.ComponentModel;

#endregion

namespace DYMO.Common
{
	[TypeConverter(typeof(PropertySorter))]
	[NoCoverage]
	public class CommonTypeAdapterCombiner : ICustomTypeDescriptor
	{
		#region Public properties

		/// <summary>
		/// List of adapters.
		/// </summary>
		public ArrayList adapterList {
			get {
				return _adapterList;
			}
		}

		#endregion

		#region ICustomTypeDescriptor implementation

		/// <summary>
		/// Passing true makes TypeDescriptor ignore this class's own ICustomTypeDescriptor members,
		/// so these pass-through calls do not loop back into it.
		/// </summary>
		public AttributeCollection GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		public string GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		public string GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		public TypeConverter GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		public EventDescriptor GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		public PropertyDescriptor GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(this, true);
		}

		public object GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		public EventDescriptorCollection GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		public EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		/// <summary>
		/// Rebuilds and returns the same shared collection on each call. Because of the break, the
		/// loop body runs for the first adapter only. With adapters A, B and C, every descriptor is
		/// bound to A and holds peers for B and C; an empty adapter list leaves the collection
		/// empty.
		/// </summary>
		public PropertyDescriptorCollection GetProperties()
		{
			if (_dynamicProps == null) {
				_dynamicProps = new PropertyDescriptorCollection(null);
			}
			_dynamicProps.Clear();

			foreach (object obj in adapterList) {
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(_commonType);
				foreach (PropertyDescriptor pd in pdc) {
					CommonDynamicPropertyDescriptor dpd = new CommonDynamicPropertyDescriptor(obj, pd);
					foreach (object obj1 in adapterList) {
						// Reference comparison keeps the primary adapter out of its own peer list.
						if (obj1 != obj) {
							dpd.Peers.Add(new DynamicPropertyDescriptor(obj1, pd));
						}
					}
					_dynamicProps.Add(dpd);
				}
				break;
			}

			return _dynamicProps;
		}

		/// <summary>
		/// Same construction as GetProperties, except that the common type's properties are first
		/// filtered by the given attributes.
		/// </summary>
		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			if (_dynamicProps == null) {
				_dynamicProps = new PropertyDescriptorCollection(null);
			}
			_dynamicProps.Clear();

			foreach (object obj in adapterList) {
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(_commonType, attributes);
				foreach (PropertyDescriptor pd in pdc) {
					CommonDynamicPropertyDescriptor dpd = new CommonDynamicPropertyDescriptor(obj, pd);
					foreach (object obj1 in adapterList) {
						if (obj1 != obj) {
							dpd.Peers.Add(new DynamicPropertyDescriptor(obj1, pd));
						}
					}
					_dynamicProps.Add(dpd);
				}
				break;
			}

			return _dynamicProps;
		}

		public object GetPropertyOwner(PropertyDescriptor pd)
		{
			if (pd is DynamicPropertyDescriptor) {
				return (pd as DynamicPropertyDescriptor).Owner;
			}
			return this;
		}

		#endregion

		#region Private members

		private PropertyDescriptorCollection _dynamicProps;
		private ArrayList _adapterList;
		private Type _commonType;

		#endregion

		#region Constructors and Destructor

		/// <summary>
		/// commonType is stored as given and read only when properties are requested.
		/// </summary>
		public CommonTypeAdapterCombiner(Type commonType)
		{
			_commonType = commonType;
			_dynamicProps = null;
			_adapterList = new ArrayList();
		}

		#endregion
	}
}
