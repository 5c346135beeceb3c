-- Stand-in for the practice program's imaging database (SQL Server, catalog ViperData): the tables
-- and columns that 005's SqlReaderPatientDataProvider reads, with five sample patients (the same
-- people as g5-patients.sql). Plain SQL that SQLite and the SQL Server stand-in both run;
-- make-converter-data.py loads it and writes the image, audio and note files it names.
create table doctor (DoctorID int not null primary key, Name nvarchar(64), Practice nvarchar(64));
create table imagesource (ImageSourceID int not null primary key, ImpliedModelName nvarchar(64));
create table XraySeriesTemplate (XraySeriesTemplateID int not null primary key, NumberOfRightMaxillaryXrays int, NumberOfCenterMaxillaryXrays int, NumberOfLeftMaxillaryXrays int, NumberOfRightBitewingXrays int, NumberOfLeftBitewingXrays int, NumberOfRightMandibularXrays int, NumberOfCenterMandibularXrays int, NumberOfLeftMandibularXrays int);
create table patient (PatientID int not null primary key, ExternalID nvarchar(64), LastName nvarchar(64), FirstName nvarchar(64), MiddleName nvarchar(64), SSN nvarchar(16), Birthdate datetime, Gender nvarchar(1));
create table study (StudyID int not null primary key, PatientID int not null);
create table series (SeriesID int not null primary key, StudyID int not null, PerformingDoctorID int, ImageSourceID int, XraySeriesTemplateID int, ImageTypeID int not null);
create table image (ImageID int not null primary key, SeriesID int not null, FileName nvarchar(64), Created datetime not null, PositionInSeries int not null);
create table toothNumber (ToothNumberID int not null primary key, ImageID int not null, Number nvarchar(4));
create table annotation (AnnotationID int not null primary key, ImageID int not null, Text nvarchar(256), Color smallint not null, FontSize smallint not null, XOrigin smallint not null, YOrigin smallint not null, XEnd smallint not null, YEnd smallint not null, Hotspot int not null);
create table AudioAnnotation (AudioAnnotationID int not null primary key, ImageID int not null, Filename nvarchar(64));

insert into doctor values (1, 'Carl B Winter', 'Main Street Dental');
insert into doctor values (2, 'Ann Lee', 'Main Street Dental');
insert into imagesource values (1, 'Intraoral Sensor');
insert into imagesource values (2, 'Intraoral Camera');
-- A full mouth series of 14 exposures and a series of 4 bitewings.
insert into XraySeriesTemplate values (1, 2, 2, 2, 1, 1, 2, 2, 2);
insert into XraySeriesTemplate values (2, 0, 0, 0, 2, 2, 0, 0, 0);

-- ExternalID: the practice program's patient id; the first is a global id of the G4/G5 data.
insert into patient values (1, '6f1c2a34-0b5e-4c3d-9a7e-1d2c3b4a5f60', 'Smith', 'John', 'Q', '123-45-6789', '1970-01-02 00:00:00', 'M');
insert into patient values (2, '102', 'Doe', 'Mary', null, null, '1985-12-31 00:00:00', 'F');
insert into patient values (3, '103', 'Brown', 'Bob', 'A', '987-65-4321', '1990-06-15 00:00:00', 'm');
insert into patient values (4, '104', 'Brown', 'Bob', 'B', null, '1992-03-04 00:00:00', 'M');
insert into patient values (5, '105', 'Green', 'Eve', null, null, null, null);

insert into study values (1, 1);
insert into study values (2, 2);
insert into study values (3, 3);
insert into study values (4, 5);

-- ImageTypeID: 1 intraoral photo, 2 cosmetic, 3 x-ray, 4 movie, 9 exam x-ray.
insert into series values (1, 1, 1, 1, 1, 9);
insert into series values (2, 1, 2, 2, null, 1);
insert into series values (3, 2, 1, 1, null, 3);
insert into series values (4, 3, 1, 2, null, 4);
insert into series values (5, 3, 2, 2, null, 2);
insert into series values (6, 4, 1, 1, 2, 9);

insert into image values (1, 1, 'IMG00001', '2021-03-04 09:15:00', 1);
insert into image values (2, 1, 'IMG00002', '2021-03-04 09:16:00', 2);
insert into image values (3, 1, 'IMG00003', '2021-03-04 09:17:00', 7);
insert into image values (4, 2, 'IMG00004', '2021-03-04 09:30:00', 1);
insert into image values (5, 3, 'IMG00005', '2022-07-08 14:07:09', 1);
insert into image values (6, 3, 'IMG00006', '2022-07-08 14:08:00', 2);
insert into image values (7, 4, 'MOV00007', '2019-11-12 10:00:00', 1);
insert into image values (8, 5, 'IMG00008', '2019-11-12 10:05:00', 1);
insert into image values (9, 6, 'IMG00009', '2023-01-20 16:45:00', 3);

insert into toothNumber values (1, 5, '3');
insert into toothNumber values (2, 5, '4');
insert into toothNumber values (3, 8, 'a');

insert into annotation values (1, 4, 'Chipped cusp', 3, 1, 10, 10, 40, 20, 0);
insert into annotation values (2, 5, 'Check contact', 0, 2, 5, 30, 60, 40, 0);

insert into AudioAnnotation values (1, 4, 'AUD00001');
insert into AudioAnnotation values (2, 4, 'AUD00002');
insert into AudioAnnotation values (3, 8, 'AUD00003');
