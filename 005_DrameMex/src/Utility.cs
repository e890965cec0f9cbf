/*
 * Extends ServiceController with a wait for a target status that can be cancelled through a wait
 * handle.
 */
using System;
using System.ComponentModel;
using System.ServiceProcess;
using System.Threading;

namespace DrameMex
{
    static class Utility
    {
        public static bool WaitForStatus(this ServiceController serviceController, ServiceControllerStatus desiredStatus, WaitHandle cancelEvent)
        {
            if (!Enum.IsDefined(typeof(ServiceControllerStatus), desiredStatus))
                throw new InvalidEnumArgumentException("desiredStatus", (int)desiredStatus, typeof(ServiceControllerStatus));

            serviceController.Refresh();
            // Polls every 250 ms. On cancel it refreshes once more and returns whether the target
            // status was reached, so false means the wait was cancelled first.
            while (serviceController.Status != desiredStatus)
            {
                bool cancelled = cancelEvent.WaitOne(250);
                serviceController.Refresh();
                if (cancelled)
                    return serviceController.Status == desiredStatus;
            }
            return true;
        }        
    }
}
