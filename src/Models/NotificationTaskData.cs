/*
 * Stores the title and message of one notification task in one language, linked to the task by
 * NotificationTaskId, with limits of 128 and 4096 characters; NotificationTask.Init reads these
 * rows into dictionaries keyed by Language.
 */
using System.ComponentModel.DataAnnotations;

namespace Sellerix.Notification.Data.Models
{
    /// <summary>
    ///     NotificationTaskData
    /// </summary>
    public class NotificationTaskData
    {
        #region Public Properties

        public long Id { get; set; }
        public long NotificationTaskId { get; set; }
        public byte Language { get; set; }
        [MaxLength(128)] public string Title { get; set; }
        [MaxLength(4096)] public string Message { get; set; }

        #endregion

        #region Relation

        public virtual NotificationTask NotificationTask { get; set; }

        #endregion
        #region Constructor

        public NotificationTaskData()
        {
        }

        /// <summary>
        ///     생성자
        /// </summary>
        /// <param name="notificationTaskId"></param>
        /// <param name="language"></param>
        /// <param name="title"></param>
        /// <param name="message"></param>
        public NotificationTaskData(long notificationTaskId, byte language, string title, string message)
        {
            NotificationTaskId = notificationTaskId;
            Language = language;
            Title = title;
            Message = message;
        }

        #endregion
        
        #region Method

        /// <summary>
        /// Changes the language and texts but keeps NotificationTaskId, so the row stays with the
        /// same task; changing Language to one that another row of that task already uses makes
        /// Init throw.
        /// </summary>
        public void Update(byte language, string title, string message)
        {
            Language = language;
            Title = title;
            Message = message;
        }

        #endregion
    }
}
