// Stand-in for the service's shared agent framework (Torritix.Client.Framework), which is not
// part of this repository. Only the agent interface that ITerminateAgents names is here.
namespace Torritix.Client.Framework.Interfaces
{
    /// <summary>
    /// An agent loaded by the service; the real framework's members are not used by this library.
    /// </summary>
    public interface IAgent
    {
    }
}
