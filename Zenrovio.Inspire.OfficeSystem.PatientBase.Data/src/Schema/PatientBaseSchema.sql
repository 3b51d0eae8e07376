-- The patient base database: its tables and the stored procedures that the data provider
-- (Zenrovio.Inspire.OfficeSystem.PatientBase.Data), the import engine (Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import),
-- the sync conflict resolvers (Zenrovio.PatientBase.Sync.ConflictResolution) and the local sync provider
-- (Zenrovio.PatientBase.Sync.Data) call.
-- PatientBaseSqlServer runs it batch by batch (batches end at a GO line) when it creates a database
-- and when it brings one up to the latest version: tables are created only where missing, the
-- procedures and functions are dropped and created again. Needs SQL Server 2012 or later (THROW).
-- Errors above 65000 reach the program as PatientBaseDataException: 65004 wrong password,
-- 65007 database deactivated, 65011 user inactive, 65012 session timed out.
DECLARE @drop NVARCHAR(MAX) = N'';
SELECT @drop = @drop + N'DROP PROCEDURE [dbo].' + QUOTENAME(name) + N'; '
FROM sys.procedures WHERE schema_id = SCHEMA_ID(N'dbo') AND name LIKE N'usp[_]%';
SELECT @drop = @drop + N'DROP FUNCTION [dbo].' + QUOTENAME(name) + N'; '
FROM sys.objects WHERE schema_id = SCHEMA_ID(N'dbo') AND type IN (N'FN', N'IF', N'TF') AND name LIKE N'fn[_]%';
EXEC (@drop);
GO

IF OBJECT_ID(N'dbo.Company', N'U') IS NULL
CREATE TABLE dbo.Company (
    CompanyID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    EncryptionKey NVARCHAR(200) NULL
);

IF OBJECT_ID(N'dbo.DatabaseSettings', N'U') IS NULL
CREATE TABLE dbo.DatabaseSettings (
    SettingName NVARCHAR(100) NOT NULL PRIMARY KEY,
    StringValue NVARCHAR(MAX) NULL,
    IntValue INT NULL,
    Description NVARCHAR(500) NULL
);

IF OBJECT_ID(N'dbo.Machine', N'U') IS NULL
CREATE TABLE dbo.Machine (
    MachineID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    CompanyID UNIQUEIDENTIFIER NULL,
    FriendlyName NVARCHAR(200) NULL,
    Active BIT NOT NULL DEFAULT 1,
    LastModifiedDate DATETIME NOT NULL DEFAULT GETUTCDATE()
);

IF OBJECT_ID(N'dbo.Users', N'U') IS NULL
CREATE TABLE dbo.Users (
    ID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    CompanyID UNIQUEIDENTIFIER NOT NULL,
    Username NVARCHAR(200) NOT NULL,
    Password NVARCHAR(200) NOT NULL,
    FirstName NVARCHAR(100) NULL,
    LastName NVARCHAR(100) NULL,
    Role SMALLINT NOT NULL,
    EULASigned BIT NOT NULL DEFAULT 0,
    Active BIT NOT NULL DEFAULT 1,
    LastModifiedBy UNIQUEIDENTIFIER NOT NULL,
    LastModifiedDate DATETIME NOT NULL
);
IF NOT EXISTS (SELECT 1 FROM sys.indexes WHERE name = N'IDX_Username')
CREATE UNIQUE INDEX IDX_Username ON dbo.Users (Username);

IF OBJECT_ID(N'dbo.Sessions', N'U') IS NULL
CREATE TABLE dbo.Sessions (
    SessionToken UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    UserID UNIQUEIDENTIFIER NOT NULL,
    LoginDate DATETIME NOT NULL
);

IF OBJECT_ID(N'dbo.Clients', N'U') IS NULL
CREATE TABLE dbo.Clients (
    ID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    ParentID UNIQUEIDENTIFIER NULL,
    CompanyID UNIQUEIDENTIFIER NOT NULL,
    FirstName NVARCHAR(100) NULL,
    LastName NVARCHAR(100) NOT NULL,
    MiddleName NVARCHAR(100) NULL,
    Gender SMALLINT NOT NULL DEFAULT 0,
    SocialSecurityNumber VARBINARY(MAX) NULL,
    Occupation NVARCHAR(100) NULL,
    BirthDate VARBINARY(MAX) NULL,
    HomePhone VARBINARY(MAX) NULL,
    MobilePhone VARBINARY(MAX) NULL,
    WorkPhone VARBINARY(MAX) NULL,
    AddressLine1 VARBINARY(MAX) NULL,
    AddressLine2 VARBINARY(MAX) NULL,
    City VARBINARY(MAX) NULL,
    State NVARCHAR(100) NULL,
    PostalCode VARBINARY(MAX) NULL,
    Country NVARCHAR(100) NULL,
    EmailAddress VARBINARY(MAX) NULL,
    Comments NVARCHAR(MAX) NULL,
    Active BIT NOT NULL DEFAULT 1,
    Unlinked BIT NULL,
    MergedWithParent BIT NULL,
    LastModifiedBy UNIQUEIDENTIFIER NOT NULL,
    LastModifiedDate DATETIME NOT NULL,
    MachineID UNIQUEIDENTIFIER NULL,
    OriginalMachineID UNIQUEIDENTIFIER NULL,
    RecentActivityDate DATETIME NULL,
    ImportedFromPH BIT NOT NULL DEFAULT 0
);

IF OBJECT_ID(N'dbo.FittingAction', N'U') IS NULL
CREATE TABLE dbo.FittingAction (
    ID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    Client UNIQUEIDENTIFIER NOT NULL,
    OriginalID UNIQUEIDENTIFIER NULL,
    Description NVARCHAR(MAX) NULL,
    ActionGroup DATETIME NOT NULL,
    ModuleID INT NOT NULL,
    SerialNumber NVARCHAR(100) NULL,
    DataType_Code INT NOT NULL,
    DataType_Format INT NOT NULL,
    DataType_FormatExt INT NULL,
    PublicData NVARCHAR(MAX) NULL,
    PrivateData NVARCHAR(MAX) NULL,
    LastModifiedBy UNIQUEIDENTIFIER NOT NULL,
    LastModifiedDate DATETIME NOT NULL,
    MachineID UNIQUEIDENTIFIER NULL,
    OriginalClient UNIQUEIDENTIFIER NULL
);

IF OBJECT_ID(N'dbo.ClientsRecent', N'U') IS NULL
CREATE TABLE dbo.ClientsRecent (
    ID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    Client UNIQUEIDENTIFIER NOT NULL,
    UserID UNIQUEIDENTIFIER NOT NULL,
    UseDate DATETIME NOT NULL,
    LastModifiedDate DATETIME NOT NULL DEFAULT GETUTCDATE()
);
IF NOT EXISTS (SELECT 1 FROM sys.indexes WHERE name = N'IX_ClientInUse_U1')
CREATE UNIQUE INDEX IX_ClientInUse_U1 ON dbo.ClientsRecent (Client, UserID);

IF OBJECT_ID(N'dbo.FittingPreferences', N'U') IS NULL
CREATE TABLE dbo.FittingPreferences (
    ID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    ModuleID NVARCHAR(100) NOT NULL,
    UserID UNIQUEIDENTIFIER NOT NULL,
    BlobData NVARCHAR(MAX) NULL,
    LastModifiedDate DATETIME NOT NULL DEFAULT GETUTCDATE()
);
IF NOT EXISTS (SELECT 1 FROM sys.indexes WHERE name = N'IDX_FittingPreferencesCompanyUserModuleID')
CREATE UNIQUE INDEX IDX_FittingPreferencesCompanyUserModuleID ON dbo.FittingPreferences (UserID, ModuleID);

