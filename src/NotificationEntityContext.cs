/*
 * Entity Framework context over the notification tables: tasks, task texts, task users and
 * settings, all mapped into the dbo schema. The parameterless constructor and Create use the
 * connection named NotificationEntities, while the other constructor takes any name or connection
 * string; both turn on lazy loading. ExecuteSql runs raw SQL outside the model.
 */
#region

using System.Data.Entity;
using Sellerix.Logger;
using Sellerix.Notification.Data.Models;

#endregion

namespace Sellerix.Notification.Data

{
    /// <summary>
    ///     NotificationEntityContext
    /// </summary>
    public class NotificationEntityContext : DbContext
    {
        #region Static Methods, Constructors

        static NotificationEntityContext()
        {
            // Passing null turns off database initialization for this context type, so Entity
            // Framework neither creates nor checks the schema, and the tables must already exist.
            Database.SetInitializer<NotificationEntityContext>(null);
        }

        public NotificationEntityContext() : base("NotificationEntities")
        {
            // Set this to TRUE to allow lazy loading of entities (one at a time)
            Configuration.LazyLoadingEnabled = true;
        }

        /// <summary>
        ///     생성자
        /// </summary>
        /// <param name="nameOrConnectionString"></param>
        public NotificationEntityContext(string nameOrConnectionString) : base(nameOrConnectionString)
        {
            // Set this to TRUE to allow lazy loading of entities (one at a time)
            Configuration.LazyLoadingEnabled = true;
        }

        #endregion

        #region Public Properties

        public DbSet<NotificationTask> NotificationTasks { get; set; }
        public DbSet<NotificationTaskUser> NotificationTaskUsers { get; set; }
        public DbSet<NotificationTaskData> NotificationTaskDatas { get; set; }
        public DbSet<NotificationSetting> NotificationSettings { get; set; }

        #endregion

        #region Method

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.HasDefaultSchema("dbo");
        }

        public int ExecuteSql(string sql)
        {
            // The raw statement is logged at warning level before it runs; the return value is the
            // database's result, typically the count of affected rows.
            if (Log.ShouldLog(LogLevel.Warn)) Log.w(sql);
            return Database.ExecuteSqlCommand(sql);
        }

        public static NotificationEntityContext Create()
        {
            return new NotificationEntityContext();
        }

        #endregion

        #region Nested type: Initializer

        public class Initializer : IDatabaseInitializer<NotificationEntityContext>
        {
            public void InitializeDatabase(NotificationEntityContext context)
            {
            }
        }

        #endregion
    }
}
