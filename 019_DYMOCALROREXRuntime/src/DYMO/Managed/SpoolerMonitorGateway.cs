/*
 * Wraps a spooler-monitor object that is created by reflection from a separately loaded printing
 * library. Each interface call is forwarded to the public instance method of the same name on that
 * object. The constructor loads the assembly, creates the instance and subscribes this object's
 * private handler to its status event. The handler then re-raises each notification from this
 * wrapper. Dispose stops monitoring, unsubscribes and drops the reference, so any later forwarded
 * call fails with a null reference.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using DYMO.Common.PrinterSupport;
using DYMO.Common.PrinterSupport.Interfaces;
using DYMO.CALROREX.Runtime;

namespace DYMO.Managed
{
    public class SpoolerMonitorGateway : ISpoolerMonitorGateway, IDisposable
    {
        private const string ASSEMBLY_NAME = "PrintingSupportLibrary.dll";
        /// <summary>
        /// These names must match the event on the loaded type and the private handler on this
        /// class, because both are looked up by string.
        /// </summary>
        private const string SPOOLER_EVENT_NAME = "OnSpoolerStatusChanged";
        private const string SPOOLER_HANDLER_NAME = "SpoolerStatusHandler";

        #region Methods names
        private const string SET_PRINTERS = "SetPrinters";
        private const string ADD_PRINTER_MONITOR = "AddPrinterMonitor";
        private const string START = "Start";
        private const string STOP = "Stop";
        #endregion

        private object _spoolerMonitorGateway;

        public SpoolerMonitorGateway()
        {   
            string assemblyLocation = Helpers.GetAssemblyLocationFor3264Component(ASSEMBLY_NAME);
            Trace.TraceInformation(string.Format("Loading printing lib from {0}", assemblyLocation));

            try
            {
                Assembly asm = Assembly.LoadFrom(assemblyLocation);
                _spoolerMonitorGateway = asm.CreateInstance("DYMO.Managed.SpoolerMonitorGateway");
                AddStatusHandler();
            }
            catch (Exception e)
            {
                Trace.TraceInformation(e.ToString());
                throw e;
            }
        }

        ~SpoolerMonitorGateway()
        {
            Dispose();
        }

        #region ISpoolerMonitorGateway implementation

        public void Dispose()
        {
            // The null check makes Dispose run its work only once; a second call, or the finalizer
            // after an explicit Dispose, does nothing.
            if (_spoolerMonitorGateway != null)
            {
                Stop();
                RemoveStatusHandler();
                _spoolerMonitorGateway = null;
            }
        }

        public void SetPrinters(List<InstalledPrinter> printers)
        {
            MethodInfo m = GetInstanceMethod(SET_PRINTERS);
            m.Invoke(_spoolerMonitorGateway, new object[] { printers });
        }

        public void AddPrinterMonitor(InstalledPrinter printer)
        {
            MethodInfo m = GetInstanceMethod(ADD_PRINTER_MONITOR);
            m.Invoke(_spoolerMonitorGateway, new object[] { printer }); 
        }

        public Boolean Start()
        {
            MethodInfo m = GetInstanceMethod(START);
            // The loaded method's return value is unboxed to bool, so the target must return bool.
            return (bool)m.Invoke(_spoolerMonitorGateway, null);
        }

        public Boolean Stop()
        {
            MethodInfo m = GetInstanceMethod(STOP);
            return (bool)m.Invoke(_spoolerMonitorGateway, null);
        }

        public virtual event SpoolerStatusChangedHandler OnSpoolerStatusChanged;

        private void SpoolerStatusHandler(object source, SpoolerStatusEventArgs args)
        {
            if (OnSpoolerStatusChanged != null)
            {
                // The source passed on is this wrapper, not the loaded object that raised the
                // event.
                OnSpoolerStatusChanged(this, args);
            }
        }

        #endregion

        #region Helpers

        private MethodInfo GetInstanceMethod(string name)
        {
            Type t = _spoolerMonitorGateway.GetType();
            // If no public instance method has this name, the result is null and the following
            // Invoke throws NullReferenceException.
            return t.GetMethod(name, BindingFlags.Public | BindingFlags.Instance);
        }

        private void AddStatusHandler()
        {
            EventInfo eventInfo = _spoolerMonitorGateway.GetType().GetEvent(SPOOLER_EVENT_NAME);

            Delegate dele = GetDeletgateFromEvent(eventInfo, SPOOLER_HANDLER_NAME);
            eventInfo.AddEventHandler(_spoolerMonitorGateway, dele);       
        }

        private void RemoveStatusHandler()
        {
            EventInfo eventInfo = _spoolerMonitorGateway.GetType().GetEvent(SPOOLER_EVENT_NAME);

            // A delegate built for the same target and method compares equal to the one added
            // earlier, which lets RemoveEventHandler find and remove it.
            Delegate dele = GetDeletgateFromEvent(eventInfo, SPOOLER_HANDLER_NAME);
            eventInfo.RemoveEventHandler(_spoolerMonitorGateway, dele);
        }

        private Delegate GetDeletgateFromEvent(EventInfo eventInfo, String handlerName)
        {
            Type type = eventInfo.EventHandlerType;
            MethodInfo method = this.GetType().GetMethod(handlerName, BindingFlags.NonPublic | BindingFlags.Instance);
            return Delegate.CreateDelegate(type, this, method);
        }

        #endregion
    }
}
