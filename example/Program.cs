/*
 * Stores one task with its texts, a target user and a setting, then reads them back in a second
 * context and prints them. The first context saves twice: once to obtain the generated task Id,
 * and again after the child rows, the setting and the status change refer to that Id. The second
 * context sees only what reached the database. Its task texts, rewards and the user's task are
 * loaded from the stored rows.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Sellerix.Notification.Common.Types;
using Sellerix.Notification.Data;
using Sellerix.Notification.Data.Models;

namespace Sellerix.Notification.Example
{
    /// <summary>
    ///     A caller's part: stores a task with its texts, a target user and a setting, then reads them
    ///     back in a new context and prints them.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // The SQLite provider must be registered under this invariant name before the first
            // context is created, so that the context's connection can resolve its factory.
            DbProviderFactories.RegisterFactory("System.Data.SQLite", SQLiteFactory.Instance);
            long taskId;
            using (NotificationEntityContext context = NotificationEntityContext.Create())
            {
                // Creates the tables from the Schema.sql copied next to the binary before any
                // entity is used.
                context.ExecuteSql(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Schema.sql")));
                NotificationTask task = new NotificationTask(TaskStatusType.Waiting, new byte[] {1}, NotificationType.Reward,
                    7, "Welcome gift", null, 1700000000, null, 1700086400, 1700000000);
                task.RewardDictionary = new Dictionary<int, int> {{100, 5}, {200, 1}};
                context.NotificationTasks.Add(task);
                // This save assigns the generated key to task.Id, which the text and user rows
                // below need as their NotificationTaskId.
                context.SaveChanges();
                taskId = task.Id;
                context.NotificationTaskDatas.Add(new NotificationTaskData(taskId, 0, "Welcome", "Here is your gift."));
                context.NotificationTaskDatas.Add(new NotificationTaskData(taskId, 1, "환영합니다", "선물을 받으세요."));
                context.NotificationTaskUsers.Add(new NotificationTaskUser(taskId, 1001, 0));
                // Reuses setting 1 if a row exists, else adds one. Either way the entity is
                // tracked, so the Update below is written by the second SaveChanges. Find needs a
                // byte because the setting's key is a byte.
                NotificationSetting setting = context.NotificationSettings.Find((byte) 1) ??
                                              context.NotificationSettings.Add(new NotificationSetting(1, null));
                setting.Update("interval=60");
                // A null time makes ChangeStatus stamp UpdateAt with the current time, as the
                // status test checks.
                task.ChangeStatus(TaskStatusType.Sending, null);
                context.SaveChanges();
            }

            // A fresh context keeps the tracked objects of the first one out, so every value
            // printed is read from the database.
            using (NotificationEntityContext context = NotificationEntityContext.Create())
            {
                NotificationTask task = context.NotificationTasks.Find(taskId);
                // Init builds TitleDictionary and MessageDictionary from the task's text rows,
                // keyed by language byte. The second language's row therefore appears under key 1.
                task.Init();
                Console.WriteLine($"Task {task.Id} \"{task.Description}\": {task.StatusType} at {task.UpdateAt}");
                foreach (KeyValuePair<byte, string> title in task.TitleDictionary)
                    Console.WriteLine($"  language {title.Key}: {title.Value} / {task.MessageDictionary[title.Key]}");
                Console.WriteLine("  rewards: " + string.Join(", ", task.RewardDictionary.Select(r => $"{r.Key} x{r.Value}")));
                NotificationTaskUser user = context.NotificationTaskUsers.First(u => u.NotificationTaskId == taskId);
                Console.WriteLine($"User {user.UserId} is targeted by task {user.NotificationTask.Id} \"{user.NotificationTask.Description}\"");
                Console.WriteLine($"Setting 1 = {context.NotificationSettings.Find((byte) 1).Value}");
            }
        }
    }
}
