using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.PropertyChanges;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings
{
    /// <summary>
    ///     This class is a OneWay multi binding.  It is used for sources like East West North South to Lat Lon, where
    ///     East would change the latitude, and West would change the longutide, etc...
    /// </summary>
    public class MultiBinding<DEST> : Binding<DEST>
    {
        /// Property private variable.
        private IMultiValueConverter<DEST> _converter;

        /// C# NET570 Property Generator ( Regenerated for 5.7.0.1 )
        /// The Converter property
        /// prop type is IMultiValueConverter&lt;DEST&gt;
        /// prop name is Converter
        /// Property Includes:Get,Set
        public new IMultiValueConverter<DEST> Converter
        {
            // Hides the base Converter. The base single-value converter stays unused, and the
            // value is computed by the overrides below.
            get { return _converter; }
            // PropertySetInternal
            internal set
            {
                CheckFinalization();
                _converter = value;
            }
        }

        /// <summary>
        ///     Holds the bindings attached to this multibinding
        /// </summary>
        private IList<Binding<Object>> _sourceBindings = new List<Binding<Object>>();

        /// <summary>
        ///     The destination for the source updates.  For multibindings we have to OneWay bind 
        ///     each individual item to the dictionary object and when an item changes (observed by the proxy object)
        ///     the converter is executed to perform the update to the synthetic property
        /// </summary>
        private readonly ExpandoObject _proxyStorage = new ExpandoObject();

        /// <summary>
        /// Constructor to create the data necessary to create a Multibinding.
        /// This class is a one-way multibinding, so bindings must be OneWay
        /// </summary>
        private MultiBinding()
        {
        }

        /// <summary>
        /// Call this command to create a OneWay multibinding
        /// </summary>
        /// <returns>A binding object</returns>
        public new static MultiBinding<DEST> Create()
        {
            var v = new MultiBinding<DEST>();
            // Multibindings start as OneWay, unlike Binding.Create.
            v.Mode = EBindingMode.OneWay;
            return v;
        }

        /// <summary>
        /// Method to assign the converter to the multibinding
        /// </summary>
        /// <param name="conv"></param>
        /// <returns></returns>
        public new MultiBinding<DEST> WithConverter(IMultiValueConverter<DEST> conv)
        {
            Converter = conv;
            return this;
        }

        /// <summary>
        /// Call this command to create add a new source to the multibinding
        /// </summary>
        /// <param name="binding">the binding to add</param>
        /// <returns>A binding object</returns>
        public MultiBinding<DEST> WithSource(Binding<Object> binding)
        {
            _sourceBindings.Add(binding);
            return this;
        }

        /// <summary>
        /// Method to listen to when the proxy changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleSourceChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_initializing) return;

            SetDestinationValueOnMainThread();
        }

        /// <summary>
        /// Retrieve the ordered lsit of source values from the proxy 
        /// </summary>
        /// <returns></returns>
        private Object[] GetSourceValues()
        {
            // Values are ordered by key so that they follow the order the sources were added. Keys
            // are zero-padded, so "s02" sorts before "s10". This holds up to s99.
            return _proxyStorage.OrderBy(x => x.Key)
                                .Select(x => x.Value)
                                .ToArray();
        }

        /// <summary>
        /// Get the name of the proxy property for each binding
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private String GetProxyPropertyName(int i)
        {
            // Formats the key, for example 0 as "s00" and 12 as "s12".
            return String.Format("s{0:00}", i);
        }

        /// <summary>
        ///     Method used to attach the bindings to the individual source so signals are sent when an individual source changes
        ///     Most of the methods of this method are from the parent class
        /// </summary>
        protected override void InitializeBinding()
        {
            // Validated before _initializing is set, so a failure leaves no partial proxy state.
            if (Converter == null) throw new ArgumentNullException("Converter", "Converter required for multibinding.");
            if (!_sourceBindings.Any()) throw new ArgumentException("Please add at least one source binding");

            _initializing = true;

            //create the individual bindings and attach to the proxy
            int i = 0;
            foreach (var item in _sourceBindings)
            {
                // The key is added before binding, so the child binding's dictionary read finds an
                // existing member.
                String proxyPropName = GetProxyPropertyName(i++);
                ((IDictionary<String, Object>)_proxyStorage).Add(proxyPropName, null);
                // Each child is bound TwoWay to the proxy, so proxy writes in SetSourceValue flow
                // back to the sources. The child's first push fills the proxy while _initializing
                // suppresses HandleSourceChanged.
                item.ToDestination(_proxyStorage, proxyPropName).TwoWay().Bind();
            }

            //watch for proxy changes
            ((INotifyPropertyChanged)_proxyStorage).PropertyChanged += HandleSourceChanged;

            //attach the destination too if two way
            if (Mode == EBindingMode.TwoWay && DestinationNotification != null)
            {
                // This only applies if TwoWay() was called, since Create sets OneWay. The
                // destination notification must have been supplied explicitly.
                DestinationNotification.OnValueChanged += Destination_OnValueChanged;
            }

            // Computes the initial destination from all the proxy values at once.
            SetDestinationValueOnMainThread();
            _initializing = false;
        }

        /// <summary>
        /// get the destination value
        /// </summary>
        protected override DEST CalculateDestinationValueFromSource()
        {
            // The converter receives the values in the order the sources were added.
            return Converter.PropertyGetConverter(GetSourceValues());
        }

        /// <summary>
        /// set the source value
        /// </summary>
        protected override void SetSourceValue()
        {
            //get the value from the destination
            Object destValue = GetPropertyValue(GetDestinationPropertyResolver());
            // The converter must return the source values in that same order. They are written
            // back to s00, s01 and so on in sequence.
            var sourceValues = Converter.PropertySetConverter((DEST)destValue);

            FirePreDataChange();
            try
            {
                // The old values are captured before overwriting, for the log. Each proxy write
                // raises PropertyChanged, which recomputes the destination.
                var oldSources = GetSourceValues();
                int i = 0;
                foreach (var curSource in sourceValues)
                {
                    ((IDictionary<String, Object>)_proxyStorage)[GetProxyPropertyName(i++)] = curSource;
                }

                Log("Destination -> Source", String.Join(", ", oldSources.Select(x => x == null ? null : x.ToString())), String.Join(", ", sourceValues.Select(x => x == null ? null : x.ToString())));
            }
            finally
            {
                FirePostDataChange();
            }
        }
    }
}
