CREATE TABLE Settings (
    Name NVARCHAR(128) NOT NULL PRIMARY KEY,
    DisplayName NVARCHAR(256) NOT NULL,
    Value NVARCHAR(4000) NOT NULL,
    ValueTypeClass NVARCHAR(256) NOT NULL,
    ValueDefaultHint NVARCHAR(256) NOT NULL
);
INSERT INTO Settings VALUES ('GatewayPortNumber', 'Gateway port number', '6130', 'SettingValueTypeServicePortNumber', 'Default: 6130');
INSERT INTO Settings VALUES ('EventLogLevel', 'Event log level', '2', 'SettingValueTypeEventLogLevel', 'Default: Warning');
INSERT INTO Settings VALUES ('MaxThreadPoolSize', 'Maximum concurrent sessions', '100', 'SettingValueTypeMaxThreadPoolSize', 'Default: 100');
INSERT INTO Settings VALUES ('IdleSessionTimeout', 'Idle session timeout (minutes)', '15', 'SettingValueTypeIdleSessionTimeout', 'Default: 15 minutes');
CREATE TABLE Users (
    UserId UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    LoginName NVARCHAR(256) NOT NULL UNIQUE COLLATE NOCASE,
    FullName NVARCHAR(256) NOT NULL,
    Description NVARCHAR(1024) NOT NULL,
    Enabled BIT NOT NULL,
    BuiltIn BIT NOT NULL,
    PasswordHash NVARCHAR(64) NOT NULL,
    PasswordSalt NVARCHAR(32) NOT NULL,
    CreatedUtc DATETIME NOT NULL,
    LastModifiedUtc DATETIME NOT NULL,
    PasswordLastModifiedUtc DATETIME NOT NULL
);
