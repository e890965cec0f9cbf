using System;
using System.Dynamic;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.PropertyChanges;
using System.Diagnostics;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings
{
    /// <summary>
    /// This is the primary binding class
    /// You can create Binding objects with the Create method.
    /// 
    /// Create(): Creates a binding, which defaults to TwoWay 
    /// OneWay(): Changes the binding to OneWay
    /// 
    /// The with extension methods can be used to chain command calls together to make the code more readable.
    /// 
    /// <code>
    /// Binding&lt;bool&gt;.Create().OneWay().FromSource(vm, "IsBusy").ToDestination(toControl, "Enabled").Bind();
    /// </code>
    /// 
    /// </summary>
    public class Binding<DEST> : IBindingEventsDelegate, IBindingEventsDelegateFactory, IDisposable
    {
        /// <summary>
        /// Boolean to use to know if the binding should perform logging.
        /// </summary>
        private bool _logs = false;

        /// <summary>
        /// Boolean to use when debugging the code to break on certain actions
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        protected void DebugStop()
        {
            // Breaks only when Debug() was called. Because of the Conditional attribute, calls to
            // this method are removed entirely from non-DEBUG builds.
            if (_debug) Debugger.Break();
        }

        /// <summary>
        /// Boolean to use when debugging the code to break on certain actions
        /// </summary>
        private bool _debug = false;

        /// <summary>
        /// Boolean to use to know if the destination should be set on the UI thread
        /// </summary>
        private bool _onUIThread = false;

        /// <summary>
        /// Boolean to use to know if events should NOT be fired
        /// </summary>
        private bool _quiet = false;

        /// <summary>
        /// Boolean to use to know if the binding has been finalized and cannot be changed
        /// </summary>
        private bool _finalized = false;

        /// <summary>
        /// Initialization flag so we avoid SetDestinationValue wink
        /// </summary>
        protected bool _initializing;

        /// <summary>
        /// Boolean to use so we don't compare old and new values... causing destination changed actions to fire
        /// </summary>
        private bool _ignoreCompare;

        /// <summary>
        /// Boolean to prevent infinitive self setting of value
        /// </summary>
        private bool _isSettingDestination;

        /// <summary>
        /// This is an action to run when the destination changes
        /// </summary>
        private Action<DEST> _action;


        /// <summary>
        /// static service to perform actions on the main (UI) thread
        /// </summary>
        private static IThreadHelper _threadHelper;

        /// <summary>
        /// Format of a binding value update log entry
        /// </summary>
        private const String BINDING_LOG = "\n======BINDING VALUE UPDATED======\nDirection: {0}\nOld Value: {1}\nNew Value: {2}\n=================================\n";

        /// Property private variable.
        private EBindingMode _mode;

        /// Property private variable.
        private IValueConverter<DEST> _converter;

        /// Property private variable.
        private Object _source;

        /// Property private variable.
        private String _sourcePropName;

        /// Property private variable.
        private Object _destination;

        /// Property private variable.
        private String _destPropName;

        /// <summary>
        /// Fired before the source is updated from the destination
        /// </summary>
        public event EventHandler<DEST> PreDataChange;

        /// <summary>
        /// Fired after the source is updated from the destination
        /// </summary>
        public event EventHandler<DEST> PostDataChange;

        /// <summary>
        /// Delegate to attach to the pre data change event
        /// </summary>
        public Delegate PreDelegateEvent { get; set; }

        /// <summary>
        /// Delegate to attach to the post data change event
        /// </summary>
        public Delegate PostDelegateEvent { get; set; }

        /// <summary>
        /// The binding mode (OneWay or TwoWay)
        /// </summary>
        public EBindingMode Mode
        {
            get
            {
                return _mode;
            }
            internal set
            {
                // Every configuration setter calls CheckFinalization, so once Bind() has run, any
                // change throws BindingException.
                CheckFinalization();
                _mode = value;
            }
        }

        /// <summary>
        /// The converter used between the source and the destination
        /// </summary>
        public IValueConverter<DEST> Converter
        {
            get
            {
                return _converter;
            }
            internal set
            {
                CheckFinalization();
                _converter = value;
            }
        }

        /// <summary>
        /// The root object the source property chain starts from
        /// </summary>
        public Object Source
        {
            get
            {
                return _source;
            }
            internal set
            {
                CheckFinalization();
                _source = value;
            }
        }

        /// <summary>
        /// The source property name, dot notation is supported
        /// </summary>
        public String SourcePropName
        {
            get
            {
                return _sourcePropName;
            }
            internal set
            {
                CheckFinalization();
                _sourcePropName = value;
            }
        }

        /// <summary>
        /// Notification used to know when the source changes
        /// </summary>
        internal IPropertyChangedNotification SourceNotification { get; set; }

        /// <summary>
        /// The object that receives the value
        /// </summary>
        public Object Destination
        {
            get
            {
                return _destination;
            }
            internal set
            {
                CheckFinalization();
                _destination = value;
            }
        }

        /// <summary>
        /// Notification used to know when the destination changes
        /// </summary>
        internal IPropertyChangedNotification DestinationNotification { get; set; }

        /// <summary>
        /// Resolves the change notification for an object
        /// </summary>
        internal Func<Object, IPropertyChangedNotification> NotificationResolver { get; set; }

        /// <summary>
        /// The destination property name
        /// </summary>
        public String DestinationPropName
        {
            get
            {
                return _destPropName;
            }
            internal set
            {
                CheckFinalization();
                _destPropName = value;
            }
        }

        /// <summary>
        /// The chain of objects from the source to the final value
        /// </summary>
        private LinkedList<BindingInfo> _bindingChain = new LinkedList<BindingInfo>();

        static Binding()
        {
            // A static constructor runs once per closed generic type, so each Binding<T> resolves
            // its own thread helper when that type is first used.
            _threadHelper = ServiceLocator.ServiceLocator.Instance.CreateTypeFromInterface<IThreadHelper>();
        }

        /// <summary>
        /// This constructor is protected so bindings are created with the Create method or by derived classes.
        /// </summary>
        protected Binding()
        {
        }

        /// <summary>
        /// Call this command to create a TwoWay binding
        /// </summary>
        /// <returns>A binding object</returns>
        public static Binding<DEST> Create()
        {
            // New bindings start as TwoWay. OneWay() must be called before Bind(), because the
            // mode is locked after that.
            return new Binding<DEST>() { Mode = EBindingMode.TwoWay };
        }
        /// <summary>
        /// Called when one to the fluent extension methods is used indicating this is a oneway binding
        /// </summary>
        /// <returns></returns>
        public Binding<DEST> OneWay()
        {
            Mode = EBindingMode.OneWay;
            return this;
        }
        /// <summary>
        /// Called when one to the fluent extension methods is used indicating this is a twoway binding
        /// </summary>
        /// <returns></returns>
        public Binding<DEST> TwoWay()
        {
            Mode = EBindingMode.TwoWay;
            return this;
        }
        /// <summary>
        /// Called when one to the fluent extension methods is used indicating the converter to use
        /// </summary>
        /// <returns></returns>
        public Binding<DEST> WithConverter(IValueConverter<DEST> conv)
        {
            Converter = conv;
            return this;
        }
        /// <summary>
        /// Called when one to the fluent extension methods is used indicating this should be executed on the main (UI) thread
        /// </summary>
        /// <returns></returns>
        public Binding<DEST> OnMainThread()
        {
            _onUIThread = true;
            return this;
        }
        /// <summary>
        /// when we are setting values, we always use the new value of the source, and we set it in the destination.
        /// even if the values are the same.
        /// </summary>
        /// 
        /// It is best to not ignore this compare event because this is how we know what value is actually in the destination.
        /// For example, when the binding is created, we set the destination to the current value in the source.  
        /// Since we know what that value is, we don't try and set it.
        public Binding<DEST> IgnoreComparison()
        {
            _ignoreCompare = true;
            return this;
        }
        /// <summary>
        /// Indicates the binding should not fire data change events.  This is so if there is a two way
        /// binding, when values are changing the notifications are not set.  In the case of the multibinding to convert
        /// from east-west-north-south to lat lon, we don't want to have a lot of notifications set before all of the values are
        /// completely set.
        /// </summary>
        /// <returns></returns>
        public Binding<DEST> Quiet()
        {
            _quiet = true;
            return this;
        }
        /// <summary>
        /// Called when one to the fluent extension methods is used indicating this binding will log changes
        /// </summary>
        /// <returns></returns>
        public Binding<DEST> WithLogs()
        {
            _logs = true;
            return this;
        }
        /// <summary>
        /// Called when one to the fluent extension methods is used indicating this binding will do a Debugger.Break() at certain points.
        /// </summary>
        /// <returns></returns>
        public Binding<DEST> Debug()
        {
            _debug = true;
            return this;
        }
        /// <summary>
        /// Called at the end of the setting up a binding.  This finalizes the binding and turns on all the processes.
        /// </summary>
        /// <returns></returns>
        public Binding<DEST> Bind()
        {
            // InitializeBinding sets Mode and Converter-dependent state while _finalized is still
            // false. If it throws, the binding stays unfinalized and the chain is cleared on the
            // next attempt.
            InitializeBinding();

            // Finalization is set only after initialization succeeds, which is why the setters it
            // uses do not throw.
            _finalized = true;
            return this;
        }
        /// <summary>
        /// When using OneWay binding, this indicates an Action to be executed when the destination value is changed.
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public Binding<DEST> WithDestinationChangeTrigger(Action<DEST> action)
        {
            _action = action;
            return this;
        }

        /// <summary>
        /// This method performs the set on the destination.
        /// </summary>
        private void SetDestinationValue()
        {
            //indicate we are setting the destination
            _isSettingDestination = true;
            Object destPropertyResolver = GetDestinationPropertyResolver();
            DEST destValue = CalculateDestinationValueFromSource();

            // The current destination value is compared first, so an unchanged value causes
            // neither a set nor an _action call.
            try
            {
                //get the current destination value
                Object currentDestValue = GetPropertyValue(destPropertyResolver);

                //if we are ignoring the comparison, or the values are different...
                if (_ignoreCompare || !AreValuesEqual(currentDestValue, destValue))
                {
                    // set the new value in the destination
                    SetPropertyValue(destPropertyResolver, destValue);
                    // perform the action since the values are different
                    _action?.Invoke(destValue);
                    Log("Source -> Destination", currentDestValue?.ToString(), destValue?.ToString());
                }
                else if(_initializing)
                {
                    //if we are initializing, we must still perform the action
                    _action?.Invoke(destValue);
                }
            }
            catch (Exception ex) when (ex is TargetException || ex is ArgumentException)
            {
                // Only reflection conversion failures are wrapped. Other exceptions propagate, and
                // the finally block still clears _isSettingDestination.
                throw new BindingException($"Cannot convert from type {_bindingChain.Last.Value.Source.GetType()} to type {typeof(DEST)}", ex);
            }
            finally
            {
                // This must be reset even on failure. Otherwise Destination_OnValueChanged would
                // ignore every later destination change.
                _isSettingDestination = false;
            }
        }
        protected Object GetDestinationPropertyResolver()
        {
            // An ExpandoObject has no reflected properties, so the expando itself acts as the
            // resolver and its members are reached through its dictionary.
            if(Destination is ExpandoObject destAsExpando)
            {
                return destAsExpando;
            }
            else
            {
                return Destination.GetType().GetProperty(DestinationPropName);
            };
        }
        protected Object GetPropertyValue(Object propertyResolver)
        {
            if(propertyResolver is ExpandoObject destAsExpando)
            {
                // The dictionary indexer needs the member to already exist. MultiBinding adds each
                // proxy key before binding to it.
                return ((IDictionary<String, object>)destAsExpando)[DestinationPropName];
            }
            else if (propertyResolver is PropertyInfo destAsPropInfo)
            {
                return destAsPropInfo.GetValue(Destination);
            }
            else
            {
                throw new NotImplementedException();
            }
        }
        private void SetPropertyValue(Object propertyResolver, Object value)
        {
            if (propertyResolver is ExpandoObject destAsExpando)
            {
                ((IDictionary<String, object>)destAsExpando)[DestinationPropName] = value;
            }
            else if (propertyResolver is PropertyInfo destAsPropInfo)
            {
                destAsPropInfo.SetValue(Destination, value);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// When a value on the chain changes (such as the property of a nested model)
        /// this is called to rebuild the chain from that point (if it has a next)
        /// </summary>
        /// <param name="node">The node on the chain that had its value updated</param>
        private void HandleValueChanged(LinkedListNode<BindingInfo> node)
        {
            // Ignored during initialization, because InitializeBinding builds the whole chain and
            // pushes the value itself.
            if (_initializing) return;

            // Reads the changed node's property again from its current source, so the new value
            // becomes the source of the next node.
            PropertyInfo currentProp = node.Value.Source.GetType().GetProperty(node.Value.PropertyName);

            //rebuild the chain starting at the next node, passing in the new value
            RebuildChainFromNode(node.Next, currentProp.GetValue(node.Value.Source));

            //now set the destination value...
            SetDestinationValueOnMainThread();
        }

        /// <summary>
        /// called when a property changes and the chain needs to be rebuilt to use the new value
        /// </summary>
        /// <param name="node"></param>
        /// <param name="newSource"></param>
        private void RebuildChainFromNode(LinkedListNode<BindingInfo> node, Object newSource)
        {
            if (_initializing) return;

            //while we have not reached the end of the chain...
            LinkedListNode<BindingInfo> curNode = node;
            var curSource = newSource;
            while (curNode != null)
            {
                //update the node with the new source
                var oldBinding = curNode.Value;
                // Each later node gets a fresh BindingInfo subscribed to the new object. The old
                // one is disposed afterwards to detach it from the previous object.
                IPropertyChangedNotification newNotification = curNode.Next == null ? null : (SourceNotification ?? NotificationResolver?.Invoke(curSource));
                BindingInfo newBinding = new BindingInfo(curSource, oldBinding.PropertyName, () => this.HandleValueChanged(node), newNotification);
                curNode.Value = newBinding;
                oldBinding.Dispose();

                //get the source for the next node...
                if (curNode.Next != null && curSource != null)
                {
                    PropertyInfo currentProp = curSource.GetType().GetProperty(curNode.Value.PropertyName);
                    curSource = currentProp.GetValue(curSource);
                }

                curNode = curNode.Next;
            } //end while curNode != null
        }

        /// <summary>
        /// cheap way to compare values
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        private bool AreValuesEqual(Object item1, Object item2)
        {
            // Null-safe equality. Boxed values compare through Equals, so a boxed 5 equals another
            // boxed 5 even though the references differ.
            if (item1 == null && item2 != null) return false;
            if (item1 != null && item2 == null) return false;
            if (item1 == null && item2 == null) return true;
            return item1.Equals(item2);
        }

        /// <summary>
        /// This method performs the set on the source.
        /// </summary>
        protected virtual void SetSourceValue()
        {
            Object destValue = GetPropertyValue(GetDestinationPropertyResolver());
            // A destination value that is not of type DEST is passed to the action as
            // default(DEST).
            DEST destAsDest = destValue is DEST ? (DEST)destValue : default;

            // The last node holds only the leaf value, so the node before it owns the leaf
            // property. For "currentLocation.Latitude", this is the node whose source is
            // currentLocation.
            LinkedListNode<BindingInfo> curNode = _bindingChain.Last.Previous;
            PropertyInfo sourceInfo = curNode.Value.Source.GetType().GetProperty(curNode.Value.PropertyName);

            if (Converter != null)
            {
                //convert the value from the UI
                destValue = Converter.PropertySetConverter((DEST)destValue);
            }

            // The pre event fires even when the values turn out equal. The post event sits in
            // finally, so it fires even when the set throws.
            FirePreDataChange();
            try
            {
                Object currentSourceValue = sourceInfo.GetValue(curNode.Value.Source);
                //if the values are not equal
                if (_ignoreCompare || !AreValuesEqual(currentSourceValue, destValue))
                {
                    //set the new value in the source
                    sourceInfo.SetValue(curNode.Value.Source, destValue);
                    //notify someone the values changed
                    _action?.Invoke(destAsDest);
                    Log("Destination -> Source", destValue?.ToString(), currentSourceValue?.ToString());
                }
                else
                {
                    //values are the same, don't do anything...
                }
            }
            catch (Exception ex) when (ex is TargetException || ex is ArgumentException)
            {
                throw new BindingException($"Cannot convert from type {typeof(DEST)} to type {_bindingChain.Last.Value.Source.GetType()}.", ex);
            }
            finally
            {
                FirePostDataChange();
            }
        }

        /// <summary>
        /// Used by the fluent extensions to perform the last finalization commands.
        /// </summary>
        protected virtual void InitializeBinding()
        {
            // Suppresses HandleValueChanged while the chain's subscriptions are being created.
            _initializing = true;

            //clear a new chain just in case we've gotten here before
            _bindingChain.Clear();

            //Build the linked list of values to look at.
            //So if the source (root) is an viewmodel, and they did something like directionVM, "currentLocaation.Latitude";
            //currentLocation would be in one node, and Latitude would be in the other node.
            //if the binding was initiated from a viewmodel, the viewmodel would be in the first node.

            //set the source as the beginning of the node
            Object currentObj = Source;

            //split the property chain by the dot notation
            String[] propertyChain = SourcePropName.Split('.');


            foreach (var curProp in propertyChain)
            {
                // The node is created before its BindingInfo so the change lambda can capture it.
                LinkedListNode<BindingInfo> newNode = new LinkedListNode<BindingInfo>(null);

                //Get the class which implements the INotifyPropertyChanged
                IPropertyChangedNotification src = SourceNotification ?? NotificationResolver?.Invoke(currentObj);
                BindingInfo bindingInfo = new BindingInfo(currentObj, curProp, () => this.HandleValueChanged(newNode), src);
                newNode.Value = bindingInfo;
                _bindingChain.AddLast(newNode);

                //if we have not reached the end of the chain...
                if(currentObj != null)
                {
                    //get the next source... if the current source is null, we will assume the next one is also null...
                    var currentProp = currentObj.GetType().GetProperty(curProp);
                    currentObj = currentProp.GetValue(currentObj);
                }
            }

            //see if a two way and register if needed
            //Add the bottom and top nodes
            //We cannot register the last destination if we are doing anything other than a two way binding, since
            //it is causing a lot of extra events.
            _bindingChain.AddLast(new LinkedListNode<BindingInfo>(new BindingInfo(currentObj, null, null, null)));


            // Only TwoWay bindings listen to the destination. A notification supplied through
            // OnDestinationEvent takes precedence over the resolver.
            if(Mode == EBindingMode.TwoWay)
            {
                if (DestinationNotification == null)
                {
                    DestinationNotification = NotificationResolver?.Invoke(Destination);
                }
                if (DestinationNotification != null)
                {
                    DestinationNotification.OnValueChanged += Destination_OnValueChanged;
                }
            }

            // The initial source-to-destination push happens while _initializing is still true, so
            // the change trigger fires even if the values already match.
            SetDestinationValueOnMainThread();
            _initializing = false;
        }

        /// <summary>
        /// This handler gets the destination changed event from the INotifyPropertyChanged object and handles executing the appropriate update
        /// if the binding is two way.
        /// </summary>
        protected void Destination_OnValueChanged(object sender, EventArgs e)
        {
            // Skips change events raised by this binding's own SetPropertyValue. Without this
            // check, source and destination would update each other endlessly.
            if (!_isSettingDestination)
            {
                if (_onUIThread)
                {
                    _threadHelper.InvokeOnMainThread(() => { SetSourceValue(); });
                }
                else
                {
                    SetSourceValue();
                }
            }
        }

        /// <summary>
        /// Checks the private finalized variable and throws an error if the state is finalized already.
        /// </summary>
        protected void CheckFinalization()
        {
            if (_finalized) throw new BindingException("The Binding has been finalized. No further changes can be made.");
        }

        /// <summary>
        /// Called to get the destination value... will call the converter if it is not null...
        /// </summary>
        /// <returns></returns>
        protected virtual DEST CalculateDestinationValueFromSource()
        {
            // The terminal node's Source is the current leaf value of the source path.
            Object currentValue = _bindingChain.Last.Value.Source;
            if (Converter != null)
            {
                currentValue = Converter.PropertyGetConverter(currentValue);
            }
            // A value that is not a DEST yields default. For example, a string for a bool binding
            // gives false.
            return currentValue is DEST ? (DEST)currentValue : default;
        }

        /// <summary>
        /// performs the destination set on the main thread if the binding is set to bind on the main thread
        /// </summary>
        protected void SetDestinationValueOnMainThread()
        {
            if (_onUIThread)
            {
                // The destination set, along with its comparison and action, runs inside the
                // thread helper's callback.
                _threadHelper.InvokeOnMainThread(() => { SetDestinationValue(); });
            }
            else
            {
                SetDestinationValue();
            }
        }


        #region Helper Methods
        /// <summary>
        /// Called when a bound value is updated, only active when logging is turned on
        /// </summary>
        /// <param name="direction">Source -> Destination or Destination to Source</param>
        /// <param name="destValue">The set value</param>
        /// <param name="oldValue">The value before the setting.</param>
        protected void Log(String direction, String destValue, String oldValue)
        {
            // Returns immediately unless WithLogs() was called.
            if (!_logs) return;
        }
        /// <summary>
        /// fires the destination update event
        /// </summary>
        protected void FirePostDataChange()
        {
            // Handlers receive default(DEST) rather than the value. Quiet() suppresses both
            // events.
            if (!_quiet) PostDataChange?.Invoke(this, default);
        }
        /// <summary>
        /// fires the pre source update event
        /// </summary>
        protected void FirePreDataChange()
        {
            if (!_quiet) PreDataChange?.Invoke(this, default);
        }
        #endregion

        public Delegate CreateDelegate(Action action)
        {
            // Adapts a parameterless action to EventHandler<DEST>, ignoring the sender and the
            // value.
            return new EventHandler<DEST>((handler, value) => action());
        }
        #region IDisposable Support

        /// <summary>
        /// Joins the source chain to the final property update from the destination
        /// </summary>
        private class BindingInfo : IDisposable
        {
            /// <summary>
            /// Subscribes through only one route: an explicit notification first, then
            /// INotifyPropertyChanged, then the source's own IPropertyChangedNotification.
            /// </summary>
            public BindingInfo(Object source, String propName, Action onChanged, IPropertyChangedNotification sourceNotification = null)
            {
                this.Source = source;
                this.PropertyName = propName;
                this.OnChanged = onChanged;
                this.SourceNotification = sourceNotification;

                if (sourceNotification != null)
                {
                    sourceNotification.OnValueChanged += Pcn_OnValueChanged;
                }
                else if (source is INotifyPropertyChanged notify)
                {
                    notify.PropertyChanged += Npc_PropertyChanged;
                }
                else if (source is IPropertyChangedNotification iNotify)
                {
                    iNotify.OnValueChanged += Pcn_OnValueChanged;
                }
            }
            /// <summary>
            /// Invokes the change action when the watched property changes.
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void Npc_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // INotifyPropertyChanged raises events for every property, so only the watched
                // name triggers a change. The notification routes fire on any change.
                if (e.PropertyName == PropertyName)
                {
                    OnChanged?.Invoke();
                }
            }

            private void Pcn_OnValueChanged(object sender, EventArgs e)
            {
                OnChanged?.Invoke();
            }
            #region IDisposable Support
            public void Dispose()
            {
                // Follows the same priority as the constructor, so the handler that was added is
                // the one removed.
                if (SourceNotification != null)
                {
                    SourceNotification.OnValueChanged -= Pcn_OnValueChanged;
                }
                else if (Source is INotifyPropertyChanged notify)
                {
                    notify.PropertyChanged -= Npc_PropertyChanged;
                }
                else if (Source is IPropertyChangedNotification iNotify)
                {
                    iNotify.OnValueChanged -= Pcn_OnValueChanged;
                }

                // Clearing OnChanged turns any event still delivered after disposal into a no-op.
                this.Source = null;
                this.PropertyName = null;
                this.OnChanged = null;
            }

            #endregion

            public Object Source;
            public String PropertyName;
            public Action OnChanged;
            public IPropertyChangedNotification SourceNotification;
        }
        /// <summary>
        /// Disposes the binding chain and detaches from the destination notification
        /// </summary>
        public void Dispose()
        {
            //loop through the chain and dispose the items
            for (LinkedListNode<BindingInfo> curNode = _bindingChain.First; curNode != null; curNode = curNode.Next)
            {
                // Disposing each node detaches it from its source object. The terminal node has no
                // subscription to remove.
                if (curNode.Value != null) curNode.Value.Dispose();
            }
            if (DestinationNotification != null)
            {
                DestinationNotification.OnValueChanged -= Destination_OnValueChanged;
            }
        }
        #endregion

    }
}
