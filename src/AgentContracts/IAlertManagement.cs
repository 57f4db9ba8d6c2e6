using System.Collections.Generic;
using System.Threading.Tasks;
using Torritix.DordeTor.Client.DomainModel;

namespace Torritix.DordeTor.Client.AgentContracts
{
    /// <summary>
    /// Sends alerts to the backend for recommendations, and opens cases.
    /// </summary>
    public interface IAlertManagement
    {
        Task<EAlertStatus> GetRecommendationAsync(List<AlertDetails> alerts, bool isScheduledOrMonitored);

        Task<ECaseRecommendationStatus> ProcessRecommendationResultAsync();

        Task<IEnumerable<CaseDetails>> CreateCaseAsync(bool isScheduledOrMonitored);
    }
}
