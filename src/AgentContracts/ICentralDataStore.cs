/*
 * The data store contract used by the diagnostics flow: it reads install details, saves a run's
 * hardware results and returns the last alert batch that has recommendations.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Torritix.DordeTor.Client.DomainModel;

namespace Torritix.DordeTor.Client.AgentContracts
{
    /// <summary>
    /// The service's data store.
    /// </summary>
    public interface ICentralDataStore
    {
        Task<InstallDetails> GetInstallDetailsAsync();

        Task SaveHwDiagResultAsync(HardwareDiagResults hardwareDiagResults);

        Task<IEnumerable<AlertDetails>> GetAlertsOfLastUpdatedBatchWithRecommendationAsync();
    }
}
