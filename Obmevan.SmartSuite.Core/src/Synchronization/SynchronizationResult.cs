namespace Obmevan.SmartSuite.Core.Entities.Synchronization
{
    /// <summary>
    /// Outcome of a synchronization: the data read, or an error code and message.
    /// </summary>
    public class SynchronizationResult
    {
        public int ErrorCode { get; }

        public string ErrorMessage { get; }

        public UserData UserData { get; }

        public SynchronizationResult(int code, string message)
        {
            ErrorCode = code;
            ErrorMessage = message;
        }

        public SynchronizationResult(UserData userData)
        {
            UserData = userData;
        }
    }
}
