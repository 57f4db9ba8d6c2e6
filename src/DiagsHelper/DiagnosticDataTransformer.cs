/*
 * Reads diagnostic and system-information XML logs into DiagLog objects and turns them into alert
 * records. GetAlerts reads both files and builds a map from device index to an EPPID string out of
 * the system-info devices. It then walks each test run that holds a FAIL result and pairs each
 * test in that run with the run's first device and first action, giving one alert per test.
 * IsDiagsAborted reads only the diagnostic log and reports whether it is unusable or holds a USER
 * ABORTED result. Read catches every failure and returns null, so both callers treat null as a
 * missing or unreadable file.
 */
using Torritix.DordeTor.Client.Logger;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.Versioning;
using System.Xml.Serialization;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.IDiagXmlSchemaDefinition.Generated;
using Torritix.DordeTor.Client.Utilities;

namespace Torritix.DordeTor.Client.DiagsHelper
{
    /// <summary>
    /// Marks the class as Windows-only for the platform compatibility analyzer, so callers on other
    /// platforms get warnings.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public class DiagnosticDataTransformer : IDiagnosticDataTransformer
    {
        #region private member declaration

        private readonly ILogger Logger = LogManager.GetLogger(typeof(DiagnosticDataTransformer));

        #endregion

        [ExcludeFromCodeCoverage]
        public bool IsDiagsAborted(string diagsFile)
        {
            // Any exception raised while reading or querying is logged, and the method then falls
            // through to return false, which reports the diagnostics as not aborted.
            try
            {
                var fileContent = Read(diagsFile);

                // A missing or unreadable file, or a first DiagInfo with no TestRun, counts as
                // aborted; a later DiagInfo with no TestRun is skipped below.
                if (fileContent == null || fileContent.DiagInfo == null || fileContent.DiagInfo[0].TestRun == null)
                {
                    return true;
                }

                // The query is lazy and runs only inside Any below, still within the try. It stops
                // at the first run with a USER ABORTED result, matched ignoring case.
                var abortedTestRuns = fileContent.DiagInfo.Where(diaginfo => diaginfo.TestRun != null)
                    .SelectMany(diaginfo => diaginfo.TestRun, (diaginfo, testRunType) => new { diaginfo, testRunType })
                    .Where(d => d.testRunType.Items != null)
                    .Select(d => new { d.testRunType, testResultTypes = d.testRunType.Items.OfType<TestResultType>() })
                    .Where(d => d.testResultTypes != null)
                    .SelectMany(d => d.testResultTypes, (d, testResultType) => new { d.testRunType, testResultType })
                    .Where(d => d.testResultType.EnglishResult.Equals("USER ABORTED", StringComparison.OrdinalIgnoreCase))
                    .Select(d => d.testRunType);

                if (abortedTestRuns.Any())
                {
                    return true;
                }
            }
            catch (Exception)
            {
                Logger.Error("Error occured during checking of Diags abortion");
            }
            return false;
        }

        /// <summary>
        /// If the sysinfo file can't be read, the EPPID map stays empty and alerts still come back
        /// with an empty EPpid. If the diag file can't be read or has no DiagInfo, the result is an
        /// empty list. The sequence from GetFailedTestAlerts is deferred, so errors inside ToAlert
        /// surface only when the caller enumerates it.
        /// </summary>
        public IEnumerable<AlertDetails> GetAlerts(string diagsFile, string sysInfoFile)
        {
            IEnumerable<AlertDetails> alerts = new List<AlertDetails>();
            // Holds PPID values.
            Dictionary<int, string> ePpid = new Dictionary<int, string>();

            // Read both diag and sysinfo file.
            DiagLog sysResult = Read(sysInfoFile);
            DiagLog result = Read(diagsFile);

            if (sysResult != null)
            {
                ePpid = GetePpid(sysResult);
            }

            if (result != null && result.DiagInfo != null)
            {
                return GetFailedTestAlerts(result, ePpid);
            }

            return alerts;
        }

        /// <summary>
        /// Gets the E Ppid from sysinfo
        /// </summary>
        /// <param name="sysResult">The system result.</param>
        private Dictionary<int, string> GetePpid(DiagLog sysResult)
        {
            var ePpid = new Dictionary<int, string>();

            try
            {
                // Only the child Device entries of each top-level DeviceType are searched, and
                // only those that have properties. If SysInfo is null the exception is caught
                // below, and whatever was collected by then is returned.
                var devices = sysResult.SysInfo.OfType<DeviceType>().Where(deviceType => deviceType.Device != null).SelectMany(deviceType => deviceType.Device,
                    (deviceType, device) => new { deviceType, device }).Where(d => d.device.Property != null).Select(d => d.device);
                foreach (var device in devices)
                {
                    GetePpidInternal(device, ref ePpid);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Fail to parse the sysinfo eppid. Error: " + ex.Message);
            }

            return ePpid;
        }

        /// <summary>
        /// Takes properties whose name contains EPPID, compared with the current culture and
        /// ignoring case, and uses the first value. When that value is empty, it looks one level
        /// down for nested EPPID properties with a non-empty first value. Later matches for the
        /// same device overwrite earlier ones, so the last match wins.
        /// </summary>
        private static void GetePpidInternal(DeviceType device, ref Dictionary<int, string> ePpid)
        {
            foreach (var propertyType in device.Property.Where(property =>
                !string.IsNullOrEmpty(property.name) && property.name.Contains("EPPID", StringComparison.CurrentCultureIgnoreCase)))
            {
                if (propertyType.Value == null || propertyType.Value.Length == 0 || string.IsNullOrEmpty(propertyType.Value[0]))
                {
                    /* Get eppid from nested Property */
                    if (propertyType.Property == null)
                    {
                        continue;
                    }

                    foreach (var nestedProperty in propertyType.Property.Where(nestedProperty =>
                            !string.IsNullOrEmpty(nestedProperty.name) && nestedProperty.name.Contains("EPPID", StringComparison.CurrentCultureIgnoreCase) &&
                            !string.IsNullOrEmpty(nestedProperty.Value?.FirstOrDefault())))
                    {
                        GetePpidInternal(ref ePpid, device, nestedProperty);
                    }
                }
                else
                {
                    GetePpidInternal(ref ePpid, device, propertyType);
                }
            }
        }

        /// <summary>
        /// Inserts or overwrites by device index. For example, EPPID values "A" then "B" on device
        /// index 3 leave the entry 3 → "B".
        /// </summary>
        private static void GetePpidInternal(ref Dictionary<int, string> eppid, DeviceType device, PropertyType propertyType)
        {
            if (eppid.ContainsKey(device.index))
            {
                eppid[device.index] = propertyType.Value[0];
            }
            else
            {
                eppid.Add(device.index, propertyType.Value[0]);
            }
        }

        /// <summary>
        /// Keeps runs with at least one FAIL result. Distinct makes a run with several FAILs appear
        /// once under its type's default equality. Each TestType item in such a run then yields one
        /// alert, built with the run's first DeviceType and first ActionType. Runs lacking either
        /// yield nothing. For example, a run with two FAIL results and three TestType items gives
        /// three alerts.
        /// </summary>
        private IEnumerable<AlertDetails> GetFailedTestAlerts(DiagLog diagsResult, Dictionary<int, string> eppids)
        {
            return diagsResult.DiagInfo.Where(diaginfo => diaginfo.TestRun != null)
                .SelectMany(diaginfo => diaginfo.TestRun, (diaginfo, testRunType) => new { diaginfo, testRunType })
                .Where(d => d.testRunType.Items != null)
                .Select(d => new { d.testRunType, testResultTypes = d.testRunType.Items.OfType<TestResultType>() })
                .Where(d => d.testResultTypes != null)
                .SelectMany(d => d.testResultTypes, (d, testResultType) => new { d.testRunType, testResultType })
                .Where(d => d.testResultType.EnglishResult.Equals("FAIL", StringComparison.OrdinalIgnoreCase))
                .Select(d => d.testRunType)
                .Distinct()
                .Where(testRunType => testRunType.Items != null)
                .Select(testRunType => new { testRunType, testTypes = testRunType.Items.OfType<TestType>() })
                .SelectMany(d => d.testTypes, (d, testType) => new { d.testRunType, testType })
                .Select(d => new { d.testRunType, d.testType, deviceType = d.testRunType.Items.OfType<DeviceType>().FirstOrDefault() })
                .Select(d => new { d.testRunType, d.testType, d.deviceType, actionType = d.testRunType.Items.OfType<ActionType>().FirstOrDefault() })
                .Where(d => d.deviceType != null && d.actionType != null)
                .Select(d => ToAlert(d.testRunType, d.testType, d.deviceType, d.actionType, eppids));
        }

        private AlertDetails ToAlert(TestRunType diagTestRunType, TestType diagTestType, DeviceType diagDeviceType,
            ActionType diagActionType, Dictionary<int, string> ePpids)
        {
            // The trap ID is the GUID up to its first underscore, so "X12_7" gives "X12". A GUID
            // with no underscore is used whole, and a missing GUID leaves an empty string.
            string trapId = string.Empty;
            if (!string.IsNullOrEmpty(diagTestType.GUID))
                trapId = diagTestType.GUID.Split('_')[0];

            string eventId = GetEventID(diagTestRunType);
            // A device index with no entry in the map yields null, which becomes an empty EPpid
            // below.
            string ePpid = ePpids == null ? null : ePpids.Where(x => x.Key == diagDeviceType.index).
                            Select(x => x.Value).FirstOrDefault();
            // This must run after eventId is set, because it may clear both identifiers for
            // removable drives.
            string commodity = CheckForDispatchableAlert(diagDeviceType, ref trapId, ref eventId);

            return new AlertDetails()
            {
                TrapId = trapId,
                EventId = eventId,
                Severity = ESeverity.Critical,
                AlertMessage = diagDeviceType.Description.Value,
                AlertTimeStamp = diagActionType.Time.Value.ToUnixTimeStamp(),
                CaseSeverity = ECaseSeverity.critical,
                Commodity = commodity,
                EPpid = string.IsNullOrEmpty(ePpid) ? string.Empty : ePpid
            };
        }

        /// <summary>
        /// ItemsElementName runs parallel to Items: position i names the element stored at
        /// Items[i], and counter keeps the two aligned. Only the first CustomerErrorCode is used.
        /// If its item is empty or not a string, the loop stops and the result is an empty string.
        /// </summary>
        private static string GetEventID(TestRunType testRunType)
        {
            string eventID = string.Empty;

            if (testRunType != null)
            {
                int counter = 0;
                if (testRunType.ItemsElementName != null)
                {
                    foreach (var itemsChoiceType in testRunType.ItemsElementName)
                    {
                        if (itemsChoiceType == ItemsChoiceType1.CustomerErrorCode)
                        {
                            string error = testRunType.Items?[counter] as string;
                            if (string.IsNullOrEmpty(error))
                                break;

                            /* Get the Event ID as it has appended timestamp also */
                            eventID = error.Split('-')[0];
                            break;
                        }
                        counter++;
                    }
                }
            }

            return eventID;
        }

        /// <summary>
        /// For a HardDrive commodity, matched ignoring case, a capability that mentions
        /// USBMassStorage or removablestorage clears both the trap ID and the event ID. The alert
        /// is still produced but carries empty identifiers. The commodity itself is returned
        /// unchanged.
        /// </summary>
        private string CheckForDispatchableAlert(DeviceType deviceType, ref string trapId, ref string eventId)
        {
            string commodity = GetCommodityType(deviceType);
            if (string.Compare(commodity, "HardDrive", StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (deviceType.Capability.Any(capabilityType => capabilityType.Value.Contains("USBMassStorage", StringComparison.OrdinalIgnoreCase) ||
                    capabilityType.Value.Contains("removablestorage", StringComparison.OrdinalIgnoreCase)))
                {
                    Logger.Info("Ignore failures for external hard drive failures");
                    trapId = eventId = string.Empty;
                }
            }
            return commodity;
        }

        /// <summary>
        /// Contains here is an ordinal, case-sensitive match, so a type such as "CDROM Drive"
        /// becomes OpticalDrive while any other type is returned verbatim.
        /// </summary>
        private static string GetCommodityType(DeviceType deviceType)
        {
            string commElement = deviceType.DeviceType1.Value;

            /* Checking with CD or DVD as some of the devices are showing as CDROM Drive with capability as ODD. */
            /* But Backend supports commodity type as OpticalDrive. So considering CD and DVD cases only. */
            if (commElement.Contains("DVD") || commElement.Contains("CD"))
            {
                return "OpticalDrive";
            }

            return commElement;
        }
        /// <summary>
        /// Deserializes the whole file as a single DiagLog. A missing file, an I/O error or
        /// malformed XML is logged and returned as null instead of being thrown.
        /// </summary>
        private DiagLog Read(string fileName)
        {
            try
            {
                Logger.Debug($"Start Reading File {fileName}");
                using StreamReader reader = new StreamReader(File.OpenRead(fileName));
                var xmlSerializer = new XmlSerializer(typeof(DiagLog));
                Logger.Info($"Successfully Read File {fileName}");
                return (DiagLog)xmlSerializer.Deserialize(reader);
            }
            catch (Exception ex)
            {
                Logger.Error($"Error occured while reading the file {fileName} - {ex.Message}");
                return null;
            }
        }
    }
}