IF OBJECT_ID(N'dbo.SyncResult', N'U') IS NULL
CREATE TABLE dbo.SyncResult (
    ID INT IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    Status TINYINT NOT NULL,
    StartTime DATETIME NOT NULL,
    EndTime DATETIME NOT NULL,
    DownloadChangesApplied INT NOT NULL,
    DownloadChangesFailed INT NOT NULL,
    UploadChangesApplied INT NOT NULL,
    UploadChangesFailed INT NOT NULL,
    Message NVARCHAR(MAX) NULL
);

IF OBJECT_ID(N'dbo.SyncProgress', N'U') IS NULL
CREATE TABLE dbo.SyncProgress (
    Status INT NOT NULL PRIMARY KEY,
    IsComplete BIT NOT NULL,
    Message NVARCHAR(MAX) NULL,
    LocalBatchSpooledCount INT NOT NULL,
    LocalBatchAppliedCount INT NOT NULL,
    RemoteBatchSpooledCount INT NOT NULL,
    RemoteBatchAppliedCount INT NOT NULL,
    RemoteChangesAppliedCount INT NOT NULL,
    BatchSize INT NOT NULL,
    LastModifiedDate DATETIME NOT NULL
);

-- A new database gets its own company id (PrepareForInitialSync and PrepareForImport replace it)
-- and its first settings; the version is that of this script.
IF NOT EXISTS (SELECT 1 FROM dbo.Company)
    INSERT INTO dbo.Company (CompanyID) VALUES (NEWID());
IF NOT EXISTS (SELECT 1 FROM dbo.DatabaseSettings WHERE SettingName = N'DatabaseId')
    INSERT INTO dbo.DatabaseSettings (SettingName, StringValue, Description) VALUES (N'DatabaseId', CONVERT(NVARCHAR(36), NEWID()), N'The id of this database.');
IF NOT EXISTS (SELECT 1 FROM dbo.DatabaseSettings WHERE SettingName = N'SyncWithCloud')
    INSERT INTO dbo.DatabaseSettings (SettingName, StringValue, Description) VALUES (N'SyncWithCloud', N'0', N'1 when the database synchronizes with the cloud.');
IF NOT EXISTS (SELECT 1 FROM dbo.DatabaseSettings WHERE SettingName = N'ShowCloudDialog')
    INSERT INTO dbo.DatabaseSettings (SettingName, IntValue, Description) VALUES (N'ShowCloudDialog', 1, N'Setting to determine if the Show Connect to Cloud dialog will be shown after logging in.');
DELETE FROM dbo.DatabaseSettings WHERE SettingName = N'DatabaseVersion';
INSERT INTO dbo.DatabaseSettings (SettingName, StringValue, Description) VALUES (N'DatabaseVersion', N'1.0', N'The version of the database schema.');
GO

-- The MachineId setting, the machine that this database synchronizes as (NULL for none).
CREATE FUNCTION dbo.fn_MachineId()
RETURNS UNIQUEIDENTIFIER
AS
BEGIN
    DECLARE @machineId NVARCHAR(MAX) = (SELECT StringValue FROM dbo.DatabaseSettings WHERE SettingName = N'MachineId');
    RETURN CONVERT(UNIQUEIDENTIFIER, @machineId);
END
GO

-- The machine of this database (the MachineId setting), deactivated in the cloud: no session runs.
CREATE FUNCTION dbo.fn_MachineAuthorized()
RETURNS BIT
AS
BEGIN
    RETURN CASE WHEN EXISTS (
        SELECT 1 FROM dbo.Machine WHERE MachineID = dbo.fn_MachineId() AND Active = 0) THEN 0 ELSE 1 END;
END
GO

-- The rows that the client lists return; a client is local when it was made on this machine.
CREATE FUNCTION dbo.fn_ClientList()
RETURNS TABLE
AS
RETURN
    SELECT c.ID AS Id, c.ParentID AS ParentId, c.CompanyID AS CompanyId, c.FirstName, c.LastName, c.MiddleName,
        c.BirthDate, c.Gender, c.Active,
        CAST(CASE WHEN EXISTS (SELECT 1 FROM dbo.Clients AS k WHERE k.ParentID = c.ID) THEN 1 ELSE 0 END AS BIT) AS HasChildren,
        CAST(CASE WHEN c.MachineID IS NULL OR c.MachineID = dbo.fn_MachineId() THEN 1 ELSE 0 END AS BIT) AS IsLocal,
        c.ImportedFromPH,
        (SELECT COUNT(DISTINCT a.ActionGroup) FROM dbo.FittingAction AS a WHERE a.Client = c.ID) AS SessionCount
    FROM dbo.Clients AS c;
GO

CREATE PROCEDURE dbo.usp_CheckSession
    @sessionToken UNIQUEIDENTIFIER,
    @userId UNIQUEIDENTIFIER OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    IF dbo.fn_MachineAuthorized() = 0
        THROW 65007, N'This database has been deactivated.', 1;
    SET @userId = NULL;
    SELECT @userId = s.UserID FROM dbo.Sessions AS s JOIN dbo.Users AS u ON u.ID = s.UserID AND u.Active = 1
    WHERE s.SessionToken = @sessionToken;
    IF @userId IS NULL
        THROW 65012, N'The session has timed out.', 1;
END
GO

CREATE PROCEDURE dbo.usp_GetDatabaseSetting
    @settingName NVARCHAR(100)
AS
BEGIN
    SET NOCOUNT ON;
    SELECT COALESCE(StringValue, CONVERT(NVARCHAR(20), IntValue)) FROM dbo.DatabaseSettings WHERE SettingName = @settingName;
END
GO

CREATE PROCEDURE dbo.usp_UpdateDatabaseSettingString
    @settingName NVARCHAR(100),
    @settingValue NVARCHAR(MAX),
    @settingDescription NVARCHAR(500) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    DELETE FROM dbo.DatabaseSettings WHERE SettingName = @settingName;
    INSERT INTO dbo.DatabaseSettings (SettingName, StringValue, Description) VALUES (@settingName, @settingValue, @settingDescription);
END
GO

CREATE PROCEDURE dbo.usp_UpdateDatabaseSettingInt
    @settingName NVARCHAR(100),
    @settingValue INT,
    @settingDescription NVARCHAR(500) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    DELETE FROM dbo.DatabaseSettings WHERE SettingName = @settingName;
    INSERT INTO dbo.DatabaseSettings (SettingName, IntValue, Description) VALUES (@settingName, @settingValue, @settingDescription);
END
GO

CREATE PROCEDURE dbo.usp_MarkDatabaseCloudEnabled
AS
BEGIN
    SET NOCOUNT ON;
    EXEC dbo.usp_UpdateDatabaseSettingString N'SyncWithCloud', N'1', N'1 when the database synchronizes with the cloud.';
END
GO

CREATE PROCEDURE dbo.usp_MarkDatabaseCloudDisabled
AS
BEGIN
    SET NOCOUNT ON;
    EXEC dbo.usp_UpdateDatabaseSettingString N'SyncWithCloud', N'0', N'1 when the database synchronizes with the cloud.';
END
GO

CREATE PROCEDURE dbo.usp_LoadCompanyData
AS
BEGIN
    SET NOCOUNT ON;
    SELECT TOP (1) EncryptionKey, CompanyID AS CompanyId FROM dbo.Company;
