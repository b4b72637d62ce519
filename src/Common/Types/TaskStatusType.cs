namespace Sellerix.Notification.Common.Types
{
    /// <summary>
    ///     The state of a notification task, stored as an int column.
    /// </summary>
    public enum TaskStatusType
    {
        Waiting = 0,
        Sending = 1,
        Completed = 2
    }
}
