/*
 * Turns the cached hardware-diagnostics enumeration and diagnostic data into the results the
 * client uses. It merges diag categories with the enumerated device tree, works out which test is
 * running, flattens completed test results for saving, and collects failure error codes. After a
 * failed or cancelled scan it drives alert, recommendation and case processing into an
 * AlertFlowStatus. Device lookups search a device tree depth-first with case-insensitive ID
 * matching. Several methods read HardwareDiagsUtility.CachedEnumerationData.systemInformation, so
 * that cache must be filled before they run, and most public methods log exceptions instead of
 * throwing them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Torritix.DordeTor.Client.AgentContracts;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.Logger;
using Torritix.DordeTor.Client.Utilities;
using Torritix.DordeTor.Client.Utilities.Helper;

namespace Torritix.DordeTor.Client.DiagsHelper
{
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    public partial class DiagsHelper : IDiagsHelper
    {
        /// <summary>
        /// Reads alerts from the diagnostics output files and reports whether a run was aborted;
        /// only ProcessHardwareDiagAlerts uses it.
        /// </summary>
        private readonly IDiagnosticDataTransformer DiagnosticDataTransformer;
        private readonly ILogger Logger = LogManager.GetLogger(typeof(DiagsHelper));

        /// <summary>
        /// Static, so subscribers hear every instance. It is raised with a null sender after a
        /// failed or cancelled scan, carrying true only when the alert flow produced a non-empty
        /// recommendation status string.
        /// </summary>
        public static event EventHandler<bool> OnGetRecommendation;

        #region Constructors


        public DiagsHelper(IDiagnosticDataTransformer diagnosticDataTransformer)

        {
            DiagnosticDataTransformer = diagnosticDataTransformer;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Builds the category list shown for enumeration: for each usable diag category, the
        /// devices it lists are matched against the enumerated devices and filtered by
        /// UpdateDevices. The enumerated devices come from the children of the first top-level
        /// device in DeviceListMessage.
        /// </summary>
        public List<EnumerationDiagCategory> GetFinalEnumerationResult(SystemInformation systemInfo)
        {
            List<EnumerationDiagCategory> result = new List<EnumerationDiagCategory>();

            try {

                // Get all the enumeration result in device structure.
                List<Device> enumerationDeviceList = systemInfo?.DeviceListMessage?.Devices?.FirstOrDefault()
                    ?.Devices;

                // Get all the diag categories.
                List<DiagCategory> diagsCategories = systemInfo?.DiagsListMessage?.DiagCategories;

                // If either list is missing, the result is an empty list, not null.
                if (diagsCategories != null && enumerationDeviceList != null)
                {
                    foreach (DiagCategory category in diagsCategories)
                    {
                        if (IsValidCategory(category))
                        {
                            EnumerationDiagCategory enumerationCategory = new EnumerationDiagCategory
                            {
                                Category = category.Category,
                                CategoryID = category.CategoryID
                            };

                            // All categories are passed along so UpdateDevices can give each
                            // device only to the category with the most scripts for it.
                            enumerationCategory.Devices = UpdateDevices(category, enumerationDeviceList, diagsCategories);

                            // Categories whose devices were all filtered out are dropped, so every
                            // returned category has at least one device.
                            if (enumerationCategory.Devices != null && enumerationCategory.Devices.Count > 0)
                            {
                                result.Add(enumerationCategory);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged; categories added before the exception stay in the
                // returned list.
                Logger.Error(
                    $"Error Occurred while merging the device and diags list, {ex.Message}.");
            }

            return result;
        }

        /// <summary>
        /// Update Devices
        /// </summary>
        /// <param name="category">diagcategory</param>
        /// <param name="enumeratedDevices">enumeratedDevices</param>
        /// <param name="categories">categories</param>
        /// <returns></returns>
        private static List<EnumerationDevices> UpdateDevices(DiagCategory category, List<Device> enumeratedDevices, List<DiagCategory> categories)
        {
            // Builds the device entries one category contributes; the loop relies on
            // category.Devices being non-null, which GetFinalEnumerationResult ensures through
            // IsValidCategory.
            List<EnumerationDevices> devices = new List<EnumerationDevices>();

            foreach (Devices dev in category.Devices)
            {
                if (IsValidDevice(dev))
                {
                    // A device is kept only when it has scripts, is found in the enumeration tree,
                    // is not already in this category's list (exact DeviceID match), is not better
                    // served by another category, and is not a repeated type in a system category.
                    Device result = GetMatchedDevice(enumeratedDevices, dev);

                    //For Valid, Enumeration List
                    if (result != null && !devices.Any(x => x.DeviceID == dev.DeviceID) && !IsAnotherCategoryBestForDevice(categories, category, dev) && !IsDuplicateCategory(category, devices, result))
                    {
                        // Identity and hardware details come from the enumerated device, while the
                        // scripts come from the category's own entry for it.
                        EnumerationDevices device = new EnumerationDevices
                        {
                            DeviceID = dev.DeviceID,
                            Description = result.Description,
                            Name = result.Name,
                            Capabilities = result.Capabilities,
                            Scripts = dev.Scripts,
                            Type = result.Type,
                            Manufacturer = result.Manufacturer,
                            Model = result.Model,
                            PPID = result.PPID
                        };
                        devices.Add(device);
                    }
                }
            }
            return devices;
        }

        /// <summary>
        /// Gets the device details from the given enumeration list based on the device id.
        /// First the top level devices are searched, if not found the child devices
        /// are searched recursively.
        /// </summary>
        /// <param name="enumerationDeviceList">Enumeration device list</param>
        /// <param name="devices">Device id</param>
        /// <returns></returns>
        private static Device GetMatchedDevice(List<Device> enumerationDeviceList, Devices devices)
        {
            // A missing ID or list means no match; this also keeps the ToLower calls below from
            // running on null.
            if (devices == null || devices.DeviceID == null || enumerationDeviceList == null)
            {
                return null;
            }

            // First pass checks only the top-level devices, lower-casing both IDs so "ABC" matches
            // "abc".
            Device matchedDevice = enumerationDeviceList.FirstOrDefault(x => !string.IsNullOrEmpty(x.DeviceID) && x.DeviceID.ToLower().Equals(devices.DeviceID.ToLower()));

            if (matchedDevice == null)
            {
                // Falls back to a depth-first search under each top-level device, returning the
                // first hit in list order.
                foreach (Device enumeratedDevices in enumerationDeviceList)
                {
                    matchedDevice = GetDeviceDetails(devices, enumeratedDevices);

                    if (matchedDevice != null)
                    {
                        break;
                    }
                }
            }

            return matchedDevice;
        }

        /// <summary>
        /// Searches each device in the list and its descendants, using GetMatchedDeviceDetails
        /// (case-insensitive), and returns the first match in list order or null.
        /// </summary>
        private static Device GetMatchedDevice(List<Device> deviceList, string deviceID)
        {
            Device device = null;
            foreach (Device enumeratedDevices in deviceList)
            {
                device = GetMatchedDeviceDetails(deviceID, enumeratedDevices);
                if (device != null)
                {
                    break;
                }
            }
            return device;
        }

        /// <summary>
        /// Duplicate Reports
        /// </summary>
        /// <param name="diagCategory">diagcategory</param>
        /// <param name="deviceList">enumeration</param>
        /// <param name="matchedDevice">matcheddevice</param>
        /// <returns></returns>
        private static bool IsDuplicateCategory(DiagCategory diagCategory, List<EnumerationDevices> deviceList, Device matchedDevice)
        {
            // True only when a device of the same Type is already in the list and the category ID
            // is null or contains "system".
            if (diagCategory == null)
            {
                return false;
            }
            // The culture-aware comparison is still case-sensitive: "system-board" goes on to the
            // type check, while "System" or "Memory" returns false here.
            if (diagCategory.CategoryID != null && !diagCategory.CategoryID.Contains("system", StringComparison.InvariantCulture))
            {
                return false;
            }
            if (deviceList == null || matchedDevice == null)
            {
                return false;
            }

            // Example: if a "Disk" device is already listed, a second device whose enumerated Type
            // is also "Disk" is skipped for this category.
            return deviceList.Any(x => x.Type == matchedDevice.Type);
        }

        private static bool IsValidDevice(Devices devices)
        {
            // A device entry without any scripts has nothing to run, so it is never listed.
            return devices != null && devices.Scripts != null && devices.Scripts.Count > 0;
        }

        private static bool IsValidCategory(DiagCategory diagCategory)
        {
            // A category with no device entries is skipped before any matching is done.
            return diagCategory != null && diagCategory.Devices != null && diagCategory.Devices.Count > 0;
        }

        /// <summary>
        /// Checks whether the category with the most scripts for the given device is another category
        /// </summary>
        /// <param name="diagCategories">All diag categories</param>
        /// <param name="category">Current category</param>
        /// <param name="devices">Device</param>
        /// <returns></returns>
        private static bool IsAnotherCategoryBestForDevice(List<DiagCategory> diagCategories, DiagCategory category, Devices devices)
        {
            // Ranks every category that lists this device with scripts by its highest script count
            // for the device. Example: C1 lists device D with 3 scripts and C2 with 5; for C1 this
            // returns true, so D appears only under C2. On a tie the stable sort keeps the
            // earliest category in list order as best.
            return diagCategories
                .Where(x => x.Devices != null && x.Devices.Any(d => d.DeviceID != null && d.DeviceID.ToLower().Equals(devices.DeviceID.ToLower()) && d.Scripts != null && d.Scripts.Count > 0))
                .OrderByDescending(x => x.Devices.Where(d => d.DeviceID != null && d.DeviceID.ToLower().Equals(devices.DeviceID.ToLower()) && d.Scripts != null).Max(d => d.Scripts.Count))
                .FirstOrDefault()?.CategoryID != category.CategoryID;
        }

        /// <summary>
        /// Recursive depth-first lookup: returns this device if its ID matches case-insensitively,
        /// otherwise the first match found among its children, or null.
        /// </summary>
        private static Device GetDeviceDetails(Devices deviceIdObj, Device enumeratedDevices)
        {
            if (deviceIdObj == null || enumeratedDevices == null)
            {
                return null;
            }

            // Devices with an empty ID are never matched but their children are still searched.
            if (!string.IsNullOrEmpty(enumeratedDevices.DeviceID) && enumeratedDevices.DeviceID.ToLower().Equals(deviceIdObj.DeviceID.ToLower()))
            {
                return enumeratedDevices;
            }

            if (enumeratedDevices.Devices == null)
            {
                return null;
            }

            foreach (Device enumDevice in enumeratedDevices.Devices)
            {
                Device matchedResult = GetDeviceDetails(deviceIdObj, enumDevice);

                if (matchedResult != null)
                {
                    return matchedResult;
                }
            }

            return null;
        }

        /// <summary>
        /// Classifies a progress message. It gives Failure with the message's own ErrorDetails when
        /// it carries one, and Failure with code -1 when a completed run has no data. An unfinished
        /// message without data gives Skip; anything else gives Success. Skip and Success carry a
        /// new empty ErrorDetails rather than null.
        /// </summary>
        public Tuple<HardwareDiagsUtility.EHwDiagProceedStatus, ErrorDetails> ProcessErrorFromResponse(MessageResponse progressResponse, bool isCompleted, DiagnosticScanInformation diagnosticScanInformation)
        {
            HardwareDiagsUtility.EHwDiagProceedStatus status = HardwareDiagsUtility.EHwDiagProceedStatus.Success;

            if (progressResponse.ErrorDetails != null)
            {
                status = HardwareDiagsUtility.EHwDiagProceedStatus.Failure;
                Logger.Error($"Error occurred while processing progress message. Error Details: {progressResponse.ErrorDetails}");
                return Tuple.Create(status, progressResponse.ErrorDetails);
            }
            else if (progressResponse.ResponseData == null)
            {
                if (isCompleted)
                {
                    // Only this completed-without-data case writes to diagnosticScanInformation,
                    // setting title code 1002 and leaving the title not brought to normal.
                    diagnosticScanInformation.AlertFlowStatus = new AlertFlowStatus()
                    {
                        TitleCode = 1002,
                        IsTitleBringsToNormal = false
                    };

                    var errorDetails = new ErrorDetails()
                    {
                        Code = -1,
                        Description = "Hardware diagnostic response is not having data or having invalid data"
                    };

                    status = HardwareDiagsUtility.EHwDiagProceedStatus.Failure;
                    return Tuple.Create(status, errorDetails);
                }
                // An unfinished run with no data yet is not an error; the caller can wait for a
                // later message.
                status = HardwareDiagsUtility.EHwDiagProceedStatus.Skip;
                return Tuple.Create(status, new ErrorDetails());
            }

            return Tuple.Create(status, new ErrorDetails());
        }

        /// <summary>
        /// Get device and test information that are currently running
        /// </summary>
        /// <param name="runningDiagsInformation"></param>
        /// <returns></returns>
        public TestRunning GetCurrentRunningDeviceTestInfo(DiagsRunningInformation runningDiagsInformation)
        {
            // Returns null when there are no running-test groups or no enumerated devices. It
            // returns a TestRunning with no Test when no test is running, pending or finished.
            // Otherwise the device description is filled in, or left empty when the device is not
            // found.
            SystemInformation enumerationdata = HardwareDiagsUtility.CachedEnumerationData.systemInformation;
            TestRunning testRunning = null;

            try
            {
                if (runningDiagsInformation == null || runningDiagsInformation.TestsRunning == null || runningDiagsInformation.TestsRunning.Count <= 0 )
                {
                    return testRunning;
                }

                if(enumerationdata == null || enumerationdata.DeviceListMessage == null || enumerationdata.DeviceListMessage.Devices == null || enumerationdata.DeviceListMessage.Devices.Count <= 0)
                {
                    return testRunning;
                }

                // Item order is running, completed, pending tests followed by pending, running,
                // completed device IDs; the reads below rely on that order.
                Tuple<Test, Test, Test, string, string, string> tupleTestInfo = GetTestInfoInternal(runningDiagsInformation);
                Test runningTest = tupleTestInfo.Item1;
                Test recentCompletedTest = tupleTestInfo.Item2;
                Test pendingTest = tupleTestInfo.Item3;
                string pendingTestDeviceID = tupleTestInfo.Item4;
                string runningTestDeviceID = tupleTestInfo.Item5;
                string completedTestDeviceID = tupleTestInfo.Item6;

                testRunning = new TestRunning();

                string deviceId = string.Empty;

                // Priority is running, then pending, then recently completed, so a test in
                // progress always wins over the others.
                if (runningTest != null)
                {
                    testRunning.Test = runningTest;
                    deviceId = runningTestDeviceID;
                }
                else if (pendingTest != null)
                {
                    testRunning.Test = pendingTest;
                    deviceId = pendingTestDeviceID;
                }
                else if (recentCompletedTest != null)
                {
                    testRunning.Test = recentCompletedTest;
                    deviceId = completedTestDeviceID;
                }
                else
                {
                    return testRunning;
                }

                // The lookup starts at the first top-level device itself and recurses through its
                // children.
                Device matchedDevice = GetMatchedDeviceDetails(deviceId, enumerationdata.DeviceListMessage.Devices[0]);

                testRunning.DeviceDescription = matchedDevice != null ? matchedDevice.Description : string.Empty;
            }
            catch(Exception ex)
            {
                Logger.Error($"Error occurred while getting current running device and test. {ex.Message}");
                Logger.Error($"Error occurred while getting current running device and test. {ex.StackTrace}");
            }

            return testRunning;
        }

        /// <summary>
        /// API for getting the running test
        /// </summary>
        /// <param name="runningDiagsInformation">Instance of DiagsRunningInformation</param>
        /// <returns></returns>
        private static Tuple<Test, Test, Test, string, string, string> GetTestInfoInternal(DiagsRunningInformation runningDiagsInformation)
        {
            // Scans the running-test groups in order. The first test with progress strictly
            // between 0 and 100 ends the scan, and pending (progress 0) and completed (progress
            // 100) tests are tracked for the caller's fallback.
            Test runningTest = null;
            Test recentCompletedTest = null;
            Test pendingTest = null;
            string pendingTestDeviceID = string.Empty;
            string runningTestDeviceID = string.Empty;
            string completedTestDeviceID = string.Empty;

            // pendingTest is reassigned for every group, while its device ID changes only when one
            // is found. Example: group A has a test at 100 and group B one at 0; A sets the
            // completed test and ID, B sets the pending test and ID, and the caller then picks B's
            // pending test.
            foreach (TestsRunning testsRunning in runningDiagsInformation.TestsRunning)
            {
                // Find returns the first test in the group at, for example, progress 40; 0 and 100
                // do not count as running.
                runningTest = testsRunning.Tests.Find(x => x.Progress != null && x.Progress.Current > 0 && x.Progress.Current < 100);

                if (runningTest != null)
                {
                    runningTestDeviceID = testsRunning.DeviceID;
                    break;
                }

                pendingTest = testsRunning.Tests.Find(x => x.Progress != null && x.Progress.Current == 0);

                if (pendingTest != null)
                {
                    pendingTestDeviceID = testsRunning.DeviceID;
                }

                // A group's completed test is looked at only when that group has no pending test,
                // so a later group with a pending test leaves the earlier completed value in
                // place.
                if (pendingTest == null)
                {
                    recentCompletedTest = testsRunning.Tests.Find(x => x.Progress != null && x.Progress.Current == 100);

                    if (recentCompletedTest != null)
                    {
                        completedTestDeviceID = testsRunning.DeviceID;                        
                    }
                }
            }

            return Tuple.Create(runningTest, recentCompletedTest, pendingTest, pendingTestDeviceID, runningTestDeviceID, completedTestDeviceID);
        }

        /// <summary>
        /// Get the matched device details
        /// </summary>
        /// <param name="deviceId">Id of the device</param>
        /// <param name="enumeratedDevices">Enumerated devices</param>
        /// <returns></returns>
        private static Device GetMatchedDeviceDetails(string deviceId, Device enumeratedDevices)
        {
            // Depth-first lookup comparing IDs with CurrentCultureIgnoreCase; returns this device,
            // the first match in its subtree, or null.
            Device matchedDevice = null;

            if (enumeratedDevices == null || deviceId == null)
            {
                return null;
            }

            if (!(String.IsNullOrEmpty(enumeratedDevices.DeviceID)) && enumeratedDevices.DeviceID.Equals(deviceId, StringComparison.CurrentCultureIgnoreCase))
            {
                return enumeratedDevices;
            }

            if(enumeratedDevices.Devices == null)
            {
                return null;
            }

            foreach (Device enumDevice in enumeratedDevices.Devices)
            {
                // Checked before each recursive call so the search stops after the first child
                // subtree that yields a match.
                if(matchedDevice != null)
                {
                    break;
                }
                    
                matchedDevice = GetMatchedDeviceDetails(deviceId, enumDevice);                
            }

            return matchedDevice;
        }

        /// <summary>
        /// Flattens completed results into one detail record per test, across all device groups. If
        /// an exception occurs, the records built before it are returned.
        /// </summary>
        private List<HardwareDiagResultDetails> GetHardwareDiagResultDetails(DiagsRunningInformation diagProgressMessage)
        {
            List<HardwareDiagResultDetails> hardwareDiagResultsList = new List<HardwareDiagResultDetails>();

            try
            {
                if (diagProgressMessage.TestsCompleted != null)
                {
                    foreach (var completedTest in diagProgressMessage.TestsCompleted)
                    {
                        foreach (var res in completedTest.Tests)
                        {
                            GetHardwareDiagResultDetailsInternal(hardwareDiagResultsList, res, completedTest);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error occurred in GetHardwareDiagResultDetails. " + ex.Message);
            }
            return hardwareDiagResultsList;
        }

        /// <summary>
        /// Fills one detail record for a single test, combining the test's own result with its
        /// device group's result, device details and category details.
        /// </summary>
        private void GetHardwareDiagResultDetailsInternal(List<HardwareDiagResultDetails> hardwareDiagResultsList, TestCompletes res, TestsCompleted completedTest)
        {
            HardwareDiagResultDetails hardwareDiagnosticResults = new HardwareDiagResultDetails();

            // Keys are stored as enum names. Example: test key "FAIL" and device key "PASS" give
            // TestResultKey "Failed" and DeviceResultKey "Passed".
            hardwareDiagnosticResults.TestResultKey = GetHWDiagResultKeyCategory(res.ResultKey).ToString();
            hardwareDiagnosticResults.DeviceResultKey = GetHWDiagResultKeyCategory(completedTest.ResultKey).ToString();

            // A missing or empty result text is stored as the name of EHwDiagScanResults.Unknown.
            hardwareDiagnosticResults.TestResult = string.IsNullOrEmpty(res.Result) ? HardwareDiagsUtility.EHwDiagScanResults.Unknown.ToString() : res.Result;
            hardwareDiagnosticResults.DeviceResult = string.IsNullOrEmpty(completedTest.Result) ? HardwareDiagsUtility.EHwDiagScanResults.Unknown.ToString() : completedTest.Result;

            hardwareDiagnosticResults.TestDuration = res.Duration.ToString();

            // Description, Capabilities and Type come from the enumerated device, then category
            // ID, name and script keys from the diag list; both helpers leave the fields unset
            // when nothing matches.
            GetDeviceDetails(completedTest.DeviceID, hardwareDiagnosticResults);
            GetCategoryAndScriptDetails(completedTest.DeviceID, hardwareDiagnosticResults);
            hardwareDiagnosticResults.TestName = res.Name;
            hardwareDiagnosticResults.DeviceId = completedTest.DeviceID;
            hardwareDiagnosticResults.CustomerErrorCode = res.CustomerErrorCode;

            hardwareDiagResultsList.Add(hardwareDiagnosticResults);
        }

        /// <summary>
        /// Copies description, capabilities and name of the matching enumerated device from the
        /// cache into the record; returns without changes when the cache has no devices.
        /// </summary>
        private void GetDeviceDetails(string deviceID, HardwareDiagResultDetails hardwareDiagResultsDetails)
        {
            try
            {
                if (hardwareDiagResultsDetails != null)
                {
                    DeviceListMessage deviceList = HardwareDiagsUtility.CachedEnumerationData.systemInformation.DeviceListMessage;

                    if (deviceList == null)
                    {
                        Logger.Info("deviceList is null");
                        return;
                    }

                    List<Device> enumeratedDevices = deviceList.Devices;

                    if (enumeratedDevices == null || enumeratedDevices.Count == 0)
                    {
                        Logger.Info("enumeratedDevices is null");
                        return;
                    }

                    // The search covers the children of the first top-level device and their
                    // descendants, not that top-level device itself.
                    Device deviceData = GetMatchedDevice(enumeratedDevices.FirstOrDefault()?.Devices, deviceID);

                    if (deviceData != null)
                    {
                        hardwareDiagResultsDetails.Description = deviceData.Description;

                        if (deviceData.Capabilities != null)
                        {
                            // Example: capabilities ["a","b"] are stored as "a,b".
                            hardwareDiagResultsDetails.Capabilities = string.Join(",", deviceData.Capabilities);
                        }

                        // Type is taken from the device's Name, not from its Type.
                        hardwareDiagResultsDetails.Type = deviceData.Name;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception at GetDeviceDetails : {ex.Message}");
                Logger.Error($"Exception at GetDeviceDetails : {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Copies category ID and name and a comma-separated list of script keys for the device
        /// from the cached diag list; failures are logged with the device ID.
        /// </summary>
        private void GetCategoryAndScriptDetails(string deviceID, HardwareDiagResultDetails hardwareDiagResultsDetails)
        {
            try
            {
                var diagsListMessage = HardwareDiagsUtility.CachedEnumerationData.systemInformation.DiagsListMessage;

                if (diagsListMessage != null && hardwareDiagResultsDetails != null && deviceID != null)
                {
                    // Builds a deferred query yielding one category per device entry whose ID
                    // matches case-insensitively, so a category listing the device twice appears
                    // twice. Each Any and FirstOrDefault below re-runs it.
                    var category = diagsListMessage.DiagCategories
                        .Where(diagCategory => diagCategory.Devices != null)
                        .SelectMany(diagCategory => diagCategory.Devices, (diagCategory, device) => new { diagCategory, device })
                        .Where(d => d.device != null && d.device.DeviceID != null && d.device.DeviceID.Equals(deviceID, StringComparison.CurrentCultureIgnoreCase))
                        .Select(d => d.diagCategory);

                    if (category != null && category.Any())
                    {
                        // Scripts come from this device's entry in the first matching category.
                        List<Script> scripts = category.SelectMany(itm => itm.Devices)?.FirstOrDefault(d => d?.DeviceID != null && d.DeviceID.Equals(deviceID, StringComparison.CurrentCultureIgnoreCase))?.Scripts;

                        // ID and name both come from the first matching category in list order.
                        hardwareDiagResultsDetails.CatagoryId = category?.FirstOrDefault()?.CategoryID;
                        hardwareDiagResultsDetails.Category = category?.FirstOrDefault()?.Category;

                        if (scripts != null)
                        {
                            // Example: scripts with keys a and b give ScriptKey "a,b".
                            hardwareDiagResultsDetails.ScriptKey = string.Join(",", scripts.Select(x => x.Key).ToList());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"Issue for device ID: {deviceID}. Exception at GetCategoryAndScriptDetails : {ex.Message}");
            }
        }

        /// <summary>
        /// Builds one HardwareDiagResults record from a progress message, with one detail entry per
        /// completed test plus the overall script result, and passes it to the data store. Nothing
        /// is saved when diagProgressMessage is null.
        /// </summary>
        public void SaveHardwareTestResult(DiagsRunningInformation diagProgressMessage, ICentralDataStore centralDataStore, DiagnosticScanInformation diagnosticScanInformation)
        {
            try
            {
                Logger.Info("Saving Hardware Test Results");

                if (diagProgressMessage != null)
                {
                    var records = new HardwareDiagResults()
                    {
                        HardwareDiagResultDetails = this.GetHardwareDiagResultDetails(diagProgressMessage),
                        SourceType = diagnosticScanInformation.DiagnosticFlowType,
                        ScanSource = diagnosticScanInformation.ScanSource,
                        LaunchContext = diagnosticScanInformation.LaunchContext
                    };

                    // Without a Scripts block the overall script result, key and duration stay
                    // unset.
                    if (diagProgressMessage.Scripts != null)
                    {
                        records.ScriptResult = diagProgressMessage.Scripts.Result;
                        records.ScriptResultKey = this.GetHWDiagResultKeyCategory(diagProgressMessage.Scripts.ResultKey).ToString();
                        records.ScriptDuration = diagProgressMessage.Scripts.Duration.ToString();
                    }

                    centralDataStore.SaveHwDiagResultAsync(records);
                    Logger.Info("Completed tests saved into DB");
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception at SaveHardwareTestResult : {ex.Message}");
            }
        }

        /// <summary>
        /// Returns one entry per failed device group, mapping each test key to its customer error
        /// code. It returns an empty list when there are no completed tests, and the entries built
        /// so far if an exception occurs.
        /// </summary>
        public List<HardwareErrorCodeDetails> GetFailureErrorCodes(DiagsRunningInformation diagRunningInfo)
        {
            List<HardwareErrorCodeDetails> response = new List<HardwareErrorCodeDetails>();

            try
            {
                if (diagRunningInfo == null || diagRunningInfo.TestsCompleted == null || diagRunningInfo.TestsCompleted.Count < 1)
                {
                    return response;
                }

                diagRunningInfo.TestsCompleted.ForEach(p =>
                {
                    // The comparison is exact and case-sensitive, so only groups whose ResultKey
                    // is "FAIL" are included.
                    if (p.ResultKey == "FAIL")
                    {
                        HardwareErrorCodeDetails ErrorCodeObj = new HardwareErrorCodeDetails();
                        
                        ErrorCodeObj.TestErrorCodes = new Dictionary<string, string>();
                        ErrorCodeObj.DevideID = p.DeviceID;
                        // A failed group with no tests still gets an entry, with an empty
                        // dictionary.
                        if (p.Tests.Count > 0)
                        {
                            p.Tests.ForEach(ts =>
                            {
                                // Add would throw on a repeated key, so only the first code per
                                // test key is kept. Example: tests k1, k1, k2 give k1 with the
                                // first test's code, and k2.
                                if (!ErrorCodeObj.TestErrorCodes.ContainsKey(ts.Key))
                                {
                                    ErrorCodeObj.TestErrorCodes.Add(ts.Key, ts.CustomerErrorCode);
                                }
                            });
                        }
                        response.Add(ErrorCodeObj);
                    }
                });
            }
            catch (Exception ex)
            {
                Logger.Error("Error occurred at GetFailureErrorCodes method " + ex.Message);
            }

            return response;
        }

        /// <summary>
        /// Decides the scan outcome from the overall script result key and stores it in
        /// diagnosticScanInformation.AlertFlowStatus. Nothing happens when the result or its
        /// Scripts block is missing.
        /// </summary>
        public void CheckforHardwareFailure(DiagsRunningInformation runDiagsResult, ICentralDataStore centralDataStore, IAlertManagement alertManagement, INotificationManager notificationManager, DiagnosticScanInformation diagnosticScanInformation)
        {
            try
            {
                Logger.Debug($"Starting check for hardware failure.");
                if (!ProcessDiagnosticScanDataNullCheck(runDiagsResult))
                {
                    return;
                }
                Logger.Debug($"Result Key Got from Hardware scan is {runDiagsResult.Scripts.ResultKey}");
                HardwareDiagsUtility.EHwDiagScanResults status = GetHWDiagResultKeyCategory(runDiagsResult.Scripts.ResultKey);
                Logger.Debug($"Mapped Result Key Got from mapping is {status.ToString()}");

                // Only Failed and Cancelled run the alert flow; Passed, Warning, Error and Unknown
                // all set title code 4 marked as bringing the title to normal.
                if (status == HardwareDiagsUtility.EHwDiagScanResults.Failed || status == HardwareDiagsUtility.EHwDiagScanResults.Cancelled)
                {
                    diagnosticScanInformation.AlertFlowStatus = ProcessHardwareDiagAlerts(centralDataStore, alertManagement, notificationManager, diagnosticScanInformation);
                    Logger.Debug($"Page value got from remediation is {diagnosticScanInformation.AlertFlowStatus.Page}");
                    // The event argument is true only when the Recommendation branch produced a
                    // non-empty status string.
                    OnGetRecommendation?.Invoke(null, !string.IsNullOrEmpty(diagnosticScanInformation?.AlertFlowStatus?.AllRecommendationStatus));
                }
                else
                {
                    Logger.Info($"Hardware scan did not return any failure.");

                    diagnosticScanInformation.AlertFlowStatus = new AlertFlowStatus()
                    {
                        TitleCode = 4,
                        IsTitleBringsToNormal = true
                    };
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception occurred while checking hardware failure." + ex.Message);
            }
        }

        /// <summary>
        /// Returns false, with a log entry, when there is no result or no Scripts block, because
        /// the result key read next comes from Scripts.
        /// </summary>
        private bool ProcessDiagnosticScanDataNullCheck(DiagsRunningInformation runDiagsResult)
        {
            if (runDiagsResult == null)
            {
                Logger.Debug($"diags result is null so not checking for HW failure.");
                return false;
            }
            if (runDiagsResult.Scripts == null)
            {
                Logger.Debug($"script is null of diags result so not checking for HW failure.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the alert and diagnostic data files under the install's program-data folder and
        /// sends any alerts for recommendation. The outcome becomes an AlertFlowStatus, and a
        /// successful recommendation continues to ProcessOnRecommendationComplete.
        /// </summary>
        private AlertFlowStatus ProcessHardwareDiagAlerts(ICentralDataStore centralDataStore, IAlertManagement alertManagement, INotificationManager notificationManager, DiagnosticScanInformation diagnosticScanInformation)
        {
            // This call and the other async store, alert and notification calls in this flow are
            // waited on synchronously, so the caller is blocked until the whole flow finishes.
            var installDetails = centralDataStore.GetInstallDetailsAsync().ConfigureAwait(false).GetAwaiter().GetResult();
            // Result HWQual file path.
            string diagsDataFilePath = DiagnosticUtility.GetHwDiagResultsFilePath(installDetails.ProgramDataDir, EHwDiagFileType.DiagnosticData);
            // Alert xml file path.
            string diagsAlertFilePath = DiagnosticUtility.GetHwDiagResultsFilePath(installDetails.ProgramDataDir, EHwDiagFileType.Alert);

            // Without an alert file there is nothing to recommend, so the scan ends as partial
            // success (title 4).
            if (!System.IO.File.Exists(diagsAlertFilePath))
            {
                //Partial Success
                return GetAlertFlowResult(titleCode: 4 /*PARTIAL Success*/, subTitleCode: "", isTitleBringsToNormal: true, page: EPage.ScanCompleteHw , isSuccess: false);
            }

            IEnumerable<AlertDetails> alertDetailsList = DiagnosticDataTransformer.GetAlerts(diagsAlertFilePath, diagsDataFilePath);

            if (alertDetailsList == null || !alertDetailsList.Any())
            {
                // With no alerts, title code 3 is used when the transformer reports the run as
                // aborted, otherwise title 4.
                if(DiagnosticDataTransformer.IsDiagsAborted(diagsAlertFilePath))
                {
                    return GetAlertFlowResult(titleCode: 3, subTitleCode: "", isTitleBringsToNormal: true, page: EPage.ScanCompleteHw, isSuccess: false);
                }
                else
                {
                    //Partial Success
                    return GetAlertFlowResult(titleCode: 4 /*PARTIAL Success*/, subTitleCode: "", isTitleBringsToNormal: true, page: EPage.ScanCompleteHw, isSuccess: false);
                }
            }

            List<AlertDetails> alerts = alertDetailsList.ToList();
            Logger.Info($"No of alerts from alert file: {alerts.Count}");

            // Each alert is marked as user-raised rather than scheduled or monitored, and linked
            // to the alert file, before it is sent for recommendation.
            foreach (var alert in alerts)
            {
                alert.EventSource = EEventSource.User;
                alert.IsScheduledOrMonitoredAlert = false;
                alert.DiagFilePath = diagsAlertFilePath;
            }

          EAlertStatus eAlertStatus = alertManagement.GetRecommendationAsync(alerts, false).ConfigureAwait(false).GetAwaiter().GetResult();

            // Only Success continues to recommendation processing. Every other status ends the
            // flow here with isSuccess false, and only the default branch marks the title as
            // normal.
            switch (eAlertStatus)
            {
                case EAlertStatus.Exception:
                case EAlertStatus.AssetInventoryFailed:
                case EAlertStatus.PreAuthFailed:
                case EAlertStatus.Cancelled:
                case EAlertStatus.Unknown:
                case EAlertStatus.NetworkNotAvailable:
                case EAlertStatus.LogFileUploadError:
                    return GetAlertFlowResult(4 /*Partial success*/, "", isTitleBringsToNormal: false, page: EPage.ScanCompleteHw, isSuccess: false);
                case EAlertStatus.PreAuthCanceled:
                    return GetAlertFlowResult(1004, "", isTitleBringsToNormal: false, page: EPage.ScanCompleteHw, isSuccess: false);
                case EAlertStatus.Disabled:
                case EAlertStatus.DuplicateAlert:
                    return GetAlertFlowResult(0, "", isTitleBringsToNormal: false, page: EPage.ScanCompleteHw, isSuccess: false);
                case EAlertStatus.ExportLogFail:
                    return GetAlertFlowResult(1006, "", isTitleBringsToNormal: false, page: EPage.ScanCompleteHw, isSuccess: false);
                case EAlertStatus.Success:
                    return ProcessOnRecommendationComplete(centralDataStore, alertManagement, notificationManager, diagnosticScanInformation);
                default:
                    return GetAlertFlowResult(4 /*Partial success*/, "", isTitleBringsToNormal: true, page: EPage.ScanCompleteHw, isSuccess: false);
            }
        }

        /// <summary>
        /// Acts on the recommendation result. SelfSolve tries to create a case, and Recommendation
        /// gathers the recommendation statuses of the last updated alert batch. Every branch
        /// returns isSuccess true.
        /// </summary>
        private static AlertFlowStatus ProcessOnRecommendationComplete(ICentralDataStore centralDataStore, IAlertManagement alertManagement, INotificationManager notificationManager, DiagnosticScanInformation diagnosticScanInformation)
        {
            ECaseRecommendationStatus eCaseStatus = alertManagement.ProcessRecommendationResultAsync().ConfigureAwait(false).GetAwaiter().GetResult();

            switch (eCaseStatus)
            {
                case ECaseRecommendationStatus.SelfSolve:
                    IEnumerable<CaseDetails> caseDetails = alertManagement.CreateCaseAsync(false).ConfigureAwait(false).GetAwaiter().GetResult();

                    // A case counts as created only when the first returned case has a non-empty
                    // CaseId. Then the page is ScanCompleteCC; otherwise it is ScanCompleteHw with
                    // the title marked normal.
                    if (caseDetails != null && caseDetails.Any() && !string.IsNullOrEmpty(caseDetails.FirstOrDefault().CaseId))
                    {
                        // The user notification is sent only for ClickOnce scans; other sources
                        // just get the returned status.
                        if (diagnosticScanInformation.ScanSource == EScanSource.ClickOnce)
                        {
                            notificationManager.ProcessNotificationAsync(ENotificationName.CaseCreated, caseDetails.FirstOrDefault().CaseId).ConfigureAwait(false).GetAwaiter().GetResult();

                        }
                        return GetAlertFlowResult(1, "", isTitleBringsToNormal: false, page: EPage.ScanCompleteCC, isSuccess: true);
                    }
                    else
                    {
                        return GetAlertFlowResult(1, "", isTitleBringsToNormal: true, page: EPage.ScanCompleteHw, isSuccess: true);
                    }
                case ECaseRecommendationStatus.Recommendation:
                    IEnumerable<AlertDetails> alerts = centralDataStore.GetAlertsOfLastUpdatedBatchWithRecommendationAsync().ConfigureAwait(false).GetAwaiter().GetResult();

                    // Distinct statuses are joined with commas; for example X, Y, X give "X,Y".
                    // This string later decides the OnGetRecommendation argument.
                    string allRecommendationStatus = string.Join(",", alerts?.Select(x => x.AlertRecommendations.RecommendationStatus).Distinct());

                    if (diagnosticScanInformation.ScanSource == EScanSource.ClickOnce)
                    {
                        notificationManager.ProcessNotificationAsync(ENotificationName.RecommendationsAvailable, "").ConfigureAwait(false).GetAwaiter().GetResult();
                    }

                    return GetAlertFlowResult(titleCode: 0, subTitleCode: "", isTitleBringsToNormal: false, page: EPage.ScanCompleteRc, isSuccess: true, recommendationStatus: allRecommendationStatus);
                // Any other case status still counts as success but ends on the hardware page with
                // title code 4.
                default:
                    return GetAlertFlowResult(titleCode: 4 /*Partial success*/, subTitleCode: "", isTitleBringsToNormal: false, page: EPage.ScanCompleteHw, isSuccess: true);

            }
        }

        /// <summary>
        /// All alert-flow statuses built from here carry the given page and title values.
        /// recommendationStatus defaults to empty, so only the Recommendation branch can make
        /// OnGetRecommendation fire with true.
        /// </summary>
        private static AlertFlowStatus GetAlertFlowResult(int titleCode, string subTitleCode, bool isTitleBringsToNormal, EPage page, bool isSuccess, string recommendationStatus = "")
        {
            return new AlertFlowStatus()
            {
                TitleCode = titleCode,
                SubTitleCode = subTitleCode,
                IsTitleBringsToNormal = isTitleBringsToNormal,
                Page = page,
                IsSuccess = isSuccess,
                AllRecommendationStatus = recommendationStatus
            };
        }
        #endregion Private Methods
    }
}
