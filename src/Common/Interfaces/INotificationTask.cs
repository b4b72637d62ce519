namespace Sellerix.Notification.Common.Interfaces
{
    /// <summary>
    ///     A notification task; nothing calls through it, so it declares no member.
    /// </summary>
    public interface INotificationTask
    {
    }
}
