using System;
using System.Windows.Input;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.CommandInitiators;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings
{
    /// <summary>
    /// The command binding is used to have a method execute when e command notification is called.
    /// </summary>
    /// 
    public class CommandBinding : IDisposable
    {
        /// <summary>
        /// Holds the source and property name rather than a value, so each use reads the latest
        /// value.
        /// </summary>
        private class BoundParameter
        {
            public Object Source;
            public String PropName;

            public Object GetValue()
            {
                // Looks up a public property by name on the runtime type of Source.
                var prop = Source.GetType().GetProperty(PropName);
                var val = prop.GetValue(Source);
                return val;
            }
        }

        /// <summary>
        /// Boolean to use when debugging the code to break on certain actions
        /// </summary>
        private bool _debug = false;

        /// <summary>
        /// Boolean to use to know if the binding has been finalized and cannot be changed
        /// </summary>
        private bool _finalized = false;

        /// <summary>
        /// holds the command notification object
        /// </summary>
        private ICommandInitiated _notification;

        /// Property private variable.
        private ICommand _command;

        /// Property private variable.
        private Object _commandParameter;

        /// C# NET570 Property Generator ( Regenerated for 5.7.0.1 )
        /// The Notification property 
        /// prop type is ICommandInitiated
        /// prop name is Notification
        /// Property Includes:Get,Set
        public ICommandInitiated Notification
        {
            get
            {
                return _notification;
            }

            // PropertySetInternal
            internal set
            {
                this.CheckFinalization();
                _notification = value;

            }
        }

        /// Property Generator for Command
        // type is ICommand
        // name is Command
        // Property Includes:Get,Set
        public ICommand Command
        {
            get
            {
                return _command;
            }
            internal set
            {
                this.CheckFinalization();
                // Detaches from the old command before replacing it, so a replaced or cleared
                // command no longer drives enabling.
                if (_command != null)
                {
                    _command.CanExecuteChanged -= _command_CanExecuteChanged;
                }
                _command = value;
                if (_command != null)
                {
                    _command.CanExecuteChanged += _command_CanExecuteChanged;
                }
            }
        }

        private void _command_CanExecuteChanged(object sender, EventArgs e)
        {
            // Only enabling notifications have an Enabled state to update.
            if (Notification is ICommandInitiatedWithEnabling)
            {
                HandleEnabling();
            }
        }

        /// Property Generator for CommandParameter
        // type is Object
        // name is CommandParameter
        // Property Includes:Get,Set
        public Object CommandParameter
        {
            get
            {
                return _commandParameter;
            }
            internal set
            {
                this.CheckFinalization();
                _commandParameter = value;
            }
        }

        /// <summary>
        /// This constructor is private since you are required to use the create method to assist the Fluent interface
        /// </summary>
        private CommandBinding()
        {
        }

        /// <summary>
        /// This static method is used to create the binding class.
        /// </summary>
        /// <returns></returns>
        public static CommandBinding Create()
        {
            return new CommandBinding();
        }
        /// <summary>
        /// Called as part of the fluent interface so the command binding know what event notification to listen to.
        /// </summary>
        /// <param name="notification"></param>
        /// <returns></returns>
        public CommandBinding When(ICommandInitiated notification)
        {
            this.Notification = notification;
            return this;
        }

        /// <summary>
        /// Called as part of the fluent interface so the command binding know what object to listen to and call execute.
        /// </summary>
        /// <param name="notification"></param>
        /// <returns></returns>
        public CommandBinding When(ICommandInitiatedWithEnabling notification)
        {
            this.Notification = notification;
            return this;
        }
        /// <summary>
        /// Called as part of the fluent interface sets the notifying object and event name.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="eventName"></param>
        /// <returns></returns>
        public CommandBinding OnEvent(Object source, String eventName)
        {
            this.Notification = new EventBasedCommandInitiated(source, eventName);
            return this;
        }

        /// <summary>
        /// Called as part of the fluent interface so the command binding knows what command must execute when the notification is fired.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public CommandBinding Execute(ICommand command)
        {
            this.Command = command;
            return this;
        }

        /// <summary>
        /// Called as part of the fluent interface so the command binding can know what command parameter to pass to the command.
        /// </summary>
        /// <param name="prm"></param>
        /// <returns></returns>
        public CommandBinding WithParameter(Object prm)
        {
            this.CommandParameter = prm;
            return this;
        }

        /// <summary>
        /// Called as part of the fluent interface so the command binding can know what command parameter to pass to the command.
        /// Pass the property and the binding will get the value when executed.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="propName"></param>
        /// <returns></returns>
        public CommandBinding WithBoundParameter(Object source, String propName)
        {
            this.CommandParameter = new BoundParameter() { Source = source, PropName = propName };
            return this;
        }

        /// <summary>
        /// Called as the last method in the fluent chain.
        /// </summary>
        /// <returns></returns>
        public CommandBinding Bind()
        {
            InitializeBinding();
            return this;
        }

        /// <summary>
        /// Called as part of the fluent interface so the caller can turn debugging on.
        /// </summary>
        /// <returns></returns>
        public CommandBinding Debug()
        {
            _debug = true;
            return this;
        }


        /// <summary>
        /// performs the initialization
        /// </summary>
        private void InitializeBinding()
        {
            // Enabling notifications also follow the global requery signal, and their initial
            // enabled state is set right away.
            if (Notification is ICommandInitiatedWithEnabling)
            {
                DYMOCommandManager.Instance.RequerySuggested += Instance_RequerySuggested;
                HandleEnabling();

            }
            // Bind requires a notification. Without one, this line throws.
            this.Notification.OnCommandInitiated += Notification_OnCommandInitiated;
        }
        /// <summary>
        /// method that is run when the command executes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Notification_OnCommandInitiated(object sender, EventArgs e)
        {
            // A bound parameter is resolved at the moment of execution.
            var prm = CommandParameter;
            if (prm is BoundParameter bParm)
            {
                prm = bParm.GetValue();
            }

            //execute the command if we can (we call this again, as you are not guaranteed to have the enabling event when a command is executed... 
            //i.e. mac we must control execution.
            if (Command.CanExecute(prm))
            {
                Command?.Execute(prm);
            }


            //make the notification call to set up enabling on certain events at tha ttime.
            DYMOCommandManager.Instance.InvalidateRequerySuggested();

        }

        private void Instance_RequerySuggested(object sender, EventArgs e)
        {
            HandleEnabling();
        }

        private void HandleEnabling()
        {
            var prm = CommandParameter;
            if (prm is BoundParameter bParm)
            {
                prm = bParm.GetValue();
            }
            (Notification as ICommandInitiatedWithEnabling).Enabled = Command.CanExecute(prm);
        }

        /// <summary>
        /// Cheks is bound, and if so throws an error
        /// </summary>
        private void CheckFinalization()
        {
            //if we have already bound, we can't set anything else.
            if (_finalized) throw new BindingException("The Binding has been finalized. No further changes can be made.");
        }

        #region IDisposable Support
        /// <summary>
        /// For IDisposable
        /// </summary>
        public void Dispose()
        {
            //the notification may not be set, since we might not have called the bind method
            if (Notification != null)
            {
                // The notification may be null if Bind was never called.
                Notification.OnCommandInitiated -= Notification_OnCommandInitiated;
            }
            DYMOCommandManager.Instance.RequerySuggested -= Instance_RequerySuggested;
            // Clearing Command through its setter also detaches the CanExecuteChanged handler.
            Notification = null;
            Command = null;
        }
        #endregion
    }
}
