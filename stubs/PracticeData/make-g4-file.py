#!/usr/bin/env python3
"""Stand-in for the practice program's G4 data: writes a small patient file PAT_DAT.DAT in the
record layout that RalraTra.DentrixInterface's G4Record reads (128-byte records aligned to the
end of the file, after a short header), with the same sample patients as g5-patients.sql, and
the program's settings file Dentrix.ini naming version G4.
Usage: make-g4-file.py OUTPUT_FOLDER"""
import os
import struct
import sys
import uuid

RECORD_SIZE = 128
# (internal id, global id, first, middle initial, last, date of birth yyyymmdd, ssn, dentist)
PATIENTS = [
    (101, "6f1c2a34-0b5e-4c3d-9a7e-1d2c3b4a5f60", "John", "Q", "Smith", 19700102, "123-45-6789", "DDS1"),
    (0, None, "", "", "", 0, "", ""),  # a free slot
    (102, "8a2b3c4d-5e6f-4a1b-8c2d-3e4f5a6b7c8d", "Mary", "", "Doe", 19851231, "", "DDS2"),
    (103, "c0ffee00-1111-4222-8333-444455556666", "Bob", "A", "Brown", 19900615, "987-65-4321", "DDS1"),
    (104, "c0ffee00-7777-4888-8999-aaaabbbbcccc", "Bob", "B", "Brown", 19920304, "", "DDS1"),
]


def text(value, length):
    return value.encode("latin-1")[:length].ljust(length, b"\0")


def record(internal_id, global_id, first, middle, last, dob, ssn, dentist):
    guid = uuid.UUID(global_id).bytes_le if global_id else bytes(16)
    data = (struct.pack("<I", internal_id) + guid + text(last, 24) + text(first, 20)
            + text(middle, 1) + struct.pack("<i", dob) + text(ssn, 11) + text(dentist, 6))
    return data.ljust(RECORD_SIZE, b"\0")


folder = sys.argv[1]
os.makedirs(folder, exist_ok=True)
with open(os.path.join(folder, "PAT_DAT.DAT"), "wb") as f:
    f.write(b"PATIENT DATA STANDIN")
    for patient in PATIENTS:
        f.write(record(*patient))
with open(os.path.join(folder, "Dentrix.ini"), "w") as f:
    f.write("[General]\nVersion=G4\n")