END
GO

CREATE PROCEDURE dbo.usp_IsMachineAuthorized
AS
BEGIN
    SET NOCOUNT ON;
    SELECT dbo.fn_MachineAuthorized();
END
GO

CREATE PROCEDURE dbo.usp_GetLastModifiedDate
AS
BEGIN
    SET NOCOUNT ON;
    SELECT MAX(d) FROM (
        SELECT MAX(LastModifiedDate) AS d FROM dbo.Clients
        UNION ALL SELECT MAX(LastModifiedDate) FROM dbo.FittingAction
        UNION ALL SELECT MAX(LastModifiedDate) FROM dbo.Users) AS dates;
END
GO

CREATE PROCEDURE dbo.usp_Login
    @username NVARCHAR(100),
    @password NVARCHAR(200)
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId UNIQUEIDENTIFIER, @role SMALLINT, @eulaSigned BIT, @token UNIQUEIDENTIFIER;
    SELECT @userId = ID, @role = Role, @eulaSigned = EULASigned FROM dbo.Users
    WHERE Username = @username AND Password = @password COLLATE Latin1_General_BIN AND Active = 1;
    IF @userId IS NOT NULL
    BEGIN
        SET @token = NEWID();
        INSERT INTO dbo.Sessions (SessionToken, UserID, LoginDate) VALUES (@token, @userId, GETUTCDATE());
        EXEC dbo.usp_UpdateDatabaseSettingString N'MostRecentUsername', @username, N'The user who logged in last.';
    END
    -- A refused login is one row with empty ids.
    SELECT ISNULL(@userId, CAST('00000000-0000-0000-0000-000000000000' AS UNIQUEIDENTIFIER)) AS UserId, ISNULL(@token, CAST('00000000-0000-0000-0000-000000000000' AS UNIQUEIDENTIFIER)) AS SessionToken,
        ISNULL(@role, 0) AS Role, ISNULL(@eulaSigned, 0) AS EULASigned;
END
GO

CREATE PROCEDURE dbo.usp_Logout
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DELETE FROM dbo.Sessions WHERE SessionToken = @sessionToken;
END
GO

CREATE PROCEDURE dbo.usp_GetMostRecentUsername
AS
BEGIN
    SET NOCOUNT ON;
    SELECT StringValue FROM dbo.DatabaseSettings WHERE SettingName = N'MostRecentUsername';
END
GO

CREATE PROCEDURE dbo.usp_GetLastSyncResult
AS
BEGIN
    SET NOCOUNT ON;
    SELECT TOP (1) Status, StartTime, EndTime, DownloadChangesApplied, DownloadChangesFailed, UploadChangesApplied,
        UploadChangesFailed, Message
    FROM dbo.SyncResult ORDER BY EndTime DESC, ID DESC;
END
GO

