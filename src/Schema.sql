-- The four tables NotificationEntityContext maps, for SQLite; safe to run again on an existing file.
CREATE TABLE IF NOT EXISTS NotificationTasks (
    Id INTEGER PRIMARY KEY,
    StatusType int NOT NULL,
    Filter blob,
    Type int NOT NULL,
    SenderId int NOT NULL,
    Description nvarchar(2048),
    Reward blob,
    CreateAt int NOT NULL,
    StartAt int,
    ExpireAt int,
    UpdateAt int NOT NULL
);
CREATE TABLE IF NOT EXISTS NotificationTaskDatas (
    Id INTEGER PRIMARY KEY,
    NotificationTaskId bigint NOT NULL REFERENCES NotificationTasks (Id),
    Language tinyint NOT NULL,
    Title nvarchar(128),
    Message nvarchar(4096)
);
CREATE TABLE IF NOT EXISTS NotificationTaskUsers (
    Id INTEGER PRIMARY KEY,
    NotificationTaskId bigint NOT NULL REFERENCES NotificationTasks (Id),
    UserId bigint NOT NULL,
    Type tinyint NOT NULL
);
CREATE TABLE IF NOT EXISTS NotificationSettings (
    "Key" tinyint PRIMARY KEY NOT NULL,
    Value nvarchar
);
