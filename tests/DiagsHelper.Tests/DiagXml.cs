using System;
using System.IO;

namespace Torritix.DordeTor.Client.DiagsHelper.Tests
{
    /// <summary>
    /// Writes small diag log files for the tests.
    /// </summary>
    internal static class DiagXml
    {
        public const string SysInfo = "<DiagLog><SysInfo><Device index=\"0\"><Device index=\"3\">" +
            "<Property name=\"EPPID\"><Value>CN0EPPID3</Value></Property></Device></Device></SysInfo></DiagLog>";

        /// <summary>
        /// A run on device 3 with the given device type, capability and result.
        /// </summary>
        public static string TestRun(string result, string deviceType = "HardDrive", string capability = "SATA",
            string errorCodes = "<CustomerErrorCode>7001-1767323045</CustomerErrorCode>") =>
            "<TestRun><Device index=\"3\"><Description>Disk 0</Description>" +
            $"<DeviceType>{deviceType}</DeviceType><Capability>{capability}</Capability></Device>" +
            "<Test><GUID>2000-0141_7</GUID></Test><Start><Time>2026-01-02T03:04:05Z</Time></Start>" +
            $"<TestResult><EnglishResult>{result}</EnglishResult></TestResult>" +
            errorCodes + "</TestRun>";

        public static string Log(params string[] diagInfos) =>
            "<DiagLog><DiagInfo>" + string.Join("</DiagInfo><DiagInfo>", diagInfos) + "</DiagInfo></DiagLog>";

        /// <summary>
        /// Writes the text to a new file in a temporary folder and gives its path.
        /// </summary>
        public static string Write(string text)
        {
            string path = Path.Combine(Directory.CreateTempSubdirectory().FullName, Guid.NewGuid() + ".xml");
            File.WriteAllText(path, text);
            return path;
        }
    }
}
