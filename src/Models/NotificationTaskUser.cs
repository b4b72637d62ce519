/*
 * Links one user to one notification task with a byte type, using NotificationTaskId as the
 * foreign key for the virtual NotificationTask navigation.
 */
namespace Sellerix.Notification.Data.Models
{
    /// <summary>
    ///     NotificationTaskUser
    /// </summary>
    public class NotificationTaskUser
    {
        #region Public Properties

        public long Id { get; set; }
        public long NotificationTaskId { get; set; }
        public long UserId { get; set; }
        public byte Type { get; set; }

        #endregion

        #region Relation

        /// <summary>
        /// Virtual so that Entity Framework can load the task lazily when the context has lazy
        /// loading enabled.
        /// </summary>
        public virtual NotificationTask NotificationTask { get; set; }

        #endregion

        #region Constructor

        public NotificationTaskUser()
        {
        }

        /// <summary>
        ///     생성자
        /// </summary>
        /// <param name="notificationTaskId"></param>
        /// <param name="userId"></param>
        /// <param name="type"></param>
        public NotificationTaskUser(long notificationTaskId, long userId, byte type)
        {
            NotificationTaskId = notificationTaskId;
            UserId = userId;
            Type = type;
        }

        #endregion

        #region Method

        /// <summary>
        /// Unlike NotificationTaskData.Update, this also overwrites the task id, so it can move the
        /// row to a different task.
        /// </summary>
        public void Update(long notificationTaskId, long userId, byte type)
        {
            NotificationTaskId = notificationTaskId;
            UserId = userId;
            Type = type;
        }

        #endregion
    }
}