CREATE PROCEDURE dbo.usp_SearchClientList
    @searchValue NVARCHAR(200) = NULL,
    @birthdate VARBINARY(MAX) = NULL,
    @startingRecord INT,
    @maxRecordsToReturn INT,
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId UNIQUEIDENTIFIER;
    EXEC dbo.usp_CheckSession @sessionToken, @userId OUTPUT;
    -- The birthdate is matched in its stored (encrypted) form; text matches the start of a name.
    SELECT * INTO #found FROM dbo.fn_ClientList() AS c
    WHERE c.ParentId IS NULL AND ((@birthdate IS NOT NULL AND c.BirthDate = @birthdate) OR (@birthdate IS NULL AND (
        ISNULL(@searchValue, N'') = N'' OR c.LastName LIKE @searchValue + N'%' OR c.FirstName LIKE @searchValue + N'%'
        OR ISNULL(c.FirstName + N' ', N'') + c.LastName LIKE @searchValue + N'%' OR c.LastName + N', ' + ISNULL(c.FirstName, N'') LIKE @searchValue + N'%')));
    SELECT Id, CompanyId, FirstName, LastName, BirthDate, Gender, Active, HasChildren, IsLocal, ImportedFromPH, SessionCount
    FROM (SELECT *, ROW_NUMBER() OVER (ORDER BY LastName, FirstName, Id) AS RowNumber FROM #found) AS r
    WHERE r.RowNumber >= @startingRecord AND r.RowNumber < @startingRecord + @maxRecordsToReturn ORDER BY r.RowNumber;
    SELECT COUNT(*) AS TotalRows, ISNULL(SUM(CAST(IsLocal AS INT)), 0) AS LocalRows FROM #found;
END
GO

CREATE PROCEDURE dbo.usp_PerformClientListSearch
    @searchValue NVARCHAR(200) = NULL,
    @startingRecord INT,
    @maxRecordsToReturn INT
AS
BEGIN
    SET NOCOUNT ON;
    SELECT * INTO #found FROM dbo.fn_ClientList() AS c
    WHERE c.ParentId IS NULL AND (ISNULL(@searchValue, N'') = N'' OR c.LastName LIKE @searchValue + N'%' OR c.FirstName LIKE @searchValue + N'%');
    SELECT Id, CompanyId, FirstName, LastName, BirthDate, Gender, Active, HasChildren, IsLocal, ImportedFromPH, SessionCount
    FROM (SELECT *, ROW_NUMBER() OVER (ORDER BY LastName, FirstName, Id) AS RowNumber FROM #found) AS r
    WHERE r.RowNumber >= @startingRecord AND r.RowNumber < @startingRecord + @maxRecordsToReturn ORDER BY r.RowNumber;
    SELECT COUNT(*) AS TotalRows, ISNULL(SUM(CAST(IsLocal AS INT)), 0) AS LocalRows FROM #found;
END
GO

CREATE PROCEDURE dbo.usp_GetRecentClients
    @startingRecord INT,
    @maxRecordsToReturn INT,
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId UNIQUEIDENTIFIER;
    EXEC dbo.usp_CheckSession @sessionToken, @userId OUTPUT;
    SELECT c.*, r.UseDate INTO #found FROM dbo.fn_ClientList() AS c JOIN dbo.ClientsRecent AS r ON r.Client = c.Id AND r.UserID = @userId;
    SELECT Id, CompanyId, FirstName, LastName, BirthDate, Gender, Active, HasChildren, IsLocal, ImportedFromPH, SessionCount
    FROM (SELECT *, ROW_NUMBER() OVER (ORDER BY UseDate DESC, Id) AS RowNumber FROM #found) AS r
    WHERE r.RowNumber >= @startingRecord AND r.RowNumber < @startingRecord + @maxRecordsToReturn ORDER BY r.RowNumber;
    SELECT COUNT(*) AS TotalRows, ISNULL(SUM(CAST(IsLocal AS INT)), 0) AS LocalRows FROM #found;
END
GO

CREATE PROCEDURE dbo.usp_SelectClient
    @id UNIQUEIDENTIFIER,
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId UNIQUEIDENTIFIER;
    EXEC dbo.usp_CheckSession @sessionToken, @userId OUTPUT;
    UPDATE dbo.ClientsRecent SET UseDate = GETUTCDATE(), LastModifiedDate = GETUTCDATE() WHERE Client = @id AND UserID = @userId;
    IF @@ROWCOUNT = 0
        INSERT INTO dbo.ClientsRecent (ID, Client, UserID, UseDate) VALUES (NEWID(), @id, @userId, GETUTCDATE());
END
GO

CREATE PROCEDURE dbo.usp_GetClientDetails
    @id UNIQUEIDENTIFIER,
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId UNIQUEIDENTIFIER;
    EXEC dbo.usp_CheckSession @sessionToken, @userId OUTPUT;
    SELECT c.ID, c.ParentID, c.CompanyID AS CompanyId, c.FirstName, c.LastName, c.MiddleName, c.BirthDate, c.HomePhone,
        c.MobilePhone, c.WorkPhone, c.Gender, c.SocialSecurityNumber, c.Occupation, c.AddressLine1, c.AddressLine2, c.City,
        c.State, c.PostalCode, c.Country, c.EmailAddress, c.Comments, c.Active,
        CAST(CASE WHEN EXISTS (SELECT 1 FROM dbo.Clients AS k WHERE k.ParentID = c.ID) THEN 1 ELSE 0 END AS BIT) AS HasChildren,
        c.Unlinked, c.LastModifiedDate, c.LastModifiedBy, u.FirstName AS LastModifiedByFirstName, u.LastName AS LastModifiedByLastName
    FROM dbo.Clients AS c LEFT JOIN dbo.Users AS u ON u.ID = c.LastModifiedBy
    WHERE c.ID = @id;
END
GO

CREATE PROCEDURE dbo.usp_AddClient
    @firstName NVARCHAR(100) = NULL,
    @lastName NVARCHAR(100),
    @middleName NVARCHAR(100) = NULL,
    @gender SMALLINT = 0,
    @socialSecurityNumber VARBINARY(MAX) = NULL,
    @occupation NVARCHAR(100) = NULL,
    @birthdate VARBINARY(MAX) = NULL,
    @homePhone VARBINARY(MAX) = NULL,
    @mobilePhone VARBINARY(MAX) = NULL,
    @workPhone VARBINARY(MAX) = NULL,
    @addressLine1 VARBINARY(MAX) = NULL,
    @addressLine2 VARBINARY(MAX) = NULL,
    @city VARBINARY(MAX) = NULL,
    @state NVARCHAR(100) = NULL,
    @postalCode VARBINARY(MAX) = NULL,
    @country NVARCHAR(100) = NULL,
    @emailAddress VARBINARY(MAX) = NULL,
    @comments NVARCHAR(MAX) = NULL,
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId UNIQUEIDENTIFIER, @id UNIQUEIDENTIFIER = NEWID();
    EXEC dbo.usp_CheckSession @sessionToken, @userId OUTPUT;
    INSERT INTO dbo.Clients (ID, CompanyID, FirstName, LastName, MiddleName, Gender, SocialSecurityNumber, Occupation, BirthDate,
        HomePhone, MobilePhone, WorkPhone, AddressLine1, AddressLine2, City, State, PostalCode, Country, EmailAddress, Comments,
        Active, LastModifiedBy, LastModifiedDate, MachineID, RecentActivityDate, ImportedFromPH)
    SELECT @id, co.CompanyID, @firstName, @lastName, @middleName, @gender, @socialSecurityNumber, @occupation, @birthdate,
        @homePhone, @mobilePhone, @workPhone, @addressLine1, @addressLine2, @city, @state, @postalCode, @country, @emailAddress, @comments,
        1, @userId, GETUTCDATE(), dbo.fn_MachineId(),
        GETUTCDATE(), 0
    FROM (SELECT TOP (1) CompanyID FROM dbo.Company) AS co;
    SELECT @id;
END
GO

CREATE PROCEDURE dbo.usp_UpdateClient
    @id UNIQUEIDENTIFIER,
    @firstName NVARCHAR(100) = NULL,
    @lastName NVARCHAR(100),
    @middleName NVARCHAR(100) = NULL,
    @gender SMALLINT = 0,
    @socialSecurityNumber VARBINARY(MAX) = NULL,
    @occupation NVARCHAR(100) = NULL,
    @birthdate VARBINARY(MAX) = NULL,
    @homePhone VARBINARY(MAX) = NULL,
    @mobilePhone VARBINARY(MAX) = NULL,
    @workPhone VARBINARY(MAX) = NULL,
    @addressLine1 VARBINARY(MAX) = NULL,
    @addressLine2 VARBINARY(MAX) = NULL,
    @city VARBINARY(MAX) = NULL,
    @state NVARCHAR(100) = NULL,
    @postalCode VARBINARY(MAX) = NULL,
    @country NVARCHAR(100) = NULL,
    @emailAddress VARBINARY(MAX) = NULL,
    @comments NVARCHAR(MAX) = NULL,
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId UNIQUEIDENTIFIER;
    EXEC dbo.usp_CheckSession @sessionToken, @userId OUTPUT;
    UPDATE dbo.Clients SET FirstName = @firstName, LastName = @lastName, MiddleName = @middleName, Gender = @gender,
        SocialSecurityNumber = @socialSecurityNumber, Occupation = @occupation, BirthDate = @birthdate, HomePhone = @homePhone,
        MobilePhone = @mobilePhone, WorkPhone = @workPhone, AddressLine1 = @addressLine1, AddressLine2 = @addressLine2,
        City = @city, State = @state, PostalCode = @postalCode, Country = @country, EmailAddress = @emailAddress,
        Comments = @comments, LastModifiedBy = @userId, LastModifiedDate = GETUTCDATE(), RecentActivityDate = GETUTCDATE()
    WHERE ID = @id;
END
GO

CREATE PROCEDURE dbo.usp_ActivateClient
    @id UNIQUEIDENTIFIER,
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId UNIQUEIDENTIFIER;
    EXEC dbo.usp_CheckSession @sessionToken, @userId OUTPUT;
    UPDATE dbo.Clients SET Active = 1, LastModifiedBy = @userId, LastModifiedDate = GETUTCDATE() WHERE ID = @id;
END
GO

CREATE PROCEDURE dbo.usp_DeactivateClient
    @id UNIQUEIDENTIFIER,
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId UNIQUEIDENTIFIER;
    EXEC dbo.usp_CheckSession @sessionToken, @userId OUTPUT;
    UPDATE dbo.Clients SET Active = 0, LastModifiedBy = @userId, LastModifiedDate = GETUTCDATE() WHERE ID = @id;
END
GO

CREATE PROCEDURE dbo.usp_LinkClients
    @parentId UNIQUEIDENTIFIER,
    @childId UNIQUEIDENTIFIER,
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId UNIQUEIDENTIFIER;
    EXEC dbo.usp_CheckSession @sessionToken, @userId OUTPUT;
    UPDATE dbo.Clients SET ParentID = @parentId, Unlinked = 0, LastModifiedBy = @userId, LastModifiedDate = GETUTCDATE() WHERE ID = @childId;
END
GO

CREATE PROCEDURE dbo.usp_UnlinkChildFromParent
    @childId UNIQUEIDENTIFIER,
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId UNIQUEIDENTIFIER;
    EXEC dbo.usp_CheckSession @sessionToken, @userId OUTPUT;
    UPDATE dbo.Clients SET ParentID = NULL, Unlinked = 1, LastModifiedBy = @userId, LastModifiedDate = GETUTCDATE() WHERE ID = @childId;
END
GO

-- The child's actions move to the parent (each keeps the child as its original client).
CREATE PROCEDURE dbo.usp_MergeChildWithParent
    @parentId UNIQUEIDENTIFIER,
    @childId UNIQUEIDENTIFIER,
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId UNIQUEIDENTIFIER;
    EXEC dbo.usp_CheckSession @sessionToken, @userId OUTPUT;
    UPDATE dbo.FittingAction SET OriginalClient = ISNULL(OriginalClient, Client), Client = @parentId,
        LastModifiedBy = @userId, LastModifiedDate = GETUTCDATE()
    WHERE Client = @childId;
    UPDATE dbo.Clients SET MergedWithParent = 1, LastModifiedBy = @userId, LastModifiedDate = GETUTCDATE() WHERE ID = @childId;
END
GO

CREATE PROCEDURE dbo.usp_GetChildrenOfClient
    @parentId UNIQUEIDENTIFIER,
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId UNIQUEIDENTIFIER;
    EXEC dbo.usp_CheckSession @sessionToken, @userId OUTPUT;
    SELECT Id, ParentId, CompanyId, FirstName, LastName, BirthDate, Gender, Active
    FROM dbo.fn_ClientList() WHERE ParentId = @parentId ORDER BY LastName, FirstName;
END
GO

CREATE PROCEDURE dbo.usp_GetChildrenOfClientForPreview
    @parentId UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    SELECT Id, ParentId, CompanyId, FirstName, LastName, BirthDate, Gender, Active, IsLocal, ImportedFromPH
    FROM dbo.fn_ClientList() WHERE ParentId = @parentId ORDER BY LastName, FirstName;
END
GO

CREATE PROCEDURE dbo.usp_GetClientListStatistics
AS
BEGIN
    SET NOCOUNT ON;
    SELECT COUNT(*) AS TotalClientsCount, ISNULL(SUM(CAST(Active AS INT)), 0) AS TotalActiveClientsCount,
        ISNULL(SUM(CASE WHEN Active = 1 AND ImportedFromPH = 1 THEN 1 ELSE 0 END), 0) AS ActiveClientsImportedFromPH
    FROM dbo.Clients;
END
GO

CREATE PROCEDURE dbo.usp_GetClientsForExport
AS
BEGIN
    SET NOCOUNT ON;
    SELECT FirstName, LastName, BirthDate, HomePhone, MobilePhone, WorkPhone, Gender, SocialSecurityNumber, Occupation,
        AddressLine1, AddressLine2, City, State, PostalCode, Country, EmailAddress, Comments
    FROM dbo.Clients ORDER BY LastName, FirstName;
END
GO

CREATE PROCEDURE dbo.usp_WriteAction
    @clientId UNIQUEIDENTIFIER,
    @originalId UNIQUEIDENTIFIER = NULL,
    @description NVARCHAR(MAX) = NULL,
    @actionGroup DATETIME,
    @moduleId INT,
    @serialNumber NVARCHAR(100) = NULL,
    @dataTypeCode INT,
    @dataTypeFormat INT,
    @dataTypeFormatExt INT = NULL,
    @publicData NVARCHAR(MAX) = NULL,
    @privateData NVARCHAR(MAX) = NULL,
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId UNIQUEIDENTIFIER, @id UNIQUEIDENTIFIER = NEWID();
    EXEC dbo.usp_CheckSession @sessionToken, @userId OUTPUT;
    INSERT INTO dbo.FittingAction (ID, Client, OriginalID, Description, ActionGroup, ModuleID, SerialNumber, DataType_Code,
        DataType_Format, DataType_FormatExt, PublicData, PrivateData, LastModifiedBy, LastModifiedDate, MachineID)
    VALUES (@id, @clientId, @originalId, @description, @actionGroup, @moduleId, @serialNumber, @dataTypeCode,
        @dataTypeFormat, @dataTypeFormatExt, @publicData, @privateData, @userId, GETUTCDATE(),
        dbo.fn_MachineId());
    UPDATE dbo.Clients SET RecentActivityDate = GETUTCDATE() WHERE ID = @clientId;
    SELECT @id;
END
GO

CREATE PROCEDURE dbo.usp_GetActionList
    @clientId UNIQUEIDENTIFIER,
    @includePublicPrivateBlobs BIT,
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId UNIQUEIDENTIFIER;
    EXEC dbo.usp_CheckSession @sessionToken, @userId OUTPUT;
    SELECT a.ID, a.Client, a.OriginalID, a.LastModifiedDate, a.ActionGroup, a.Description, a.ModuleID, a.SerialNumber,
        a.DataType_Code, a.DataType_Format, ISNULL(a.DataType_FormatExt, 0) AS DataType_FormatExt,
        CASE WHEN @includePublicPrivateBlobs = 1 THEN a.PublicData END AS PublicData,
        CASE WHEN @includePublicPrivateBlobs = 1 THEN a.PrivateData END AS PrivateData,
        a.LastModifiedBy, u.FirstName, u.LastName
    FROM dbo.FittingAction AS a LEFT JOIN dbo.Users AS u ON u.ID = a.LastModifiedBy
    WHERE a.Client = @clientId ORDER BY a.ActionGroup, a.LastModifiedDate;
END
GO

CREATE PROCEDURE dbo.usp_GetActionListByActionGroup
    @clientId UNIQUEIDENTIFIER,
    @startDate DATETIME,
    @endDate DATETIME,
    @includePublicPrivateBlobs BIT,
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId UNIQUEIDENTIFIER;
    EXEC dbo.usp_CheckSession @sessionToken, @userId OUTPUT;
    SELECT a.ID, a.Client, a.OriginalID, a.LastModifiedDate, a.ActionGroup, a.Description, a.ModuleID, a.SerialNumber,
        a.DataType_Code, a.DataType_Format, ISNULL(a.DataType_FormatExt, 0) AS DataType_FormatExt,
        CASE WHEN @includePublicPrivateBlobs = 1 THEN a.PublicData END AS PublicData,
        CASE WHEN @includePublicPrivateBlobs = 1 THEN a.PrivateData END AS PrivateData,
        a.LastModifiedBy, u.FirstName, u.LastName
    FROM dbo.FittingAction AS a LEFT JOIN dbo.Users AS u ON u.ID = a.LastModifiedBy
    WHERE a.Client = @clientId AND a.ActionGroup BETWEEN @startDate AND @endDate ORDER BY a.ActionGroup, a.LastModifiedDate;
END
GO

CREATE PROCEDURE dbo.usp_AddUser
    @username NVARCHAR(100),
    @password NVARCHAR(200),
    @firstName NVARCHAR(100) = NULL,
    @lastName NVARCHAR(100) = NULL,
    @role SMALLINT,
    @eulaSigned BIT = 0,
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId UNIQUEIDENTIFIER, @id UNIQUEIDENTIFIER = NEWID();
    EXEC dbo.usp_CheckSession @sessionToken, @userId OUTPUT;
    INSERT INTO dbo.Users (ID, CompanyID, Username, Password, FirstName, LastName, Role, EULASigned, Active, LastModifiedBy, LastModifiedDate)
    SELECT TOP (1) @id, CompanyID, @username, @password, @firstName, @lastName, @role, @eulaSigned, 1, @userId, GETUTCDATE() FROM dbo.Company;
    SELECT ID, Username, FirstName, LastName, Role, EULASigned, Active FROM dbo.Users WHERE ID = @id;
END
GO

CREATE PROCEDURE dbo.usp_UpdateUser
    @id UNIQUEIDENTIFIER,
    @username NVARCHAR(100),
    @firstName NVARCHAR(100) = NULL,
    @lastName NVARCHAR(100) = NULL,
    @role SMALLINT,
    @active BIT,
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId UNIQUEIDENTIFIER;
    EXEC dbo.usp_CheckSession @sessionToken, @userId OUTPUT;
    UPDATE dbo.Users SET Username = @username, FirstName = @firstName, LastName = @lastName, Role = @role, Active = @active,
        LastModifiedBy = @userId, LastModifiedDate = GETUTCDATE()
    WHERE ID = @id;
    SELECT ID, Username, FirstName, LastName, Role, EULASigned, Active FROM dbo.Users WHERE ID = @id;
END
GO

-- 1 when no user has the name yet.
CREATE PROCEDURE dbo.usp_IsUsernameAvailable
    @username NVARCHAR(100),
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId UNIQUEIDENTIFIER;
    EXEC dbo.usp_CheckSession @sessionToken, @userId OUTPUT;
    SELECT CASE WHEN EXISTS (SELECT 1 FROM dbo.Users WHERE Username = @username) THEN 0 ELSE 1 END;
END
GO

CREATE PROCEDURE dbo.usp_GetUserList
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId UNIQUEIDENTIFIER;
    EXEC dbo.usp_CheckSession @sessionToken, @userId OUTPUT;
    SELECT ID, Username, FirstName, LastName, Role, EULASigned, Active FROM dbo.Users ORDER BY FirstName, LastName;
END
GO

CREATE PROCEDURE dbo.usp_TechSupportGetUserList
AS
BEGIN
    SET NOCOUNT ON;
    SELECT ID, Username, FirstName, LastName, Role, EULASigned, Active FROM dbo.Users ORDER BY FirstName, LastName;
END
GO

CREATE PROCEDURE dbo.usp_GetUserData
    @id UNIQUEIDENTIFIER,
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId UNIQUEIDENTIFIER;
    EXEC dbo.usp_CheckSession @sessionToken, @userId OUTPUT;
    SELECT ID, Username, FirstName, LastName, Role, EULASigned, Active FROM dbo.Users WHERE ID = @id;
END
GO

CREATE PROCEDURE dbo.usp_UpdateUserPassword
    @id UNIQUEIDENTIFIER,
    @existingPassword NVARCHAR(200),
    @newPassword NVARCHAR(200),
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId UNIQUEIDENTIFIER;
    EXEC dbo.usp_CheckSession @sessionToken, @userId OUTPUT;
    UPDATE dbo.Users SET Password = @newPassword, LastModifiedBy = @userId, LastModifiedDate = GETUTCDATE()
    WHERE ID = @id AND Password = @existingPassword COLLATE Latin1_General_BIN;
    IF @@ROWCOUNT = 0
        THROW 65004, N'The existing password is not correct.', 1;
END
GO

CREATE PROCEDURE dbo.usp_UpdateUserPasswordByUsername
    @username NVARCHAR(100),
    @existingPassword NVARCHAR(200),
    @newPassword NVARCHAR(200)
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @id UNIQUEIDENTIFIER, @active BIT;
    SELECT @id = ID, @active = Active FROM dbo.Users
    WHERE Username = @username AND Password = @existingPassword COLLATE Latin1_General_BIN;
    IF @id IS NULL
        THROW 65004, N'The existing password is not correct.', 1;
    IF @active = 0
        THROW 65011, N'The user is inactive.', 1;
    UPDATE dbo.Users SET Password = @newPassword, LastModifiedBy = @id, LastModifiedDate = GETUTCDATE() WHERE ID = @id;
END
GO

CREATE PROCEDURE dbo.usp_TechSupportUpdateUserPassword
    @userId UNIQUEIDENTIFIER,
    @username NVARCHAR(100),
    @newPassword NVARCHAR(200)
AS
BEGIN
    SET NOCOUNT ON;
    UPDATE dbo.Users SET Password = @newPassword, LastModifiedDate = GETUTCDATE() WHERE ID = @userId AND Username = @username;
END
GO

CREATE PROCEDURE dbo.usp_ResetUserPassword
    @id UNIQUEIDENTIFIER,
    @newPassword NVARCHAR(200),
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId UNIQUEIDENTIFIER;
    EXEC dbo.usp_CheckSession @sessionToken, @userId OUTPUT;
    UPDATE dbo.Users SET Password = @newPassword, LastModifiedBy = @userId, LastModifiedDate = GETUTCDATE() WHERE ID = @id;
END
GO

CREATE PROCEDURE dbo.usp_IsPasswordValidForUser
    @id UNIQUEIDENTIFIER,
    @password NVARCHAR(200),
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId UNIQUEIDENTIFIER;
    EXEC dbo.usp_CheckSession @sessionToken, @userId OUTPUT;
    SELECT CASE WHEN EXISTS (SELECT 1 FROM dbo.Users WHERE ID = @id AND Password = @password COLLATE Latin1_General_BIN) THEN 1 ELSE 0 END;
END
GO

CREATE PROCEDURE dbo.usp_AcceptEulaForUser
    @userId UNIQUEIDENTIFIER,
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @sessionUserId UNIQUEIDENTIFIER;
    EXEC dbo.usp_CheckSession @sessionToken, @sessionUserId OUTPUT;
    UPDATE dbo.Users SET EULASigned = 1, LastModifiedDate = GETUTCDATE() WHERE ID = @userId;
END
GO

CREATE PROCEDURE dbo.usp_GetUserCountInfo
AS
BEGIN
    SET NOCOUNT ON;
    SELECT COUNT(*) AS UserCount, ISNULL(SUM(CASE WHEN Role <> 3 THEN 1 ELSE 0 END), 0) AS NonAdminCount FROM dbo.Users;
END
GO

CREATE PROCEDURE dbo.usp_GetUserPreferences
    @moduleId NVARCHAR(100),
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId UNIQUEIDENTIFIER;
    EXEC dbo.usp_CheckSession @sessionToken, @userId OUTPUT;
    SELECT ID, ModuleID, BlobData, UserID AS UserId FROM dbo.FittingPreferences WHERE UserID = @userId AND ModuleID = @moduleId;
END
GO

CREATE PROCEDURE dbo.usp_SaveUserPreferences
    @moduleId NVARCHAR(100),
    @blobData NVARCHAR(MAX),
    @sessionToken UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId UNIQUEIDENTIFIER;
    EXEC dbo.usp_CheckSession @sessionToken, @userId OUTPUT;
    UPDATE dbo.FittingPreferences SET BlobData = @blobData, LastModifiedDate = GETUTCDATE() WHERE UserID = @userId AND ModuleID = @moduleId;
    IF @@ROWCOUNT = 0
        INSERT INTO dbo.FittingPreferences (ID, ModuleID, UserID, BlobData) VALUES (NEWID(), @moduleId, @userId, @blobData);
END
GO

-- The local sync provider (Zenrovio.PatientBase.Sync.Data).
CREATE PROCEDURE dbo.usp_AddSyncResult
    @status TINYINT,
    @startTime DATETIME,
    @endTime DATETIME,
    @downloadChangesApplied INT = 0,
    @downloadChangesFailed INT = 0,
    @uploadChangesApplied INT = 0,
    @uploadChangesFailed INT = 0,
    @message NVARCHAR(MAX) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    INSERT INTO dbo.SyncResult (Status, StartTime, EndTime, DownloadChangesApplied, DownloadChangesFailed, UploadChangesApplied,
        UploadChangesFailed, Message)
    VALUES (@status, @startTime, @endTime, @downloadChangesApplied, @downloadChangesFailed, @uploadChangesApplied,
        @uploadChangesFailed, @message);
END
GO

-- One row per step; a sync that starts again (Initializing, not complete) clears the last run's steps.
CREATE PROCEDURE dbo.usp_AddSyncProgress
    @status INT,
    @isComplete BIT,
    @message NVARCHAR(MAX) = NULL,
    @localBatchSpooledCount INT = 0,
    @localBatchAppliedCount INT = 0,
    @remoteBatchSpooledCount INT = 0,
    @remoteBatchAppliedCount INT = 0,
    @remoteChangesAppliedCount INT = 0,
    @batchSize INT = 0
AS
BEGIN
    SET NOCOUNT ON;
    IF @status = 1 AND @isComplete = 0
        DELETE FROM dbo.SyncProgress;
    DELETE FROM dbo.SyncProgress WHERE Status = @status;
    INSERT INTO dbo.SyncProgress (Status, IsComplete, Message, LocalBatchSpooledCount, LocalBatchAppliedCount, RemoteBatchSpooledCount,
        RemoteBatchAppliedCount, RemoteChangesAppliedCount, BatchSize, LastModifiedDate)
    VALUES (@status, @isComplete, @message, @localBatchSpooledCount, @localBatchAppliedCount, @remoteBatchSpooledCount,
        @remoteBatchAppliedCount, @remoteChangesAppliedCount, @batchSize, GETUTCDATE());
END
GO

CREATE PROCEDURE dbo.usp_GetSyncProgress
AS
BEGIN
    SET NOCOUNT ON;
    SELECT Status, IsComplete, Message, LocalBatchSpooledCount, LocalBatchAppliedCount, RemoteBatchSpooledCount,
        RemoteBatchAppliedCount, RemoteChangesAppliedCount, BatchSize, LastModifiedDate
    FROM dbo.SyncProgress ORDER BY LastModifiedDate, Status;
END
GO

CREATE PROCEDURE dbo.usp_GetUsersWithPasswords
AS
BEGIN
    SET NOCOUNT ON;
    SELECT ID AS Id, CompanyID AS CompanyId, Username, Password, FirstName, LastName, Role, Active FROM dbo.Users;
END
GO

CREATE PROCEDURE dbo.usp_DeactivateMachine
    @machineId UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    UPDATE dbo.Machine SET Active = 0, LastModifiedDate = GETUTCDATE() WHERE MachineID = @machineId;
END
GO

CREATE PROCEDURE dbo.usp_ActivateComputer
    @machineId UNIQUEIDENTIFIER,
    @active BIT
AS
BEGIN
    SET NOCOUNT ON;
    UPDATE dbo.Machine SET Active = @active, LastModifiedDate = GETUTCDATE() WHERE MachineID = @machineId;
END
GO

-- The sync conflict resolvers (Zenrovio.PatientBase.Sync.ConflictResolution): each clears the local row that blocks the remote one.
CREATE PROCEDURE dbo.usp_HandleClientsRecentSyncConflict
    @client UNIQUEIDENTIFIER,
    @userID UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DELETE FROM dbo.ClientsRecent WHERE Client = @client AND UserID = @userID;
END
GO

CREATE PROCEDURE dbo.usp_HandleFittingPreferenceSyncConflict
    @moduleID NVARCHAR(100),
    @userID UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DELETE FROM dbo.FittingPreferences WHERE ModuleID = @moduleID AND UserID = @userID;
END
GO

-- The remote user that clashed on its username was applied under a name made for the conflict
-- (its name followed by its id). The local user that held the name is merged into it (sessions,
-- preferences, recent clients and the records it last changed go to the remote user) and the
-- remote user gets its name back.
CREATE PROCEDURE dbo.usp_HandleUserSyncConflict
    @userId UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @name NVARCHAR(200), @localId UNIQUEIDENTIFIER;
    SELECT @name = LEFT(Username, LEN(Username) - 36) FROM dbo.Users
    WHERE ID = @userId AND LEN(Username) > 36 AND RIGHT(Username, 36) = CONVERT(NVARCHAR(36), @userId);
    SELECT @localId = ID FROM dbo.Users WHERE Username = @name AND ID <> @userId;
    IF @localId IS NOT NULL
    BEGIN
        UPDATE dbo.Sessions SET UserID = @userId WHERE UserID = @localId;
        UPDATE p SET UserID = @userId FROM dbo.FittingPreferences AS p
        WHERE p.UserID = @localId AND NOT EXISTS (SELECT 1 FROM dbo.FittingPreferences AS r WHERE r.UserID = @userId AND r.ModuleID = p.ModuleID);
        DELETE FROM dbo.FittingPreferences WHERE UserID = @localId;
        UPDATE c SET UserID = @userId FROM dbo.ClientsRecent AS c
        WHERE c.UserID = @localId AND NOT EXISTS (SELECT 1 FROM dbo.ClientsRecent AS r WHERE r.UserID = @userId AND r.Client = c.Client);
        DELETE FROM dbo.ClientsRecent WHERE UserID = @localId;
        UPDATE dbo.Clients SET LastModifiedBy = @userId WHERE LastModifiedBy = @localId;
        UPDATE dbo.FittingAction SET LastModifiedBy = @userId WHERE LastModifiedBy = @localId;
        DELETE FROM dbo.Users WHERE ID = @localId;
    END
    IF @name IS NOT NULL
        UPDATE dbo.Users SET Username = @name WHERE ID = @userId;
END
GO

-- The import engine (Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import): export from one patient base database, import into another.
CREATE PROCEDURE dbo.usp_OptimizeDatabase
AS
BEGIN
    SET NOCOUNT ON;
    EXEC sp_updatestats;
END
GO

CREATE PROCEDURE dbo.usp_PbExportUsers
AS
BEGIN
    SET NOCOUNT ON;
    SELECT ID, Username, Password, FirstName, LastName, Role, EULASigned, LastModifiedBy, LastModifiedDate, Active FROM dbo.Users;
END
GO

-- Parents come before their children.
CREATE PROCEDURE dbo.usp_PbExportClientList
AS
BEGIN
    SET NOCOUNT ON;
    SELECT ID FROM dbo.Clients ORDER BY CASE WHEN ParentID IS NULL THEN 0 ELSE 1 END, LastModifiedDate;
END
GO

CREATE PROCEDURE dbo.usp_PbExportClientData
    @clientId UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    SELECT c.ID, c.ParentID, c.CompanyID, c.FirstName, c.LastName, c.MiddleName, c.BirthDate AS Birthdate, c.HomePhone,
        c.MobilePhone, c.WorkPhone, c.Gender, c.SocialSecurityNumber, c.AddressLine1, c.AddressLine2, c.City, c.State,
        c.PostalCode, c.Country, c.EmailAddress, c.Occupation, c.Comments, c.Active, c.LastModifiedBy, c.LastModifiedDate,
        c.MachineID, c.OriginalMachineID, c.Unlinked, c.MergedWithParent,
        (SELECT MAX(a.ActionGroup) FROM dbo.FittingAction AS a WHERE a.Client = c.ID) AS MostRecentActionDate, c.ImportedFromPH
    FROM dbo.Clients AS c WHERE c.ID = @clientId;
END
GO

CREATE PROCEDURE dbo.usp_PbExportFittingActions
    @clientId UNIQUEIDENTIFIER
AS
BEGIN
    SET NOCOUNT ON;
    SELECT ID, OriginalID, Client, Description, ModuleID, DataType_Code, DataType_Format, DataType_FormatExt, ActionGroup,
        SerialNumber, LastModifiedBy, LastModifiedDate, PublicData, PrivateData, MachineID, OriginalClient
    FROM dbo.FittingAction WHERE Client = @clientId ORDER BY ActionGroup, LastModifiedDate;
END
GO

CREATE PROCEDURE dbo.usp_pbExportDatabaseSettings
AS
BEGIN
    SET NOCOUNT ON;
    SELECT SettingName, StringValue, IntValue, Description FROM dbo.DatabaseSettings;
END
GO

CREATE PROCEDURE dbo.usp_PbExportClientsRecent
AS
BEGIN
    SET NOCOUNT ON;
    SELECT ID, Client, UserID, UseDate FROM dbo.ClientsRecent;
END
GO

CREATE PROCEDURE dbo.usp_PbExportFittingPreferences
AS
BEGIN
    SET NOCOUNT ON;
    SELECT ID, ModuleID, UserID, BlobData FROM dbo.FittingPreferences;
END
GO

-- Each import replaces the row of the same id; the company and machine are those of this database.
CREATE PROCEDURE dbo.usp_PbImportUser
    @id UNIQUEIDENTIFIER,
    @username NVARCHAR(100),
    @password NVARCHAR(200),
    @firstName NVARCHAR(100) = NULL,
    @lastName NVARCHAR(100) = NULL,
    @role SMALLINT,
    @eulaSigned BIT = 0,
    @active BIT = 1,
    @lastModifiedBy UNIQUEIDENTIFIER,
    @lastModifiedDate DATETIME
AS
BEGIN
    SET NOCOUNT ON;
    DELETE FROM dbo.Users WHERE ID = @id;
    INSERT INTO dbo.Users (ID, CompanyID, Username, Password, FirstName, LastName, Role, EULASigned, Active, LastModifiedBy, LastModifiedDate)
    SELECT TOP (1) @id, CompanyID, @username, @password, @firstName, @lastName, @role, @eulaSigned, @active, @lastModifiedBy, @lastModifiedDate
    FROM dbo.Company;
END
GO

CREATE PROCEDURE dbo.usp_PbImportClient
    @id UNIQUEIDENTIFIER,
    @parentId UNIQUEIDENTIFIER = NULL,
    @firstName NVARCHAR(100) = NULL,
    @lastName NVARCHAR(100),
    @middleName NVARCHAR(100) = NULL,
    @gender SMALLINT = 0,
    @socialSecurityNumber VARBINARY(MAX) = NULL,
    @occupation NVARCHAR(100) = NULL,
    @birthdate VARBINARY(MAX) = NULL,
    @homePhone VARBINARY(MAX) = NULL,
    @mobilePhone VARBINARY(MAX) = NULL,
    @workPhone VARBINARY(MAX) = NULL,
    @addressLine1 VARBINARY(MAX) = NULL,
    @addressLine2 VARBINARY(MAX) = NULL,
    @city VARBINARY(MAX) = NULL,
    @state NVARCHAR(100) = NULL,
    @postalCode VARBINARY(MAX) = NULL,
    @country NVARCHAR(100) = NULL,
    @emailAddress VARBINARY(MAX) = NULL,
    @comments NVARCHAR(MAX) = NULL,
    @active BIT = 1,
    @unlinked BIT = NULL,
    @mergedWithParent BIT = NULL,
    @lastModifiedBy UNIQUEIDENTIFIER,
    @lastModifiedDate DATETIME,
    @originalMachineId UNIQUEIDENTIFIER = NULL,
    @recentActivityDate DATETIME = NULL,
    @importedFromPH BIT = 0
AS
BEGIN
    SET NOCOUNT ON;
    DELETE FROM dbo.Clients WHERE ID = @id;
    INSERT INTO dbo.Clients (ID, ParentID, CompanyID, FirstName, LastName, MiddleName, Gender, SocialSecurityNumber, Occupation,
        BirthDate, HomePhone, MobilePhone, WorkPhone, AddressLine1, AddressLine2, City, State, PostalCode, Country, EmailAddress,
        Comments, Active, Unlinked, MergedWithParent, LastModifiedBy, LastModifiedDate, MachineID, OriginalMachineID,
        RecentActivityDate, ImportedFromPH)
    SELECT TOP (1) @id, @parentId, CompanyID, @firstName, @lastName, @middleName, @gender, @socialSecurityNumber, @occupation,
        @birthdate, @homePhone, @mobilePhone, @workPhone, @addressLine1, @addressLine2, @city, @state, @postalCode, @country, @emailAddress,
        @comments, @active, @unlinked, @mergedWithParent, @lastModifiedBy, @lastModifiedDate,
        dbo.fn_MachineId(),
        @originalMachineId, @recentActivityDate, @importedFromPH
    FROM dbo.Company;
END
GO

CREATE PROCEDURE dbo.usp_PbImportFittingAction
    @id UNIQUEIDENTIFIER,
    @clientId UNIQUEIDENTIFIER,
    @originalId UNIQUEIDENTIFIER = NULL,
    @description NVARCHAR(MAX) = NULL,
    @actionGroup DATETIME,
    @moduleId INT,
    @serialNumber NVARCHAR(100) = NULL,
    @dataTypeCode INT,
    @dataTypeFormat INT,
    @dataTypeFormatExt INT = NULL,
    @publicData NVARCHAR(MAX) = NULL,
    @privateData NVARCHAR(MAX) = NULL,
    @lastModifiedBy UNIQUEIDENTIFIER,
    @lastModifiedDate DATETIME,
    @originalClient UNIQUEIDENTIFIER = NULL
AS
BEGIN
    SET NOCOUNT ON;
    DELETE FROM dbo.FittingAction WHERE ID = @id;
    INSERT INTO dbo.FittingAction (ID, Client, OriginalID, Description, ActionGroup, ModuleID, SerialNumber, DataType_Code,
        DataType_Format, DataType_FormatExt, PublicData, PrivateData, LastModifiedBy, LastModifiedDate, MachineID, OriginalClient)
    VALUES (@id, @clientId, @originalId, @description, @actionGroup, @moduleId, @serialNumber, @dataTypeCode,
        @dataTypeFormat, @dataTypeFormatExt, @publicData, @privateData, @lastModifiedBy, @lastModifiedDate,
        dbo.fn_MachineId(), @originalClient);
END
GO

CREATE PROCEDURE dbo.usp_PbImportDatabaseSetting
    @settingName NVARCHAR(100),
    @StringValue NVARCHAR(MAX) = NULL,
    @IntValue INT = NULL,
    @Description NVARCHAR(500) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    DELETE FROM dbo.DatabaseSettings WHERE SettingName = @settingName;
    INSERT INTO dbo.DatabaseSettings (SettingName, StringValue, IntValue, Description) VALUES (@settingName, @StringValue, @IntValue, @Description);
END
GO

CREATE PROCEDURE dbo.usp_PbImportClientsRecent
    @id UNIQUEIDENTIFIER,
    @clientId UNIQUEIDENTIFIER,
    @userId UNIQUEIDENTIFIER,
    @useDate DATETIME
AS
BEGIN
    SET NOCOUNT ON;
    DELETE FROM dbo.ClientsRecent WHERE ID = @id OR (Client = @clientId AND UserID = @userId);
    INSERT INTO dbo.ClientsRecent (ID, Client, UserID, UseDate) VALUES (@id, @clientId, @userId, @useDate);
END
GO

CREATE PROCEDURE dbo.usp_PbImportFittingPreference
    @id UNIQUEIDENTIFIER,
    @moduleId NVARCHAR(100),
    @userId UNIQUEIDENTIFIER,
    @blobData NVARCHAR(MAX) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    DELETE FROM dbo.FittingPreferences WHERE ID = @id OR (UserID = @userId AND ModuleID = @moduleId);
    INSERT INTO dbo.FittingPreferences (ID, ModuleID, UserID, BlobData) VALUES (@id, @moduleId, @userId, @blobData);
END
GO
