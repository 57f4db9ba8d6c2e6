using System;
using System.IO;

namespace Torritix.DordeTor.Client.Logger
{
    /// <summary>
    /// Gives loggers that write each entry as one line: time, level, type name and message.
    /// </summary>
    public static class LogManager
    {
        /// <summary>
        /// A logger that writes to standard error.
        /// </summary>
        public static ILogger GetLogger(Type type)
        {
            return GetLogger(type, null);
        }

        /// <summary>
        /// A logger that appends to the given file, or writes to standard error when it is null.
        /// </summary>
        public static ILogger GetLogger(Type type, string logFilePath)
        {
            return new LineLogger(type.Name, logFilePath);
        }

        private sealed class LineLogger : ILogger
        {
            private readonly string TypeName;
            private readonly string LogFilePath;

            public LineLogger(string typeName, string logFilePath)
            {
                TypeName = typeName;
                LogFilePath = logFilePath;
            }

            public void Debug(string message) => Write("DEBUG", message);

            public void Info(string message) => Write("INFO", message);

            public void Error(string message) => Write("ERROR", message);

            private void Write(string level, string message)
            {
                string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {level} {TypeName} {message}";

                if (LogFilePath == null)
                {
                    Console.Error.WriteLine(line);
                }
                else
                {
                    File.AppendAllText(LogFilePath, line + Environment.NewLine);
                }
            }
        }
    }
}
