using System.Linq;
using Torritix.DordeTor.Client.DomainModel;
using Xunit;

namespace Torritix.DordeTor.Client.DiagsHelper.Tests
{
    public class DiagnosticDataTransformerTests
    {
        private readonly DiagnosticDataTransformer Transformer = new DiagnosticDataTransformer();

        [Fact]
        public void GetAlertsReadsTheFailedRunWithItsEppid()
        {
            string diags = DiagXml.Write(DiagXml.Log(DiagXml.TestRun("PASS"), DiagXml.TestRun("FAIL")));

            AlertDetails alert = Assert.Single(Transformer.GetAlerts(diags, DiagXml.Write(DiagXml.SysInfo)));

            Assert.Equal("2000-0141", alert.TrapId);
            Assert.Equal("7001", alert.EventId);
            Assert.Equal("HardDrive", alert.Commodity);
            Assert.Equal("CN0EPPID3", alert.EPpid);
            Assert.Equal("Disk 0", alert.AlertMessage);
            Assert.Equal(1767323045, alert.AlertTimeStamp);
        }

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
        public void IsDiagsAbortedTakesAnUnreadableFileAsAborted()
        {
            Assert.True(Transformer.IsDiagsAborted(DiagXml.Write("not xml")));
        }
    }
}
