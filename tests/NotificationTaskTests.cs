/*
 * Checks NotificationTask rules that need no database: an empty reward dictionary survives the
 * trip through its bytes, and Init rejects two text rows in one language.
 */
using System;
using System.Collections.Generic;
using Sellerix.Notification.Data.Models;
using Xunit;

namespace Sellerix.Notification.Data.Tests
{
    /// <summary>
    ///     The rules the jobs rest on that need no database.
    /// </summary>
    public class NotificationTaskTests
    {
        [Fact]
        public void EmptyRewardDictionaryRoundTripsThroughItsBytes()
        {
            // An empty dictionary still encodes, as a count of zero and no pairs.
            NotificationTask stored = new NotificationTask {RewardDictionary = new Dictionary<int, int>()};

            // A new task given only those bytes must decode them to an empty dictionary rather
            // than fail.
            Assert.Empty(new NotificationTask {Reward = stored.Reward}.RewardDictionary);
        }

        [Fact]
        public void InitThrowsWhenTwoRowsShareALanguage()
        {
            // Both rows use language 0, so Init's second entry under that key is expected to throw
            // ArgumentException.
            NotificationTask task = new NotificationTask
            {
                RewardDictionary = new Dictionary<int, int>(),
                NotificationTaskDatas = new List<NotificationTaskData>
                {
                    new NotificationTaskData(1, 0, "a", "a"),
                    new NotificationTaskData(1, 0, "b", "b")
                }
            };

            Assert.Throws<ArgumentException>(() => task.Init());
        }
    }
}
