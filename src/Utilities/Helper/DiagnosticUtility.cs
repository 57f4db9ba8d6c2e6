using System.IO;

namespace Torritix.DordeTor.Client.Utilities.Helper
{
    /// <summary>
    /// Result files written by the diagnostic engine.
    /// </summary>
    public enum EHwDiagFileType
    {
        DiagnosticData,
        Alert
    }

    /// <summary>
    /// Paths of the diagnostic engine's files.
    /// </summary>
    public static class DiagnosticUtility
    {
        /// <summary>
        /// The result file of the given type in the program data folder.
        /// </summary>
        public static string GetHwDiagResultsFilePath(string programDataDir, EHwDiagFileType fileType)
        {
            return Path.Combine(programDataDir, fileType + ".xml");
        }
    }
}
