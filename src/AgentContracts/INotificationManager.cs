using System.Threading.Tasks;
using Torritix.DordeTor.Client.DomainModel;

namespace Torritix.DordeTor.Client.AgentContracts
{
    /// <summary>
    /// Shows notifications to the user.
    /// </summary>
    public interface INotificationManager
    {
        Task ProcessNotificationAsync(ENotificationName notificationName, string message);
    }
}
