/*
 * Holds one notification task as Entity Framework stores it: status, filter bytes, type, sender,
 * description, encoded reward bytes and integer timestamps, plus its per-language texts. The
 * reward is kept both as Reward bytes for storage and as a lazily decoded RewardDictionary cache.
 * Update resets that cache, and the RewardDictionary setter writes both the cache and the bytes.
 * TitleDictionary and MessageDictionary stay null until Init is called, and Init needs
 * NotificationTaskDatas to be loaded.
 */
#region usings

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Sellerix.ByteParser.DataTypes;
using Sellerix.Common;
using Sellerix.Notification.Common.Interfaces;
using Sellerix.Notification.Common.Types;

#endregion

namespace Sellerix.Notification.Data.Models
{
    /// <summary>
    ///     NotificationTask
    /// </summary>
    [Serializable]
    public class NotificationTask : INotificationTask
    {
        #region Private Properties
        /// <summary>
        /// Decoded copy of Reward; while it is null, the getter decodes Reward on the next read.
        /// </summary>
        private Dictionary<int, int> _rewardDictionary;

        #endregion
        #region Public Property

        public long Id { get; set; }
        public TaskStatusType StatusType { get; set; }
        public byte[] Filter { get; set; }
        public NotificationType Type { get; set; }
        public int SenderId { get; set; }
        [MaxLength(2048)]
        public string Description { get; set; }

        public byte[] Reward { get; set; }
        public int CreateAt { get; set; }
        public int? StartAt { get; set; }
        public int? ExpireAt { get; set; }
        public int UpdateAt { get; set; }


        #endregion



        #region NotMapped
        [NotMapped]
        public Dictionary<int, int> RewardDictionary
        {
            get
            {
                // Decodes Reward on the first read and returns the same object afterwards; changes
                // made to the returned dictionary are not written back to Reward, so assign
                // through the setter to persist them.
                return _rewardDictionary ??
                       (_rewardDictionary = Reward.ToDataType<Dictionary<int, int>>());
            }
            set
            {
                // Sets both the cache and the stored bytes so the two stay consistent.
                _rewardDictionary = value;
                Reward = value.ToBytes();
            }
        }

        /// <summary>
        /// Maps a language code to a title, and is filled only by Init.
        /// </summary>
        [NotMapped] public Dictionary<byte, string> TitleDictionary { get; private set; }

        [NotMapped] public Dictionary<byte, string> MessageDictionary { get; private set; }

        #endregion

        #region Relation

        public virtual ICollection<NotificationTaskData> NotificationTaskDatas { get; set; }

        #endregion
        #region Constructor


        public NotificationTask()
        {
        }

        /// <summary>
        ///     생성자
        /// </summary>
        public NotificationTask(TaskStatusType statusType, byte[] filter, NotificationType type, int senderId,
            string description, byte[] reward,
            int createAt, int? startAt, int? expireAt, int updateAt)
        {
            // The constructor goes through Update, so new and updated tasks set the same fields
            // the same way.
            Update(statusType, filter, type, senderId, description, reward,
                createAt, startAt, expireAt, updateAt);
        }

        public void Init()
        {
            // Init decodes the reward again even when a cached copy exists, and replaces that
            // copy.
            _rewardDictionary = Reward.ToDataType<Dictionary<int, int>>();
            Dictionary<byte, string> titles = new Dictionary<byte, string>();
            Dictionary<byte, string> messages = new Dictionary<byte, string>();
            // NotificationTaskDatas must be non-null here, and Dictionary.Add throws
            // ArgumentException if two rows share a Language, so each task needs at most one text
            // per language.
            foreach (NotificationTaskData item in NotificationTaskDatas)
            {
                titles.Add(item.Language,item.Title);
                messages.Add(item.Language,item.Message);
            }

            // These are assigned only after both dictionaries are complete, so an exception above
            // leaves the previous dictionaries in place.
            TitleDictionary = titles;
            MessageDictionary = messages;
        }

        #endregion
        #region Method

        public void ChangeStatus(TaskStatusType statusType, int? now)
        {
            StatusType = statusType;
            // A null now falls back to CustomDate.Now, so callers may either supply a fixed time
            // or omit it.
            UpdateAt = now ?? CustomDate.Now;
        }

        /// <summary>
        ///     업데이트
        /// </summary>
        /// <param name="statusType"></param>
        /// <param name="filter"></param>
        /// <param name="type"></param>
        /// <param name="senderId"></param>
        /// <param name="description"></param>
        /// <param name="reward"></param>
        /// <param name="createAt"></param>
        /// <param name="startAt"></param>
        /// <param name="expireAt"></param>
        /// <param name="updateAt"></param>
        public void Update(TaskStatusType statusType, byte[] filter, NotificationType type, int senderId,
            string description, byte[] reward,
            int createAt, int? startAt, int? expireAt, int updateAt)
        {
            // Replaces every stored field, and clears the cached reward dictionary so that it is
            // decoded again from the new bytes.
            StatusType = statusType;
            Filter = filter;
            Type = type;
            SenderId = senderId;
            Description = description;
            Reward = reward;
            _rewardDictionary = null;
            CreateAt = createAt;
            StartAt = startAt;
            ExpireAt = expireAt;
            UpdateAt = updateAt;
        }

        #endregion
    }
}
