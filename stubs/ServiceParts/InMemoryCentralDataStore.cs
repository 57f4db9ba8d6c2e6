// Stand-in for the service's central data store, which is not part of this repository: it keeps
// what it is given in memory.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.DomainModel;

namespace Torritix.DordeTor.Client.ServiceParts
{
    /// <summary>
    /// Central data store in memory.
    /// </summary>
    public class InMemoryCentralDataStore : ICentralDataStore
    {
        private readonly string ProgramDataDir;

        public InMemoryCentralDataStore(string programDataDir)
        {
            ProgramDataDir = programDataDir;
        }

        /// <summary>
        /// Each result saved, in order.
        /// </summary>
        public List<HardwareDiagResults> SavedResults { get; } = new List<HardwareDiagResults>();

        /// <summary>
        /// The last batch of alerts that got recommendations.
        /// </summary>
        public IEnumerable<AlertDetails> LastAlertBatch { get; set; } = Enumerable.Empty<AlertDetails>();

        public Task<InstallDetails> GetInstallDetailsAsync()
        {
            return Task.FromResult(new InstallDetails { ProgramDataDir = ProgramDataDir });
        }

        public Task SaveHwDiagResultAsync(HardwareDiagResults hardwareDiagResults)
        {
            SavedResults.Add(hardwareDiagResults);
            return Task.CompletedTask;
        }

        public Task<IEnumerable<AlertDetails>> GetAlertsOfLastUpdatedBatchWithRecommendationAsync()
        {
            return Task.FromResult(LastAlertBatch);
        }
    }
}
