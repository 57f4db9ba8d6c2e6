// Stand-in for the service's notification manager (the toast), which is not part of this
// repository: it writes each notification to the console.
using System;
using System.Threading.Tasks;
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.DomainModel;

namespace Torritix.DordeTor.Client.ServiceParts
{
    /// <summary>
    /// Notification manager that writes to the console.
    /// </summary>
    public class ConsoleNotificationManager : INotificationManager
    {
        public Task ProcessNotificationAsync(ENotificationName notificationName, string message)
        {
            Console.WriteLine($"Notification {notificationName}: {message}");
            return Task.CompletedTask;
        }
    }
}
