/*
 * Traces the HTTP method and all headers of each incoming request, and the status code and all
 * headers of each outgoing reply. Any failure while reading them, such as a missing or differently
 * typed HTTP property, is logged through Logger.LogException and swallowed. The message is never
 * altered, and a tracing error does not fail the call.
 */
using System;
using System.Diagnostics;
using System.Text;
using dms = System.ServiceModel.Dispatcher;

using System.ServiceModel.Channels;
using System.ServiceModel;

namespace DYMO.CALROREX.Printing.Service
{
    internal class MessageInspector : dms.IDispatchMessageInspector
    {
        public object AfterReceiveRequest(ref Message request, IClientChannel channel, System.ServiceModel.InstanceContext instanceContext)
        {
            try
            {
                // The as-cast yields null for any other type, and the next line then throws into
                // the catch below.
                var reqProp = request.Properties["httpRequest"] as HttpRequestMessageProperty;
                var msg = new StringBuilder("Request received: " + reqProp.Method);
                foreach (var h in reqProp.Headers.AllKeys)
                {
                    msg.AppendFormat("\r\n    {0}: {1}", h, reqProp.Headers[h]);
                }

                Trace.TraceInformation(msg.ToString());
            }
            catch (Exception ex)
            {
                Logger.LogException("AfterReceiveRequest in MessageInspector failed", ex);
            }

            // No correlation state is passed on to BeforeSendReply.
            return null;
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
            try
            {
                var resProp = reply.Properties["httpResponse"] as HttpResponseMessageProperty;
                var msg = new StringBuilder("Sending reply: " + resProp.StatusCode);
                foreach (var h in resProp.Headers.AllKeys)
                {
                    msg.AppendFormat("\r\n    {0}: {1}", h, resProp.Headers[h]);
                }
                
                Trace.TraceInformation(msg.ToString());
            }
            catch (Exception ex)
            {
                // Unlike in the CORS inspector, failures here are not rethrown.
                Logger.LogException("BeforeSendReply in MessageInspector failed", ex);
            }
        }
    }
}
