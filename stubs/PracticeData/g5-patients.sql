-- Stand-in for the practice program's G5 database: the patient table that RalraTra.DentrixInterface's G5 reader queries, with sample patients (the same as make-g4-file.py writes). Loaded by setup-odbc.sh; one statement per line.
DROP TABLE IF EXISTS Patient;
CREATE TABLE Patient (PatientId INTEGER PRIMARY KEY, PatientGuid VARCHAR(38), FirstName VARCHAR(20), MiddleInitial VARCHAR(1), LastName VARCHAR(24), BirthDate DATE, Ssn INTEGER, DentistId VARCHAR(6));
INSERT INTO Patient VALUES (101, '6f1c2a34-0b5e-4c3d-9a7e-1d2c3b4a5f60', 'John', 'Q', 'Smith', '1970-01-02', 12345678, 'DDS1');
INSERT INTO Patient VALUES (102, '8a2b3c4d-5e6f-4a1b-8c2d-3e4f5a6b7c8d', 'Mary', NULL, 'Doe', '1985-12-31', NULL, 'DDS2');
INSERT INTO Patient VALUES (103, 'c0ffee00-1111-4222-8333-444455556666', 'Bob', 'A', 'Brown', '1990-06-15', 987654321, 'DDS1');
INSERT INTO Patient VALUES (104, 'c0ffee00-7777-4888-8999-aaaabbbbcccc', 'Bob', 'B', 'Brown', '1992-03-04', NULL, 'DDS1');
