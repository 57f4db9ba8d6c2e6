using Torritix.Client.Framework.Interfaces;
using Torritix.DordeTor.Client.DomainModel;
using System.Collections.Generic;

namespace Torritix.DordeTor.Client.DiagsHelper
{
    /// <summary>
    /// Manages helper agents loaded inside the service. UnLoadPluginsAndTerminateSubAgents waits
    /// one second by default, and a null agentsToSkip skips no agent.
    /// IsAgentAvailableForRequestedSource tells whether the agent can serve a request type from the
    /// given source before it is sent there.
    /// </summary>
    public interface ITerminateAgents
    {
        /// <summary>
        /// Function is called to unload the loaded agent sub plugins in DordeTorService to avoid memory leak.
        /// </summary>
        /// <param name="agent"> Agent instance </param>
        /// <param name="sourceServiceType"> source Info </param>
        /// <param name="timeOutInSecs"> Time out value in seconds </param>
        void UnLoadPluginsAndTerminateSubAgents(IAgent agent, EServiceType sourceServiceType, int timeOutInSecs = 1, List<EServiceType> agentsToSkip = null);

        /// <summary>
        ///  Function is called to check the availability of the agent for Internal Client request type.
        /// </summary>
        /// <param name="agent"> Agent instance </param>
        /// <param name="sourceServiceType"> source Info </param>
        /// <param name="type"> Type of the Request </param>
        bool IsAgentAvailableForRequestedSource(IAgent agent, EServiceType sourceServiceType, System.Type type);

        /// <summary>
        ///  Function is called to terminate the loaded sub plugin agents in DordeTorService.
        /// </summary>
        /// <param name="agent"> Agent instance </param>
        void TerminateSubAgents(IAgent agent);
    }
}
