using System;
using System.Collections.Generic;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// A message from the diagnostics agent: its data, or the error it reports.
    /// </summary>
    public class MessageResponse
    {
        public ErrorDetails ErrorDetails { get; set; }

        public object ResponseData { get; set; }
    }

    /// <summary>
    /// An error code with its description.
    /// </summary>
    public class ErrorDetails
    {
        public int Code { get; set; }

        public string Description { get; set; }

        public override string ToString()
        {
            return $"Code: {Code}, Description: {Description}";
        }
    }

    /// <summary>
    /// Progress of a diagnostics run: the tests running, those completed and the overall script.
    /// </summary>
    public class DiagsRunningInformation
    {
        public List<TestsRunning> TestsRunning { get; set; }

        public List<TestsCompleted> TestsCompleted { get; set; }

        public ScriptStatus Scripts { get; set; }
    }

    /// <summary>
    /// The overall result of the diagnostics script.
    /// </summary>
    public class ScriptStatus
    {
        public string Result { get; set; }

        public string ResultKey { get; set; }

        public TimeSpan Duration { get; set; }
    }

    /// <summary>
    /// The tests of one device in a run.
    /// </summary>
    public class TestsRunning
    {
        public string DeviceID { get; set; }

        public List<Test> Tests { get; set; }
    }

    /// <summary>
    /// A test in a run.
    /// </summary>
    public class Test
    {
        public TestProgress Progress { get; set; }
    }

    /// <summary>
    /// Progress of a test: 0 pending, 1 to 99 running, 100 done.
    /// </summary>
    public class TestProgress
    {
        public int Current { get; set; }
    }

    /// <summary>
    /// The test running now, with the description of its device.
    /// </summary>
    public class TestRunning
    {
        public Test Test { get; set; }

        public string DeviceDescription { get; set; }
    }

    /// <summary>
    /// The completed tests of one device.
    /// </summary>
    public class TestsCompleted
    {
        public string DeviceID { get; set; }

        public string Result { get; set; }

        public string ResultKey { get; set; }

        public List<TestCompletes> Tests { get; set; }
    }

    /// <summary>
    /// A completed test.
    /// </summary>
    public class TestCompletes
    {
        public string Key { get; set; }

        public string Name { get; set; }

        public string Result { get; set; }

        public string ResultKey { get; set; }

        public string CustomerErrorCode { get; set; }

        public TimeSpan Duration { get; set; }
    }

    /// <summary>
    /// The results of a run as they are saved.
    /// </summary>
    public class HardwareDiagResults
    {
        public List<HardwareDiagResultDetails> HardwareDiagResultDetails { get; set; }

        public EDiagnosticFlowType SourceType { get; set; }

        public EScanSource ScanSource { get; set; }

        public ELaunchContext LaunchContext { get; set; }

        public string ScriptResult { get; set; }

        public string ScriptResultKey { get; set; }

        public string ScriptDuration { get; set; }
    }

    /// <summary>
    /// One saved row: a completed test with its device, category and scripts.
    /// </summary>
    public class HardwareDiagResultDetails
    {
        public string TestResultKey { get; set; }

        public string DeviceResultKey { get; set; }

        public string TestResult { get; set; }

        public string DeviceResult { get; set; }

        public string TestDuration { get; set; }

        public string Description { get; set; }

        public string Capabilities { get; set; }

        public string Type { get; set; }

        public string CatagoryId { get; set; }

        public string Category { get; set; }

        public string ScriptKey { get; set; }

        public string TestName { get; set; }

        public string DeviceId { get; set; }

        public string CustomerErrorCode { get; set; }
    }

    /// <summary>
    /// The page and title the UI shows at the end of a scan.
    /// </summary>
    public class AlertFlowStatus
    {
        public int TitleCode { get; set; }

        public string SubTitleCode { get; set; }

        public bool IsTitleBringsToNormal { get; set; }

        public EPage Page { get; set; }

        public bool IsSuccess { get; set; }

        public string AllRecommendationStatus { get; set; }
    }

    /// <summary>
    /// Pages of the scan UI.
    /// </summary>
    public enum EPage
    {
        Scan,
        ScanCompleteHw,
        ScanCompleteCC,
        ScanCompleteRc
    }

    /// <summary>
    /// Whether a diagnostics run is basic or advanced.
    /// </summary>
    public enum EDiagnosticFlowType
    {
        Basic,
        Advanced
    }

    /// <summary>
    /// Where a scan request comes from.
    /// </summary>
    public enum EScanSource
    {
        None,
        ClickOnce
    }

    /// <summary>
    /// How a scan was launched.
    /// </summary>
    public enum ELaunchContext
    {
        None,
        Manual
    }
}
