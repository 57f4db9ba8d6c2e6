/*
 * Checks how DiagnosticDataTransformer reads diag log files built by DiagXml. GetAlerts turns each
 * failed test run into one alert and takes the EPPID from a separate sysinfo file by the run's
 * device index. IsDiagsAborted tells from the log whether the diags were aborted. Each test writes
 * its XML to a new temporary file and passes only the path.
 */
using System.Linq;
using Torritix.DordeTor.Client.DomainModel;
using Xunit;

namespace Torritix.DordeTor.Client.DiagsHelper.Tests
{
    public class DiagnosticDataTransformerTests
    {
        /// <summary>
        /// xUnit builds a new test class instance for each test, so every test gets its own
        /// transformer.
        /// </summary>
        private readonly DiagnosticDataTransformer Transformer = new DiagnosticDataTransformer();

        [Fact]
        public void GetAlertsReadsTheFailedRunWithItsEppid()
        {
            // Of the two runs, only the failed one is expected to yield an alert.
            string diags = DiagXml.Write(DiagXml.Log(DiagXml.TestRun("PASS"), DiagXml.TestRun("FAIL")));

            AlertDetails alert = Assert.Single(Transformer.GetAlerts(diags, DiagXml.Write(DiagXml.SysInfo)));

            // TrapId is the GUID "2000-0141_7" up to the underscore. EventId and AlertTimeStamp
            // are the parts of "7001-1767323045" before and after the hyphen. The EPPID is the one
            // on device 3 inside device 0 of the sysinfo.
            Assert.Equal("2000-0141", alert.TrapId);
            Assert.Equal("7001", alert.EventId);
            Assert.Equal("HardDrive", alert.Commodity);
            Assert.Equal("CN0EPPID3", alert.EPpid);
            Assert.Equal("Disk 0", alert.AlertMessage);
            Assert.Equal(1767323045, alert.AlertTimeStamp);
        }

        [Fact]
        public void GetAlertsGivesOneAlertForARunWithSeveralFailedResults()
        {
            // The result text closes the first TestResult and opens a second, so this run holds
            // two FAIL results but should still give one alert.
            string run = DiagXml.TestRun("FAIL</EnglishResult></TestResult><TestResult><EnglishResult>FAIL");

            Assert.Single(Transformer.GetAlerts(DiagXml.Write(DiagXml.Log(run)), DiagXml.Write(DiagXml.SysInfo)));
        }

        /// <summary>
        /// A user-aborted run anywhere counts as aborted. The cases also expect an empty DiagInfo,
        /// or no DiagInfo at all, to count as aborted, while a log whose only run failed does not.
        /// </summary>
        [Theory]
        [InlineData("<DiagInfo>{0}</DiagInfo>", true)]
        [InlineData("<DiagInfo>{1}</DiagInfo>", false)]
        [InlineData("<DiagInfo>{1}</DiagInfo><DiagInfo></DiagInfo><DiagInfo>{0}</DiagInfo>", true)]
        [InlineData("<DiagInfo></DiagInfo><DiagInfo>{1}</DiagInfo>", true)]
        [InlineData("", true)]
        public void IsDiagsAbortedLooksForAUserAbortInEveryRun(string diagInfos, bool aborted)
        {
            string diags = DiagXml.Write("<DiagLog>" + string.Format(diagInfos, DiagXml.TestRun("User Aborted"), DiagXml.TestRun("FAIL")) + "</DiagLog>");

            Assert.Equal(aborted, Transformer.IsDiagsAborted(diags));
        }

        [Fact]
        public void GetAlertsTakesTheEppidFromANestedPropertyWhenTheTopOneIsEmpty()
        {
            // The EPPID value is empty and holds a nested PrimaryEPPID property, whose value is
            // expected instead.
            string sysInfo = "<DiagLog><SysInfo><Device index=\"0\"><Device index=\"3\"><Property name=\"EPPID\"><Value></Value>" +
                "<Property name=\"PrimaryEPPID\"><Value>CN0NESTED</Value></Property></Property></Device></Device></SysInfo></DiagLog>";

            AlertDetails alert = Assert.Single(Transformer.GetAlerts(DiagXml.Write(DiagXml.Log(DiagXml.TestRun("FAIL"))), DiagXml.Write(sysInfo)));

            Assert.Equal("CN0NESTED", alert.EPpid);
        }

        /// <summary>
        /// Hard drives on USB or removable storage keep their commodity but lose both ids. DVD-RW
        /// and CD-ROM become OpticalDrive with their ids kept, even on USB. With several codes the
        /// event id comes from the first, and it is empty when the first code is empty.
        /// </summary>
        [Theory]
        [InlineData("HardDrive", "USBMassStorage", "7001-1", "", "", "HardDrive")]
        [InlineData("HardDrive", "RemovableStorage", "7001-1", "", "", "HardDrive")]
        [InlineData("DVD-RW", "USBMassStorage", "7001-1", "2000-0141", "7001", "OpticalDrive")]
        [InlineData("CD-ROM", "ODD", "7001-1", "2000-0141", "7001", "OpticalDrive")]
        [InlineData("Memory", "ECC", "5100-1</CustomerErrorCode><CustomerErrorCode>5200-2", "2000-0141", "5100", "Memory")]
        [InlineData("Memory", "ECC", "</CustomerErrorCode><CustomerErrorCode>5200-2", "2000-0141", "", "Memory")]
        public void GetAlertsNamesTheCommodityAndKeepsIdsOnlyForDispatchableFailures(string deviceType, string capability, string errorCodes,
            string trapId, string eventId, string commodity)
        {
            // Error code text that holds "</CustomerErrorCode><CustomerErrorCode>" splits into two
            // code elements.
            string run = DiagXml.TestRun("FAIL", deviceType, capability, "<CustomerErrorCode>" + errorCodes + "</CustomerErrorCode>");

            AlertDetails alert = Assert.Single(Transformer.GetAlerts(DiagXml.Write(DiagXml.Log(run)), DiagXml.Write(DiagXml.SysInfo)));

            Assert.Equal((trapId, eventId, commodity), (alert.TrapId, alert.EventId, alert.Commodity));
        }

        [Fact]
        public void IsDiagsAbortedTakesAnUnreadableFileAsAborted()
        {
            // A file that is not XML is expected to read as aborted rather than throw.
            Assert.True(Transformer.IsDiagsAborted(DiagXml.Write("not xml")));
        }
    }
}
