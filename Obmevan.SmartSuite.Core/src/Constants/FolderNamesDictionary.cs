namespace Obmevan.SmartSuite.Core.Constants
{
    /// <summary>
    /// Names of the folders the app keeps its logs in.
    /// </summary>
    public static class FolderNamesDictionary
    {
        public const string SmartSuiteLogsFolderName = "SmartSuiteLogs";
        public const string SynchronizationLogsFolderName = "SynchronizationLogs";
    }
}
