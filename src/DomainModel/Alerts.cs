namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// A hardware failure alert sent to the backend for recommendation.
    /// </summary>
    public class AlertDetails
    {
        public string TrapId { get; set; }

        public string EventId { get; set; }

        public string AlertMessage { get; set; }

        public string Commodity { get; set; }

        public string EPpid { get; set; }

        public string DiagFilePath { get; set; }

        public ESeverity Severity { get; set; }

        public ECaseSeverity CaseSeverity { get; set; }

        /// <summary>
        /// Unix time in seconds.
        /// </summary>
        public long AlertTimeStamp { get; set; }

        public EEventSource EventSource { get; set; }

        public bool IsScheduledOrMonitoredAlert { get; set; }

        public AlertRecommendation AlertRecommendations { get; set; }
    }

    /// <summary>
    /// The backend's recommendation for an alert.
    /// </summary>
    public class AlertRecommendation
    {
        public string RecommendationStatus { get; set; }
    }

    /// <summary>
    /// A support case opened for alerts.
    /// </summary>
    public class CaseDetails
    {
        public string CaseId { get; set; }
    }

    /// <summary>
    /// Where the client is installed.
    /// </summary>
    public class InstallDetails
    {
        public string ProgramDataDir { get; set; }
    }

    /// <summary>
    /// Alert severity.
    /// </summary>
    public enum ESeverity
    {
        Critical
    }

    /// <summary>
    /// Severity of the case an alert may open.
    /// </summary>
    public enum ECaseSeverity
    {
        critical
    }

    /// <summary>
    /// What raised an alert.
    /// </summary>
    public enum EEventSource
    {
        User
    }

    /// <summary>
    /// Outcome of sending alerts for recommendation.
    /// </summary>
    public enum EAlertStatus
    {
        Success,
        Exception,
        AssetInventoryFailed,
        PreAuthFailed,
        PreAuthCanceled,
        Cancelled,
        Unknown,
        NetworkNotAvailable,
        LogFileUploadError,
        Disabled,
        DuplicateAlert,
        ExportLogFail
    }

    /// <summary>
    /// What the backend recommends: a case to solve it, or recommendations to follow.
    /// </summary>
    public enum ECaseRecommendationStatus
    {
        SelfSolve,
        Recommendation
    }

    /// <summary>
    /// Notifications shown to the user.
    /// </summary>
    public enum ENotificationName
    {
        CaseCreated,
        RecommendationsAvailable
    }
}
