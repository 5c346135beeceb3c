-- Creates an empty datastore: the tables that RalraTra.SQLDataAccess reads and writes.
-- Run it once in a new, empty database. Image, audio, movie, report and logo files are not
-- kept here but in the image folder of the datastore (SqlParams.ImageRootDir).

create table SchemaVersion (
    Major int not null,
    Minor int not null,
    ServicePack int not null,
    InstanceId uniqueidentifier not null default newid()
);

insert into SchemaVersion (Major, Minor, ServicePack) values (1, 0, 0);

create table Person (
    PersonID int identity(1,1) primary key,
    SSN nvarchar(32) null,
    Removed bit not null default 0,
    ModifiedDate datetime null default getutcdate()
);

create table PersonName (
    PersonID int not null,
    TypeID int not null,
    FamilyName nvarchar(64) null,
    GivenName nvarchar(64) null,
    MiddleName nvarchar(64) null,
    Title nvarchar(32) null,
    Suffix nvarchar(32) null,
    Initials nvarchar(16) null,
    Greeting nvarchar(64) null,
    primary key (PersonID, TypeID)
);

create table PersonAddresses (
    PersonID int not null,
    Location nvarchar(32) not null,
    Line1 nvarchar(128) null,
    Line2 nvarchar(128) null,
    Line3 nvarchar(128) null,
    City nvarchar(64) null,
    PostalCode nvarchar(32) null,
    StateProvinceCounty nvarchar(64) null,
    Country nvarchar(64) null,
    primary key (PersonID, Location)
);

create table PersonPhoneNumbers (
    PersonID int not null,
    Location nvarchar(32) not null,
    PhoneNumber nvarchar(64) null,
    primary key (PersonID, Location)
);

create table PersonEmailAddresses (
    PersonID int not null,
    Location nvarchar(32) not null,
    EmailAddress nvarchar(256) null,
    primary key (PersonID, Location)
);

create table PersonLock (
    LockID int identity(1,1) primary key,
    PersonID int not null,
    OwnerId nvarchar(256) not null,
    AccessType int not null,
    Expires datetime not null
);

create table Patient (
    PersonID int not null primary key,
    ExternalID nvarchar(64) null,
    Hidden bit not null default 0,
    DateOfBirth datetime null,
    Sex bit null,
    Comments nvarchar(max) null,
    DefaultReferrerID int null,
    DefaultProviderID int null,
    InsuredTitle nvarchar(32) null,
    InsuredGivenName nvarchar(64) null,
    InsuredMiddleName nvarchar(64) null,
    InsuredFamilyName nvarchar(64) null,
    InsuredSuffix nvarchar(32) null,
    InsuredRelationship int not null default 0,
    InsuredID nvarchar(64) null,
    PayorID nvarchar(64) null,
    PayorName nvarchar(128) null,
    Settings nvarchar(max) null
);

create table Provider (
    PersonID int not null primary key,
    ExternalID nvarchar(64) null,
    PracticeName nvarchar(128) null,
    LicenseNum nvarchar(64) null
);

create table Referrer (
    PersonID int not null primary key,
    ExternalID nvarchar(64) null,
    PracticeName nvarchar(128) null,
    LicenseNum nvarchar(64) null
);

create table Study (
    StudyRecordID int identity(1,1) primary key,
    PatientID int not null,
    ReferrerID int null,
    ProviderID int null,
    Name nvarchar(128) null,
    CreatedDate datetime null default getutcdate(),
    ModifiedDate datetime null default getutcdate(),
    UID nvarchar(64) null,
    StudyID nvarchar(16) null,
    DicomTags nvarchar(max) null
);

create table Series (
    SeriesID int identity(1,1) primary key,
    StudyRecordID int not null,
    Name nvarchar(128) null,
    AcquisitionDate datetime null,
    CreatedDate datetime null default getutcdate(),
    ModifiedDate datetime null default getutcdate(),
    UID nvarchar(64) null,
    SeriesNum int not null default 0,
    DicomTags nvarchar(max) null
);

create table Visual (
    VisualID int identity(1,1) primary key,
    SeriesID int not null,
    Hidden bit not null default 0,
    Device nvarchar(max) null,
    Description nvarchar(max) null,
    RemovedDate datetime null,
    Settings nvarchar(max) null,
    Teeth nvarchar(max) null,
    ImageCategory int null,
    AcquisitionDate datetime null default getutcdate(),
    CreatedDate datetime null default getutcdate(),
    ModifiedDate datetime null default getutcdate()
);

create table Capture (
    VisualID int not null primary key references Visual (VisualID) on delete cascade,
    Annotations nvarchar(max) null,
    UnitSize nvarchar(max) null,
    Exposure nvarchar(max) null,
    AcquisitionType int null,
    SourceSystem nvarchar(max) null,
    DicomTags nvarchar(max) null
);

create table Image (
    VisualID int not null primary key references Visual (VisualID) on delete cascade,
    UID nvarchar(64) null,
    ImageNum int not null,
    SecurityHash nvarchar(64) null,
    WorkingSecurityHash nvarchar(64) null
);

create table Movie (
    VisualID int not null primary key references Visual (VisualID) on delete cascade,
    UID nvarchar(64) null
);

create table Report (
    ReportID int identity(1,1) primary key,
    PatientID int not null,
    GlobalID uniqueidentifier not null default newid(),
    Extension nvarchar(16) null,
    ModifiedDate datetime null default getutcdate()
);

create table ActivityLog (
    EventID int identity(1,1) primary key,
    GlobalID uniqueidentifier not null default newid(),
    EventDateTime datetime null default getutcdate(),
    UserName nvarchar(128) null,
    Event nvarchar(256) null,
    ItemID nvarchar(128) null,
    Filename nvarchar(max) null,
    Message nvarchar(max) null,
    Module nvarchar(128) null
);
