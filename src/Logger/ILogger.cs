namespace Torritix.DordeTor.Client.Logger
{
    /// <summary>
    /// Writes log entries of one type.
    /// </summary>
    public interface ILogger
    {
        void Debug(string message);

        void Info(string message);

        void Error(string message);
    }
}
