using System;
using System.Collections.Generic;
using System.IO;
using Torritix.DordeTor.Client.DomainModel;
using Torritix.DordeTor.Client.DomainModel.HardwareDiags;
using Torritix.DordeTor.Client.ServiceParts;
using Torritix.DordeTor.Client.Utilities.Helper;

namespace Torritix.DordeTor.Client.DiagsHelper.Example
{
    /// <summary>
    /// Plays the service: caches an enumeration, checks a failed run for alerts and saves it.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // The first device is the system, with HDD2, MEM3 and FAN1 as its children. The
            // catalogue lists scripts only for HDD2 and MEM3, so FAN1 has no catalogue entry.
            SystemInformation systemInformation = new SystemInformation
            {
                DeviceListMessage = new DeviceListMessage
                {
                    Devices = new List<Device>
                    {
                        new Device
                        {
                            DeviceID = "SYS0",
                            Name = "System",
                            Devices = new List<Device>
                            {
                                new Device { DeviceID = "HDD2", Name = "HardDrive", Description = "Samsung SSD 970 EVO 500GB", Type = "HardDrive", Capabilities = new List<string> { "NVMe" } },
                                new Device { DeviceID = "MEM3", Name = "Memory", Description = "16 GB DDR4", Type = "Memory" },
                                new Device { DeviceID = "FAN1", Name = "Fan", Description = "CPU fan", Type = "Fan" }
                            }
                        }
                    }
                },
                DiagsListMessage = new DiagsListMessage
                {
                    DiagCategories = new List<DiagCategory>
                    {
                        new DiagCategory
                        {
                            Category = "Storage",
                            CategoryID = "storage",
                            Devices = new List<Devices> { new Devices { DeviceID = "HDD2", Scripts = new List<Script> { new Script { Key = "hdd-smart" }, new Script { Key = "hdd-selftest" } } } }
                        },
                        new DiagCategory
                        {
                            Category = "Memory",
                            CategoryID = "memory",
                            Devices = new List<Devices> { new Devices { DeviceID = "MEM3", Scripts = new List<Script> { new Script { Key = "mem-march" } } } }
                        }
                    }
                }
            };
            // The same SystemInformation instance is both cached here and passed to
            // GetFinalEnumerationResult below.
            HardwareDiagsUtility.CachedEnumerationData = new EnumerationData { systemInformation = systemInformation };

            DiagsHelper diagsHelper = new DiagsHelper(new DiagnosticDataTransformer());

            Console.WriteLine("Enumeration result:");
            foreach (EnumerationDiagCategory category in diagsHelper.GetFinalEnumerationResult(systemInformation))
            {
                Console.WriteLine($"  {category.Category} ({category.CategoryID})");
                category.Devices.ForEach(device => Console.WriteLine($"    {device.DeviceID}: {device.Description}, scripts {string.Join(",", device.Scripts.ConvertAll(x => x.Key))}"));
            }

            // CreateTempSubdirectory makes a new, uniquely named folder, so the File.Copy calls
            // below cannot meet an existing target file, which would make them throw.
            string programDataDir = Directory.CreateTempSubdirectory("DiagsHelper.Example").FullName;
            // The sample XML files are read from a data folder beside the build output, not from
            // the working directory.
            string dataDir = Path.Combine(AppContext.BaseDirectory, "data");
            // GetHwDiagResultsFilePath joins the folder with the enum name plus ".xml", so this
            // target is programDataDir/Alert.xml and the next one is
            // programDataDir/DiagnosticData.xml.
            File.Copy(Path.Combine(dataDir, "Alert.xml"), DiagnosticUtility.GetHwDiagResultsFilePath(programDataDir, EHwDiagFileType.Alert));
            File.Copy(Path.Combine(dataDir, "DiagnosticData.xml"), DiagnosticUtility.GetHwDiagResultsFilePath(programDataDir, EHwDiagFileType.DiagnosticData));

            // This store instance is also given to the alert management and to both helper calls,
            // so they all read and write the same state.
            InMemoryCentralDataStore dataStore = new InMemoryCentralDataStore(programDataDir);
            BackendAlertManagement alertManagement = new BackendAlertManagement(dataStore, EAlertStatus.Success, "ReplaceDrive", ECaseRecommendationStatus.Recommendation, "");
            DiagnosticScanInformation scanInformation = new DiagnosticScanInformation { ScanSource = EScanSource.ClickOnce };
            // The overall duration of 160 seconds is the 130 seconds of the failed SMART check
            // plus the 30 seconds of the passing March test.
            DiagsRunningInformation run = new DiagsRunningInformation
            {
                Scripts = new ScriptStatus { Result = "Fail", ResultKey = "FAIL", Duration = TimeSpan.FromSeconds(160) },
                TestsCompleted = new List<TestsCompleted>
                {
                    new TestsCompleted
                    {
                        DeviceID = "HDD2",
                        Result = "Fail",
                        ResultKey = "FAIL",
                        Tests = new List<TestCompletes> { new TestCompletes { Key = "hdd-smart", Name = "SMART check", Result = "Fail", ResultKey = "FAIL", CustomerErrorCode = "2000-0142", Duration = TimeSpan.FromSeconds(130) } }
                    },
                    new TestsCompleted
                    {
                        DeviceID = "MEM3",
                        Result = "Pass",
                        ResultKey = "PASS",
                        Tests = new List<TestCompletes> { new TestCompletes { Key = "mem-march", Name = "March test", Result = "Pass", ResultKey = "PASS", Duration = TimeSpan.FromSeconds(30) } }
                    }
                }
            };

            diagsHelper.CheckforHardwareFailure(run, dataStore, alertManagement, new ConsoleNotificationManager(), scanInformation);

            AlertFlowStatus flowStatus = scanInformation.AlertFlowStatus;
            Console.WriteLine($"Flow status: page {flowStatus.Page}, title {flowStatus.TitleCode}, success {flowStatus.IsSuccess}, recommendations {flowStatus.AllRecommendationStatus}");
            Console.WriteLine("Alerts sent to the backend:");
            // ReceivedAlerts keeps every alert from every GetRecommendationAsync call in order, so
            // this loop prints nothing if the check sent no alerts.
            alertManagement.ReceivedAlerts.ForEach(alert => Console.WriteLine($"  trap {alert.TrapId}, event {alert.EventId}, {alert.Commodity}, EPPID {alert.EPpid}"));

            diagsHelper.SaveHardwareTestResult(run, dataStore, scanInformation);

            Console.WriteLine("Saved test results:");
            foreach (HardwareDiagResults results in dataStore.SavedResults)
            {
                results.HardwareDiagResultDetails.ForEach(row => Console.WriteLine($"  {row.DeviceId} {row.TestName}: {row.TestResultKey}, category {row.Category}, scripts {row.ScriptKey}"));
            }

            // The recursive delete removes the copied XML files together with the folder. It runs
            // only if every step above finishes without throwing.
            Directory.Delete(programDataDir, true);
        }
    }
}
