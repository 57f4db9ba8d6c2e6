using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.DomainModel.HardwareDiags;
using Torritix.DordeTor.Client.ServiceParts;
using Xunit;

namespace Torritix.DordeTor.Client.DiagsHelper.Tests
{
    /// <summary>
    /// DiagsHelper as the service joins it; one class, as the cached enumeration is shared.
    /// </summary>
    public class DiagsHelperTests
    {
        private readonly DiagsHelper Helper = new DiagsHelper(new DiagnosticDataTransformer());

        private static Device Device(string id, params Device[] children) => new Device
        {
            DeviceID = id, Name = id + " name", Description = id + " description", Type = id + " type",
            Capabilities = new List<string> { "c1", "c2" }, Devices = children.ToList()
        };

        private static Devices Entry(string id, params string[] scripts) =>
            new Devices { DeviceID = id, Scripts = scripts.Select(key => new Script { Key = key }).ToList() };

        private static DiagCategory Category(string id, params Devices[] devices) =>
            new DiagCategory { Category = id + " name", CategoryID = id, Devices = devices.ToList() };

        /// <summary>
        /// Caches the system SYS with children X and D, D with child N, and the given catalogue.
        /// </summary>
        private static SystemInformation Cache(params DiagCategory[] categories)
        {
            SystemInformation systemInformation = new SystemInformation
            {
                DeviceListMessage = new DeviceListMessage { Devices = new List<Device> { Device("SYS", Device("X"), Device("D", Device("N"))) } },
                DiagsListMessage = new DiagsListMessage { DiagCategories = categories.ToList() }
            };
            HardwareDiagsUtility.CachedEnumerationData = new EnumerationData { systemInformation = systemInformation };
            return systemInformation;
        }

        private static TestsCompleted Completed(string deviceId, string resultKey, params TestCompletes[] tests) =>
            new TestsCompleted { DeviceID = deviceId, Result = resultKey, ResultKey = resultKey, Tests = tests.ToList() };

        private static TestCompletes Test(string key, string resultKey, string errorCode = null) =>
            new TestCompletes { Key = key, Name = key + " name", Result = resultKey, ResultKey = resultKey, CustomerErrorCode = errorCode };

        [Fact]
        public void GetFinalEnumerationResultKeepsADeviceInTheCategoryWithMostScriptsForIt()
        {
            SystemInformation systemInformation = Cache(Category("A", Entry("X", "1", "2", "3", "4", "5"), Entry("D", "1")), Category("B", Entry("D", "1", "2", "3")));

            List<EnumerationDiagCategory> result = Helper.GetFinalEnumerationResult(systemInformation);

            Assert.Equal(new[] { "A:X", "B:D" }, result.SelectMany(category => category.Devices.Select(device => category.CategoryID + ":" + device.DeviceID)));
        }

        [Fact]
        public void SaveHardwareTestResultTakesTheScriptsOfTheSavedDevice()
        {
            Cache(Category("A", Entry("X", "k1"), Entry("D", "k2", "k3")));
            InMemoryCentralDataStore dataStore = new InMemoryCentralDataStore(null);

            Helper.SaveHardwareTestResult(new DiagsRunningInformation { TestsCompleted = new List<TestsCompleted> { Completed("D", "PASS", Test("t", "PASS")) } },
                dataStore, new DiagnosticScanInformation());

            Assert.Equal("k2,k3", Assert.Single(Assert.Single(dataStore.SavedResults).HardwareDiagResultDetails).ScriptKey);
        }
    }
}
