/*
 * Adds fixed CORS response headers to every reply sent through an endpoint that carries this
 * behavior. ApplyDispatchBehavior registers a nested message inspector on the endpoint's dispatch
 * runtime. That inspector does nothing on the request side. Just before each reply leaves, it
 * finds or creates the reply's HTTP response property and adds four allow headers from one static
 * table. The other three IEndpointBehavior members are empty, so the behavior changes neither
 * binding parameters nor client proxies.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace DYMO.CALROREX.Printing.Service
{
    /// <summary>
    /// Endpoint behavior for writing custom headers to allow or restrict CORS (Cross Origin Resource Sharing)
    /// </summary>
    internal class CorsBehavior : IEndpointBehavior
    {
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            // The inspector is registered per endpoint at dispatch time, so only endpoints that
            // carry this behavior get the headers.
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(new CorsHeaderInjectingMessageInspector());
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        private class CorsHeaderInjectingMessageInspector : IDispatchMessageInspector
        {
            /// <summary>
            /// Static and only read, so one table is shared by all inspector instances; adding an
            /// entry here adds that header to every reply.
            /// </summary>
            private static IDictionary<string, string> _headersToInject = new Dictionary<string, string>
            {
                { "Access-Control-Allow-Origin", "*" },
                { "Access-Control-Allow-Methods", "POST,GET,PUT,DELETE,OPTIONS" },
                { "Access-Control-Allow-Headers", "X-Requested-With,X-Requested-By,Content-Type" },
                { "Access-Control-Allow-Credentials", "true" }
            };

            public object AfterReceiveRequest(ref Message request, IClientChannel channel, System.ServiceModel.InstanceContext instanceContext)
            {
                // No correlation state is needed, because BeforeSendReply works from the reply
                // alone.
                return null;
            }

            public void BeforeSendReply(ref Message reply, object correlationState)
            {
                try
                {
                    object httpResponse;
                    reply.Properties.TryGetValue("httpResponse", out httpResponse);
                    var httpHeader = httpResponse as HttpResponseMessageProperty;
                    // A reply with no HTTP response property yet gets a new one stored under the
                    // same key, so the headers still have somewhere to go.
                    if (httpHeader == null)
                    {
                        httpHeader = new HttpResponseMessageProperty();
                        reply.Properties["httpResponse"] = httpHeader;
                    }

                    foreach (var pair in _headersToInject)
                    {
                        // WebHeaderCollection.Add appends to an existing value rather than
                        // replacing it, so a header already set by the operation ends up with both
                        // values comma-joined.
                        httpHeader.Headers.Add(pair.Key, pair.Value);
                    }
                }
                catch (Exception ex)
                {
                    // The failure is logged with its inner exceptions and then rethrown, so the
                    // reply fails rather than going out without the CORS headers.
                    Logger.LogException("CORS BeforeSendReply failed", ex);
                    throw;
                }
            }
        }
    }
}
