/*
 * Presents several adapter objects to property-browsing code as one component through
 * ICustomTypeDescriptor. GetProperties flattens the properties of every adapter, in list order,
 * into AdapterCombinerPropertyDescriptor wrappers. Each wrapper is bound to the object that owns
 * the value. Writes through those wrappers post a notification before and after the change, so
 * listeners can follow edits made on any adapter.
 */
#region Using Directives

using System;
using System.Collections;
using System.ComponentModel;

#endregion

namespace DYMO.Common
{
	[NoCoverage]
	public class AdapterCombinerPropertyDescriptor : DynamicPropertyDescriptor
	{		
		/// <summary>
		/// Names and payload keys of the notifications that SetValue posts; listeners must match
		/// these strings exactly.
		/// </summary>
		public const string BeforeSetValueNotification = "AdapterCombinerPropertyDescriptor.BeforeSetValueNotification";
		public const string AfterSetValueNotification = "AdapterCombinerPropertyDescriptor.AfterSetValueNotification";
		public const string OldValueKey = "OldValue";
		public const string NewValueKey = "NewValue";

		public AdapterCombinerPropertyDescriptor(object instance, PropertyDescriptor basePropertyDescriptor)
			: base(instance, basePropertyDescriptor) {
		}

		public AdapterCombinerPropertyDescriptor(object instance, PropertyDescriptor basePropertyDescriptor, string propertyCategory)
			: base(instance, basePropertyDescriptor, propertyCategory) {
		}

		/// <summary>
		/// Posts the before notification with the current and requested values, writes through the
		/// base descriptor, then posts the after notification. The same dictionary object goes out
		/// both times, so a listener that kept it from the first call sees NewValue replaced.
		/// </summary>
		public override void SetValue(object component, object value) {
            TDictionary args = new TDictionary();
			args.Add(OldValueKey, GetValue(component));
			args.Add(NewValueKey, value);
			NotificationManager.DefaultManager.SendNotification(BeforeSetValueNotification, this, args);
			base.SetValue(component, value);
			// Re-reads the stored value instead of reusing the requested one, so the after
			// notification reports what the component holds once the setter has run.
			args[NewValueKey] = GetValue(component);
			NotificationManager.DefaultManager.SendNotification(AfterSetValueNotification, this, args);
		}
	}

	[TypeConverter(typeof(PropertySorter))]
	[NoCoverage]
	public class AdapterCombiner : ICustomTypeDescriptor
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
		/// The true argument makes TypeDescriptor skip this object's own ICustomTypeDescriptor
		/// members, which keeps these pass-through calls from recursing back into this class; the
		/// other pass-through methods rely on the same flag.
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
		/// Rebuilds the shared collection on every call and returns that same instance, so a
		/// collection obtained earlier is emptied and refilled too. With two adapters exposing
		/// three and two properties, the result holds five wrappers, with the first adapter's three
		/// first.
		/// </summary>
		public PropertyDescriptorCollection GetProperties()
		{
			if (_dynamicProps == null) {
				_dynamicProps = new PropertyDescriptorCollection(null);
			}
			_dynamicProps.Clear();

			foreach (object obj in adapterList) {
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(obj);
				
				foreach(PropertyDescriptor pd in pdc) {
					DynamicPropertyDescriptor dpd = null;
					// A descriptor that is already dynamic keeps its own Owner as the target, so
					// reads and writes reach the object holding the value rather than the adapter
					// it was listed under.
					if (pd is DynamicPropertyDescriptor) {
						dpd = new AdapterCombinerPropertyDescriptor((pd as DynamicPropertyDescriptor).Owner, pd);
					} else {
						dpd = new AdapterCombinerPropertyDescriptor(obj, pd);
					}
					_dynamicProps.Add(dpd);
				}
			}

			return _dynamicProps;
		}

		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			if (_dynamicProps == null) {
				_dynamicProps = new PropertyDescriptorCollection(null);
			}
			_dynamicProps.Clear();

			foreach (object obj in adapterList) {
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(obj, attributes);
				foreach(PropertyDescriptor pd in pdc) {
					DynamicPropertyDescriptor dpd = null;
					if (pd is DynamicPropertyDescriptor) {
						dpd = new AdapterCombinerPropertyDescriptor((pd as DynamicPropertyDescriptor).Owner, pd);
					} else {
						dpd = new AdapterCombinerPropertyDescriptor(obj, pd);
					}
					_dynamicProps.Add(dpd);
				}
			}

			return _dynamicProps;
		}

		/// <summary>
		/// Property-browsing code asks this method which object to pass into GetValue and SetValue.
		/// Dynamic descriptors answer with their bound owner, and any other descriptor gets the
		/// combiner itself.
		/// </summary>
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
		#endregion

		public AdapterCombiner()
		{
			_dynamicProps = null;
			_adapterList = new ArrayList();
		}
	}
}
