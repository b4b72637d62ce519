/*
 * Runs each data-layer job against a SQLite file. xUnit builds a new instance for every test, so
 * each test starts from a deleted file and a freshly executed schema. Store saves a task in its
 * own short context and hands back the generated Id. Every check then reads through a new context,
 * so it sees stored values rather than tracked objects. The logging test swaps the static
 * Console.Error and Log.Level and restores both in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Runtime.InteropServices;
using Sellerix.ByteParser.DataTypes;
using Sellerix.Common;
using Sellerix.Logger;
using Sellerix.Notification.Common.Types;
using Sellerix.Notification.Data.Models;
using Xunit;

namespace Sellerix.Notification.Data.Tests
{
    /// <summary>
    ///     A test that opens the database, skipped on any processor but x64.
    /// </summary>
    public sealed class DatabaseFactAttribute : FactAttribute
    {
        /// <summary>
        /// Setting Skip while the attribute is constructed makes xUnit report the test as skipped
        /// instead of running it.
        /// </summary>
        public DatabaseFactAttribute()
        {
            if (RuntimeInformation.ProcessArchitecture != Architecture.X64)
                Skip = "System.Data.SQLite's native part ships for x64 only, so the database can't load here";
        }
    }

    /// <summary>
    ///     One test a job, each on a fresh database file, reading back in a new context.
    /// </summary>
    public class NotificationEntityContextTests
    {
        /// <summary>
        /// Runs once, before the first instance, so the provider is registered ahead of any Create
        /// call.
        /// </summary>
        static NotificationEntityContextTests()
        {
            DbProviderFactories.RegisterFactory("System.Data.SQLite", SQLiteFactory.Instance);
        }

        public NotificationEntityContextTests()
        {
            // Deleting a file that does not exist does not throw, so the very first test also
            // starts clean.
            File.Delete("notification.db");
            using (NotificationEntityContext context = NotificationEntityContext.Create())
                context.ExecuteSql(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Schema.sql")));
        }

        /// <summary>
        /// Fixed fields with rewards {1: 1}. Describe of such a row reads "Waiting 01-02 Notice 7
        /// &lt;description&gt; 100 200 300 400", so CreateAt, StartAt, ExpireAt and UpdateAt are
        /// 100, 200, 300 and 400.
        /// </summary>
        private static long Store(string description)
        {
            NotificationTask task = new NotificationTask(TaskStatusType.Waiting, new byte[] {1, 2}, NotificationType.Notice,
                7, description, new Dictionary<int, int> {{1, 1}}.ToBytes(), 100, 200, 300, 400);
            return Store(task);
        }

        /// <summary>
        /// Disposing the context here means later reads cannot reuse its tracked task. The Id
        /// returned was filled in by SaveChanges.
        /// </summary>
        private static long Store(NotificationTask task)
        {
            using (NotificationEntityContext context = NotificationEntityContext.Create())
            {
                context.NotificationTasks.Add(task);
                context.SaveChanges();
                return task.Id;
            }
        }

        private static string Describe(NotificationTask task)
        {
            // BitConverter.ToString writes the filter as hyphen-joined hex, for example {1, 2} as
            // "01-02". A null time prints as nothing, which leaves two spaces in a row.
            return $"{task.StatusType} {BitConverter.ToString(task.Filter)} {task.Type} {task.SenderId} {task.Description} " +
                   $"{task.CreateAt} {task.StartAt} {task.ExpireAt} {task.UpdateAt}";
        }

        [DatabaseFact]
        public void EveryConstructorOpensTheNamedConnection()
        {
            long id = Store("open");

            // Each of the three constructors must reach the same database, shown by finding the
            // row stored through another context.
            foreach (NotificationEntityContext context in new[]
                     {
                         new NotificationEntityContext(), NotificationEntityContext.Create(),
                         new NotificationEntityContext("name=NotificationEntities")
                     })
                using (context)
                    Assert.Equal("open", context.NotificationTasks.Find(id).Description);
        }

        [DatabaseFact]
        public void TaskFieldsAreStoredAndUpdateReplacesThemWithTheRewards()
        {
            long id = Store("first");
            using (NotificationEntityContext context = NotificationEntityContext.Create())
            {
                NotificationTask task = context.NotificationTasks.Find(id);
                Assert.Equal("Waiting 01-02 Notice 7 first 100 200 300 400", Describe(task));
                Assert.Equal(new Dictionary<int, int> {{1, 1}}, task.RewardDictionary);

                // Update replaces every field, including CreateAt with 101 and StartAt and
                // ExpireAt with null. RewardDictionary already reflects the new bytes before
                // anything is saved.
                task.Update(TaskStatusType.Completed, new byte[] {3}, NotificationType.Reward, 8, "second",
                    new Dictionary<int, int> {{2, 5}}.ToBytes(), 101, null, null, 401);
                Assert.Equal(new Dictionary<int, int> {{2, 5}}, task.RewardDictionary);
                context.SaveChanges();
            }

            using (NotificationEntityContext context = NotificationEntityContext.Create())
                Assert.Equal("Completed 03 Reward 8 second 101   401", Describe(context.NotificationTasks.Find(id)));
        }

        [DatabaseFact]
        public void RewardDictionaryIsReadBackDecodedFromTheStoredBytes()
        {
            // Only the description and rewards are set. The RewardDictionary setter turns the
            // dictionary into the bytes that are stored, and reading decodes them again.
            NotificationTask task = new NotificationTask {Description = "rewards"};
            task.RewardDictionary = new Dictionary<int, int> {{100, 5}, {200, 1}};
            long id = Store(task);

            using (NotificationEntityContext context = NotificationEntityContext.Create())
                Assert.Equal(new Dictionary<int, int> {{100, 5}, {200, 1}}, context.NotificationTasks.Find(id).RewardDictionary);
        }

        [DatabaseFact]
        public void InitFillsBothLanguagesTextsByLazyLoading()
        {
            long id = Store("texts");
            using (NotificationEntityContext context = NotificationEntityContext.Create())
            {
                // The two rows differ only in language, 0 and 1, which become the dictionary keys
                // after Init.
                context.NotificationTaskDatas.Add(new NotificationTaskData(id, 0, "Hello", "Hello there"));
                context.NotificationTaskDatas.Add(new NotificationTaskData(id, 1, "안녕", "안녕하세요"));
                context.SaveChanges();
            }

            using (NotificationEntityContext context = NotificationEntityContext.Create())
            {
                NotificationTask task = context.NotificationTasks.Find(id);
                // Find loads only the task row. Init reaches the text rows through the navigation,
                // so lazy loading has to fetch them here.
                task.Init();
                Assert.Equal(new Dictionary<byte, string> {{0, "Hello"}, {1, "안녕"}}, task.TitleDictionary);
                Assert.Equal(new Dictionary<byte, string> {{0, "Hello there"}, {1, "안녕하세요"}}, task.MessageDictionary);
                Assert.Equal(new Dictionary<int, int> {{1, 1}}, task.RewardDictionary);
            }
        }

        [DatabaseFact]
        public void ChangeStatusStoresTheGivenTimeOrElseTheCurrentOne()
        {
            long id = Store("status");
            // Changes the status in one context and returns the task as read by another, so both
            // assertions check stored values.
            NotificationTask Change(TaskStatusType statusType, int? now)
            {
                using (NotificationEntityContext context = NotificationEntityContext.Create())
                {
                    context.NotificationTasks.Find(id).ChangeStatus(statusType, now);
                    context.SaveChanges();
                }

                using (NotificationEntityContext context = NotificationEntityContext.Create())
                    return context.NotificationTasks.Find(id);
            }

            NotificationTask changed = Change(TaskStatusType.Sending, 500);
            Assert.Equal((TaskStatusType.Sending, 500), (changed.StatusType, changed.UpdateAt));

            // Both readings are whole Unix seconds, so an UpdateAt taken between them falls in
            // [before, now] even within a single second.
            int before = CustomDate.Now;
            changed = Change(TaskStatusType.Completed, null);
            Assert.Equal(TaskStatusType.Completed, changed.StatusType);
            Assert.InRange(changed.UpdateAt, before, CustomDate.Now);
        }

        [DatabaseFact]
        public void UserUpdateMovesTheLinkAndItsTaskLoadsLazily()
        {
            // Two tasks give the link somewhere to move to.
            long first = Store("first"), second = Store("second");
            NotificationTaskUser user = new NotificationTaskUser(first, 42, 1);
            using (NotificationEntityContext context = NotificationEntityContext.Create())
            {
                context.NotificationTaskUsers.Add(user);
                context.SaveChanges();
            }

            using (NotificationEntityContext context = NotificationEntityContext.Create())
            {
                // user.Id was set by the earlier save. Update replaces the task, the user id and
                // the type on the same row.
                context.NotificationTaskUsers.Find(user.Id).Update(second, 43, 2);
                context.SaveChanges();
            }

            using (NotificationEntityContext context = NotificationEntityContext.Create())
            {
                NotificationTaskUser moved = context.NotificationTaskUsers.Find(user.Id);
                // The navigation must follow the new foreign key, so the description read is
                // "second".
                Assert.Equal("second 43 2", $"{moved.NotificationTask.Description} {moved.UserId} {moved.Type}");
            }
        }

        [DatabaseFact]
        public void SettingValueIsUpdatedUnderItsByteKey()
        {
            using (NotificationEntityContext context = NotificationEntityContext.Create())
            {
                context.NotificationSettings.Add(new NotificationSetting(7, "old"));
                context.SaveChanges();
            }

            using (NotificationEntityContext context = NotificationEntityContext.Create())
            {
                // The cast matters because the key is a byte, so Find is given the key's own type.
                context.NotificationSettings.Find((byte) 7).Update("new");
                context.SaveChanges();
            }

            using (NotificationEntityContext context = NotificationEntityContext.Create())
                Assert.Equal("new", context.NotificationSettings.Find((byte) 7).Value);
        }

        [DatabaseFact]
        public void ExecuteSqlReturnsRowsAffectedAndLogsOnlyWhenWarningsAreOn()
        {
            // Two rows make each statement below affect exactly 2.
            Store("a");
            Store("b");
            // Log.w writes to Console.Error, so redirecting it captures what ExecuteSql logs.
            TextWriter error = Console.Error;
            StringWriter log = new StringWriter();
            Console.SetError(log);
            try
            {
                using (NotificationEntityContext context = NotificationEntityContext.Create())
                {
                    Assert.Equal(2, context.ExecuteSql("UPDATE NotificationTasks SET UpdateAt = CreateAt"));
                    // Warn (0) is below the Error (1) threshold, so ShouldLog(Warn) is false and
                    // the DELETE statement is expected to go unlogged.
                    Log.Level = LogLevel.Error;
                    Assert.Equal(2, context.ExecuteSql("DELETE FROM NotificationTasks"));
                }
            }
            finally
            {
                // Log.Level is static, so it is reset for the tests that follow.
                Log.Level = LogLevel.Warn;
                Console.SetError(error);
            }

            Assert.Contains("UPDATE NotificationTasks SET UpdateAt = CreateAt", log.ToString());
            Assert.DoesNotContain("DELETE", log.ToString());
        }
    }
}
