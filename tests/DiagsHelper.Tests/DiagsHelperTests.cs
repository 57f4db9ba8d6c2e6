/*
 * Exercises DiagsHelper with the in-memory data store, a notification manager that records what it
 * gets, and BackendAlertManagement. Cache puts a fixed device tree and a chosen catalogue into the
 * static HardwareDiagsUtility.CachedEnumerationData, which the enumeration, save and running-test
 * methods are expected to read, so each test that depends on it sets it first. Check writes the
 * alert and sysinfo files into a new program data folder and runs CheckforHardwareFailure. It
 * returns the AlertFlowStatus left on the scan information and keeps the backend so its received
 * alerts can be inspected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.DomainModel.HardwareDiags;
using Torritix.DordeTor.Client.ServiceParts;
using Torritix.DordeTor.Client.Utilities.Helper;
using Xunit;

namespace Torritix.DordeTor.Client.DiagsHelper.Tests
{
    /// <summary>
    /// DiagsHelper as the service joins it; one class, as the cached enumeration is shared.
    /// </summary>
    public class DiagsHelperTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the helper and the recorded notifications
        /// start fresh every time.
        /// </summary>
        private readonly DiagsHelper Helper = new DiagsHelper(new DiagnosticDataTransformer());
        private readonly Notifications Notified = new Notifications();
        /// <summary>
        /// Set by Check, so ReceivedAlerts can be read after the run.
        /// </summary>
        private BackendAlertManagement Backend;

        /// <summary>
        /// Records each notification as "name:message", e.g. "RecommendationsAvailable:" when the
        /// message is empty, so a test can compare the whole list.
        /// </summary>
        private sealed class Notifications : List<string>, INotificationManager
        {
            public Task ProcessNotificationAsync(ENotificationName notificationName, string message)
            {
                Add(notificationName + ":" + message);
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Derives every field from the id, e.g. "N" gives "N name", "N description" and "N type";
        /// the capabilities are always c1 and c2.
        /// </summary>
        private static Device Device(string id, params Device[] children) => new Device
        {
            DeviceID = id, Name = id + " name", Description = id + " description", Type = id + " type",
            Capabilities = new List<string> { "c1", "c2" }, Devices = children.ToList()
        };

        /// <summary>
        /// One Script per key, in the given order.
        /// </summary>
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
            // The cache is static, so it outlives the test until the next call replaces it.
            HardwareDiagsUtility.CachedEnumerationData = new EnumerationData { systemInformation = systemInformation };
            return systemInformation;
        }

        /// <summary>
        /// Result and ResultKey get the same text.
        /// </summary>
        private static TestsCompleted Completed(string deviceId, string resultKey, params TestCompletes[] tests) =>
            new TestsCompleted { DeviceID = deviceId, Result = resultKey, ResultKey = resultKey, Tests = tests.ToList() };

        /// <summary>
        /// Same for a single test; the customer error code stays null unless given.
        /// </summary>
        private static TestCompletes Test(string key, string resultKey, string errorCode = null) =>
            new TestCompletes { Key = key, Name = key + " name", Result = resultKey, ResultKey = resultKey, CustomerErrorCode = errorCode };

        /// <summary>
        /// Checks a run with the given script result key, with the alert file (if any) and the
        /// sysinfo file in a new program data folder, against the backend's answers.
        /// </summary>
        private AlertFlowStatus Check(string resultKey, string alertFile, EAlertStatus alertStatus,
            ECaseRecommendationStatus caseStatus = ECaseRecommendationStatus.Recommendation, string caseId = null, EScanSource scanSource = EScanSource.ClickOnce)
        {
            string programDataDir = Directory.CreateTempSubdirectory().FullName;
            // With no alert file there is nothing to read, and the FAIL case without a file
            // expects the scan to end on ScanCompleteHw.
            if (alertFile != null)
            {
                File.WriteAllText(DiagnosticUtility.GetHwDiagResultsFilePath(programDataDir, EHwDiagFileType.Alert), alertFile);
            }
            // The sysinfo file gives device 3 the EPPID "CN0EPPID3".
            File.WriteAllText(DiagnosticUtility.GetHwDiagResultsFilePath(programDataDir, EHwDiagFileType.DiagnosticData), DiagXml.SysInfo);
            InMemoryCentralDataStore dataStore = new InMemoryCentralDataStore(programDataDir);
            // alertStatus, caseStatus and caseId set what the backend answers; "Replace" comes
            // back as AllRecommendationStatus.
            Backend = new BackendAlertManagement(dataStore, alertStatus, "Replace", caseStatus, caseId);
            DiagnosticScanInformation scanInformation = new DiagnosticScanInformation { ScanSource = scanSource };

            // Only the script result key is given; the failure details such as the trap id come
            // from the files.
            Helper.CheckforHardwareFailure(new DiagsRunningInformation { Scripts = new ScriptStatus { ResultKey = resultKey } }, dataStore, Backend, Notified, scanInformation);

            return scanInformation.AlertFlowStatus;
        }

        [Fact]
        public void GetFinalEnumerationResultMergesTheHardwareWithTheCatalogue()
        {
            // Z is not in the device tree and is dropped. N is found two levels down. D in "empty"
            // has no scripts, so D is dropped and then its category.
            SystemInformation systemInformation = Cache(Category("storage", Entry("X", "k1"), Entry("N", "k2", "k3"), Entry("Z", "k4")), Category("empty", new Devices { DeviceID = "D" }));

            EnumerationDiagCategory category = Assert.Single(Helper.GetFinalEnumerationResult(systemInformation));

            Assert.Equal(("storage", "storage name"), (category.CategoryID, category.Category));
            // Devices keep their catalogue order.
            Assert.Equal(new[] { "X", "N" }, category.Devices.Select(device => device.DeviceID));
            EnumerationDevices nested = category.Devices[1];
            // Description, name, type and capabilities come from the device tree; scripts come
            // from the catalogue.
            Assert.Equal(("N description", "N name", "N type"), (nested.Description, nested.Name, nested.Type));
            Assert.Equal(new[] { "c1", "c2" }, nested.Capabilities);
            Assert.Equal(new[] { "k2", "k3" }, nested.Scripts.Select(script => script.Key));
        }

        [Fact]
        public void GetFinalEnumerationResultKeepsOneDeviceOfATypeInASystemCategory()
        {
            SystemInformation systemInformation = Cache(Category("system", Entry("X", "k"), Entry("D", "k"), Entry("N", "k")));
            // X now shares D's type, so in the "system" category only the first of them, X, is
            // kept; N, of another type, stays.
            systemInformation.DeviceListMessage.Devices[0].Devices[0].Type = "D type";

            EnumerationDiagCategory category = Assert.Single(Helper.GetFinalEnumerationResult(systemInformation));

            Assert.Equal(new[] { "X", "N" }, category.Devices.Select(device => device.DeviceID));
        }

        [Fact]
        public void GetFinalEnumerationResultKeepsADeviceInTheCategoryWithMostScriptsForIt()
        {
            // D is listed in A with one script and in B with three, so it is kept only in B; Q has
            // no scripts and is dropped.
            SystemInformation systemInformation = Cache(Category("A", Entry("X", "1", "2", "3", "4", "5"), Entry("D", "1")), Category("B", new Devices { DeviceID = "Q" }, Entry("D", "1", "2", "3")));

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

            // One saved result with one row, whose ScriptKey joins D's catalogue scripts with a
            // comma.
            Assert.Equal("k2,k3", Assert.Single(Assert.Single(dataStore.SavedResults).HardwareDiagResultDetails).ScriptKey);
        }

        [Fact]
        public void ProcessErrorFromResponseProceedsWithData()
        {
            // Response data with no error proceeds as Success.
            Assert.Equal(HardwareDiagsUtility.EHwDiagProceedStatus.Success,
                Helper.ProcessErrorFromResponse(new MessageResponse { ResponseData = "progress" }, true, new DiagnosticScanInformation()).Item1);
        }

        [Fact]
        public void ProcessErrorFromResponseFailsOnAnErrorAndSkipsMissingDataUntilCompleted()
        {
            DiagnosticScanInformation scanInformation = new DiagnosticScanInformation();
            ErrorDetails error = new ErrorDetails { Code = 5, Description = "agent failed" };

            // An error fails even when data is present, and the same ErrorDetails comes back as
            // Item2.
            Assert.Equal(Tuple.Create(HardwareDiagsUtility.EHwDiagProceedStatus.Failure, error),
                Helper.ProcessErrorFromResponse(new MessageResponse { ErrorDetails = error, ResponseData = "progress" }, true, scanInformation));
            // With no data and the flag false, the response is skipped and no AlertFlowStatus is
            // set.
            Assert.Equal(HardwareDiagsUtility.EHwDiagProceedStatus.Skip, Helper.ProcessErrorFromResponse(new MessageResponse(), false, scanInformation).Item1);
            Assert.Null(scanInformation.AlertFlowStatus);

            // With no data and the flag true, the call fails with an error of code -1 and sets
            // title code 1002 without bringing the title to normal.
            var missing = Helper.ProcessErrorFromResponse(new MessageResponse(), true, scanInformation);

            Assert.Equal((HardwareDiagsUtility.EHwDiagProceedStatus.Failure, -1), (missing.Item1, missing.Item2.Code));
            Assert.Equal((1002, false), (scanInformation.AlertFlowStatus.TitleCode, scanInformation.AlertFlowStatus.IsTitleBringsToNormal));
        }

        /// <summary>
        /// A test at 50 wins over X's test at 0, though X comes first. With no test between 0 and
        /// 100, the test at 0 is taken. With all tests at 100, D's is taken.
        /// </summary>
        [Theory]
        [InlineData("X:100 0|N:100 50", "N description", 50)]
        [InlineData("X:100 0", "X description", 0)]
        [InlineData("X:100 100|D:100", "D description", 100)]
        public void GetCurrentRunningDeviceTestInfoTakesRunningThenPendingThenCompleted(string devices, string description, int progress)
        {
            // Only the device tree is needed here, to look up each device's description.
            Cache();
            // Entries split on '|' as "id:progress progress", each number being the current
            // progress of one test; "X:100 0|N:100 50" gives X tests at 100 and 0, and N tests at
            // 100 and 50.
            List<TestsRunning> testsRunning = devices.Split('|').Select(device => device.Split(':')).Select(device => new TestsRunning
            {
                DeviceID = device[0],
                Tests = device[1].Split(' ').Select(current => new Test { Progress = new TestProgress { Current = int.Parse(current) } }).ToList()
            }).ToList();

            TestRunning running = Helper.GetCurrentRunningDeviceTestInfo(new DiagsRunningInformation { TestsRunning = testsRunning });

            Assert.Equal((description, progress), (running.DeviceDescription, running.Test.Progress.Current));
        }

        /// <summary>
        /// Keys outside the lists, such as "pass", and null map to Unknown.
        /// </summary>
        [Theory]
        [InlineData("COMPLETED", HardwareDiagsUtility.EHwDiagScanResults.Passed)]
        [InlineData("SKIPPED", HardwareDiagsUtility.EHwDiagScanResults.Warning)]
        [InlineData("FAIL", HardwareDiagsUtility.EHwDiagScanResults.Failed)]
        [InlineData("USER ABORTED", HardwareDiagsUtility.EHwDiagScanResults.Cancelled)]
        [InlineData("NO DEVICE", HardwareDiagsUtility.EHwDiagScanResults.Error)]
        [InlineData("pass", HardwareDiagsUtility.EHwDiagScanResults.Unknown)]
        [InlineData(null, HardwareDiagsUtility.EHwDiagScanResults.Unknown)]
        public void GetHWDiagResultKeyCategoryMapsEachList(string resultKey, HardwareDiagsUtility.EHwDiagScanResults category)
        {
            Assert.Equal(category, Helper.GetHWDiagResultKeyCategory(resultKey));
        }

        [Fact]
        public void CheckforHardwareFailureSendsTheFailureForRecommendations()
        {
            bool? recommended = null;
            EventHandler<bool> onGetRecommendation = (sender, value) => recommended = value;
            // The event is static, so the handler is removed right after the run, before any
            // assert can throw and leave it attached.
            DiagsHelper.OnGetRecommendation += onGetRecommendation;

            AlertFlowStatus status = Check("FAIL", DiagXml.Log(DiagXml.TestRun("FAIL")), EAlertStatus.Success);

            DiagsHelper.OnGetRecommendation -= onGetRecommendation;
            // A confirmed failure with recommendations ends on ScanCompleteRc with title 0, and
            // the backend's "Replace" passes through.
            Assert.Equal((EPage.ScanCompleteRc, 0, true, "Replace"), (status.Page, status.TitleCode, status.IsSuccess, status.AllRecommendationStatus));
            Assert.True(recommended);
            AlertDetails alert = Assert.Single(Backend.ReceivedAlerts);
            // The alert joins the trap id from the alert file with the EPPID from the sysinfo
            // file, and is marked as user-raised rather than scheduled or monitored.
            Assert.Equal(("2000-0141", "CN0EPPID3", EEventSource.User, false), (alert.TrapId, alert.EPpid, alert.EventSource, alert.IsScheduledOrMonitoredAlert));
            // The alert points at the Alert.xml file that Check wrote.
            Assert.Equal("Alert.xml", Path.GetFileName(alert.DiagFilePath));
            Assert.Equal(new[] { "RecommendationsAvailable:" }, Notified);
        }

        /// <summary>
        /// A PASS script key ends on the Scan page even with a failing file. A USER ABORTED key
        /// ends on ScanCompleteHw, and so does a FAIL key when there is no alert file, the file
        /// shows no failure, or the backend answers other than Success; each case has its own title
        /// code. No case is a success or sends a notification.
        /// </summary>
        [Theory]
        [InlineData("PASS", "FAIL", EAlertStatus.Success, 4, true, EPage.Scan)]
        [InlineData("FAIL", null, EAlertStatus.Success, 4, true, EPage.ScanCompleteHw)]
        [InlineData("USER ABORTED", "USER ABORTED", EAlertStatus.Success, 3, true, EPage.ScanCompleteHw)]
        [InlineData("FAIL", "PASS", EAlertStatus.Success, 4, true, EPage.ScanCompleteHw)]
        [InlineData("FAIL", "FAIL", EAlertStatus.NetworkNotAvailable, 4, false, EPage.ScanCompleteHw)]
        [InlineData("FAIL", "FAIL", EAlertStatus.PreAuthCanceled, 1004, false, EPage.ScanCompleteHw)]
        [InlineData("FAIL", "FAIL", EAlertStatus.DuplicateAlert, 0, false, EPage.ScanCompleteHw)]
        [InlineData("FAIL", "FAIL", EAlertStatus.ExportLogFail, 1006, false, EPage.ScanCompleteHw)]
        public void CheckforHardwareFailureGivesTheTitleOfEachOutcome(string resultKey, string fileResult, EAlertStatus alertStatus, int titleCode, bool isTitleBringsToNormal, EPage page)
        {
            // A null file result writes no alert file.
            AlertFlowStatus status = Check(resultKey, fileResult == null ? null : DiagXml.Log(DiagXml.TestRun(fileResult)), alertStatus);

            Assert.Equal((titleCode, isTitleBringsToNormal, page, false), (status.TitleCode, status.IsTitleBringsToNormal, status.Page, status.IsSuccess));
            Assert.Empty(Notified);
        }

        /// <summary>
        /// With SelfSolve and a case id, the scan ends on ScanCompleteCC and sends CaseCreated with
        /// the id only for a ClickOnce scan. An empty case id falls back to ScanCompleteHw and
        /// brings the title to normal.
        /// </summary>
        [Theory]
        [InlineData("C-1", EScanSource.ClickOnce, EPage.ScanCompleteCC, false, "CaseCreated:C-1")]
        [InlineData("C-1", EScanSource.None, EPage.ScanCompleteCC, false, null)]
        [InlineData("", EScanSource.ClickOnce, EPage.ScanCompleteHw, true, null)]
        public void CheckforHardwareFailureOpensACaseForSelfSolve(string caseId, EScanSource scanSource, EPage page, bool isTitleBringsToNormal, string notification)
        {
            AlertFlowStatus status = Check("FAIL", DiagXml.Log(DiagXml.TestRun("FAIL")), EAlertStatus.Success, ECaseRecommendationStatus.SelfSolve, caseId, scanSource);

            Assert.Equal((1, page, isTitleBringsToNormal, true), (status.TitleCode, status.Page, status.IsTitleBringsToNormal, status.IsSuccess));
            Assert.Equal(notification == null ? new string[0] : new[] { notification }, Notified);
        }

        [Fact]
        public void GetFailureErrorCodesListsTheFirstCodeOfEachTestOfFailedDevices()
        {
            // D failed, with t1 listed twice and t2 passing; X passed and is left out.
            DiagsRunningInformation information = new DiagsRunningInformation
            {
                TestsCompleted = new List<TestsCompleted>
                {
                    Completed("X", "PASS", Test("t1", "PASS")),
                    Completed("D", "FAIL", Test("t1", "FAIL", "2000-1"), Test("t2", "PASS"), Test("t1", "FAIL", "2000-9"))
                }
            };

            HardwareErrorCodeDetails failed = Assert.Single(Helper.GetFailureErrorCodes(information));

            Assert.Equal("D", failed.DevideID);
            // Keyed by test key: t1 keeps its first code, and the passing t2 is still listed with
            // no code.
            Assert.Equal(new Dictionary<string, string> { { "t1", "2000-1" }, { "t2", null } }, failed.TestErrorCodes);
        }

        [Fact]
        public void SaveHardwareTestResultSavesEachCompletedTestWithItsDeviceAndCategory()
        {
            Cache(Category("storage", Entry("N", "k1", "k2")));
            InMemoryCentralDataStore dataStore = new InMemoryCentralDataStore(null);
            TestCompletes failed = Test("t", "FAIL", "2000-1");
            // Durations are checked as formatted text, e.g. 30 seconds as "00:00:30".
            failed.Duration = TimeSpan.FromSeconds(30);
            DiagsRunningInformation run = new DiagsRunningInformation
            {
                Scripts = new ScriptStatus { Result = "Fail", ResultKey = "FAIL", Duration = TimeSpan.FromSeconds(90) },
                TestsCompleted = new List<TestsCompleted> { Completed("N", "FAIL", failed, Test("u", "")) }
            };

            // Only flow type and scan source are set; the launch context is still expected to come
            // out as Manual.
            Helper.SaveHardwareTestResult(run, dataStore, new DiagnosticScanInformation { DiagnosticFlowType = EDiagnosticFlowType.Advanced, ScanSource = EScanSource.ClickOnce });

            HardwareDiagResults saved = Assert.Single(dataStore.SavedResults);
            Assert.Equal((EDiagnosticFlowType.Advanced, EScanSource.ClickOnce, ELaunchContext.Manual), (saved.SourceType, saved.ScanSource, saved.LaunchContext));
            // The raw script result is kept, while its key is replaced by the category name from
            // GetHWDiagResultKeyCategory, so "FAIL" becomes "Failed"; 90 seconds reads "00:01:30".
            Assert.Equal(("Fail", "Failed", "00:01:30"), (saved.ScriptResult, saved.ScriptResultKey, saved.ScriptDuration));
            HardwareDiagResultDetails row = saved.HardwareDiagResultDetails[0];
            Assert.Equal(("Failed", "Failed", "FAIL", "FAIL", "00:00:30"), (row.TestResultKey, row.DeviceResultKey, row.TestResult, row.DeviceResult, row.TestDuration));
            Assert.Equal(("N description", "c1,c2", "N name"), (row.Description, row.Capabilities, row.Type));
            // Category and script keys come from the catalogue entry for N, with scripts joined by
            // a comma.
            Assert.Equal(("storage", "storage name", "k1,k2"), (row.CatagoryId, row.Category, row.ScriptKey));
            Assert.Equal(("t name", "N", "2000-1"), (row.TestName, row.DeviceId, row.CustomerErrorCode));
            // The test with an empty result key gets "Unknown" as both its result and its key.
            Assert.Equal(("Unknown", "Unknown"), (saved.HardwareDiagResultDetails[1].TestResult, saved.HardwareDiagResultDetails[1].TestResultKey));
        }
    }
}
