using System;

namespace Obmevan.SmartSuite.Core.EventArguments
{
    /// <summary>
    /// Synchronization progress in percent, with an optional text.
    /// </summary>
    public class SyncProgressChangedEventArgs : EventArgs
    {
        public int Progress { get; }

        public string Description { get; }

        public bool IsDescriptionExist => !string.IsNullOrEmpty(Description);

        public SyncProgressChangedEventArgs(int progress, string description = null)
        {
            Progress = progress;
            Description = description;
        }
    }

    /// <summary>
    /// End of a synchronization; error code 0 means success.
    /// </summary>
    public class SyncFinishedEventArgs : EventArgs
    {
        public int ErrorCode { get; }

        public bool IsError => ErrorCode != 0;

        public SyncFinishedEventArgs(int errorCode)
        {
            ErrorCode = errorCode;
        }
    }
}
