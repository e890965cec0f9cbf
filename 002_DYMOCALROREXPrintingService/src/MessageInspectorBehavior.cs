/*
 * Adds a message inspector to the service side of a WCF endpoint. The other three behavior members
 * are empty, so bindings, client runtimes and validation stay unchanged.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace DYMO.CALROREX.Printing.Service
{
    /// <summary>
    /// Endpoint behavior tracing the requests and replies (Settings.Verbose)
    /// </summary>
    internal class MessageInspectorBehavior : IEndpointBehavior
    {
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            // Each call adds a new MessageInspector to the dispatch runtime's list, so applying
            // the behavior twice to one endpoint adds two inspectors.
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(new MessageInspector());
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
