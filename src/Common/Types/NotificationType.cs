namespace Sellerix.Notification.Common.Types
{
    /// <summary>
    ///     The kind of a notification task, stored as an int column.
    /// </summary>
    public enum NotificationType
    {
        Notice = 0,
        Reward = 1
    }
}
