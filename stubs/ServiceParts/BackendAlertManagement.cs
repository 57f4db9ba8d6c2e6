// Stand-in for the service's alert management and the backend it talks to, which are not part
// of this repository: it answers with the statuses and case id it was made with.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.DomainModel;

namespace Torritix.DordeTor.Client.ServiceParts
{
    /// <summary>
    /// Alert management that keeps the alerts it is sent and gives fixed answers.
    /// </summary>
    public class BackendAlertManagement : IAlertManagement
    {
        private readonly InMemoryCentralDataStore DataStore;
        private readonly EAlertStatus AlertStatus;
        private readonly string RecommendationStatus;
        private readonly ECaseRecommendationStatus CaseRecommendationStatus;
        private readonly string CaseId;

        public BackendAlertManagement(InMemoryCentralDataStore dataStore, EAlertStatus alertStatus, string recommendationStatus,
            ECaseRecommendationStatus caseRecommendationStatus, string caseId)
        {
            DataStore = dataStore;
            AlertStatus = alertStatus;
            RecommendationStatus = recommendationStatus;
            CaseRecommendationStatus = caseRecommendationStatus;
            CaseId = caseId;
        }

        /// <summary>
        /// Each alert sent for recommendation, in order.
        /// </summary>
        public List<AlertDetails> ReceivedAlerts { get; } = new List<AlertDetails>();

        public Task<EAlertStatus> GetRecommendationAsync(List<AlertDetails> alerts, bool isScheduledOrMonitored)
        {
            ReceivedAlerts.AddRange(alerts);
            alerts.ForEach(alert => alert.AlertRecommendations = new AlertRecommendation { RecommendationStatus = RecommendationStatus });
            DataStore.LastAlertBatch = alerts;
            return Task.FromResult(AlertStatus);
        }

        public Task<ECaseRecommendationStatus> ProcessRecommendationResultAsync()
        {
            return Task.FromResult(CaseRecommendationStatus);
        }

        public Task<IEnumerable<CaseDetails>> CreateCaseAsync(bool isScheduledOrMonitored)
        {
            IEnumerable<CaseDetails> cases = string.IsNullOrEmpty(CaseId)
                ? Enumerable.Empty<CaseDetails>()
                : new[] { new CaseDetails { CaseId = CaseId } };
            return Task.FromResult(cases);
        }
    }
}
