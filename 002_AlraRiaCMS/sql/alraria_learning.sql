-- The learning-centre module's tables (SQL Server). Bool columns hold 'True'/'False'.
CREATE TABLE alraria_LearningClassify (
    ItemID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ItemName nvarchar(255) NOT NULL,
    ItemIndexName nvarchar(255) NOT NULL,
    ParentID int NOT NULL,
    ParentsPath nvarchar(255) NOT NULL,
    ParentsCount int NOT NULL,
    ChildrenCount int NOT NULL,
    ContentNum int NOT NULL,
    PublishmentSystemID int NOT NULL,
    Enabled varchar(18) NOT NULL,
    IsLastItem varchar(18) NOT NULL,
    Taxis int NOT NULL,
    AddDate datetime NOT NULL,
    UserName nvarchar(255) NOT NULL
);

CREATE TABLE alraria_LearningArea (
    ItemID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ItemName nvarchar(255) NOT NULL,
    ItemIndexName nvarchar(255) NOT NULL,
    ParentID int NOT NULL,
    ParentsPath nvarchar(255) NOT NULL,
    ParentsCount int NOT NULL,
    ChildrenCount int NOT NULL,
    ContentNum int NOT NULL,
    LearningClassifyID int NOT NULL,
    PublishmentSystemID int NOT NULL,
    Enabled varchar(18) NOT NULL,
    IsLastItem varchar(18) NOT NULL,
    Taxis int NOT NULL,
    AddDate datetime NOT NULL,
    UserName nvarchar(255) NOT NULL
);

CREATE TABLE alraria_LearningCentre (
    LearningCentreID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    LearningClassifyID int NOT NULL,
    LearningCentreName nvarchar(255) NOT NULL,
    LearningAreaID int NOT NULL,
    LearningCentreAddress nvarchar(255) NOT NULL,
    Explain ntext NOT NULL,
    Phone nvarchar(50) NOT NULL,
    Longitude nvarchar(50) NOT NULL,
    Latitude nvarchar(50) NOT NULL,
    LogoUrl nvarchar(255) NOT NULL,
    ContentNum int NOT NULL,
    Enabled varchar(18) NOT NULL,
    PublishmentSystemID int NOT NULL,
    Taxis int NOT NULL,
    AddDate datetime NOT NULL,
    UserName nvarchar(255) NOT NULL
);
