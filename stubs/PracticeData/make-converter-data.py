#!/usr/bin/env python3
"""Stand-in for the practice program's imaging data, for DentrixConverter: loads viperdata.sql
into FOLDER/sql/ViperData.sqlite (the SQL Server stand-in serves it: --data FOLDER/sql) and writes
the files its rows name: small pictures in FOLDER/Images (<name>.VNS or .org, BMP and PNG content;
IMG00006 is left missing on purpose), sound notes in FOLDER/Audio (<name>.wav) and text notes in
FOLDER/Notes (<name>.txt).
Usage: make-converter-data.py FOLDER"""
import math
import os
import sqlite3
import struct
import sys
import wave
import zlib


def bmp(path, width, height, pixel):
    """pixel(x, y) -> gray int (8-bit paletted file) or (r, g, b) (24-bit file)."""
    gray = isinstance(pixel(0, 0), int)
    row = ((width * (1 if gray else 3)) + 3) & ~3
    palette = b"".join(bytes((i, i, i, 0)) for i in range(256)) if gray else b""
    offset = 14 + 40 + len(palette)
    rows = []
    for y in reversed(range(height)):
        line = bytes(pixel(x, y) for x in range(width)) if gray else b"".join(bytes(reversed(pixel(x, y))) for x in range(width))
        rows.append(line.ljust(row, b"\0"))
    data = b"".join(rows)
    with open(path, "wb") as f:
        f.write(b"BM" + struct.pack("<IHHI", offset + len(data), 0, 0, offset))
        f.write(struct.pack("<IiiHHIIiiII", 40, width, height, 1, 8 if gray else 24, 0, len(data), 2835, 2835, 256 if gray else 0, 0))
        f.write(palette + data)


def png(path, width, height, pixel):
    def chunk(kind, body):
        return struct.pack(">I", len(body)) + kind + body + struct.pack(">I", zlib.crc32(kind + body) & 0xFFFFFFFF)
    raw = b"".join(b"\0" + b"".join(bytes(pixel(x, y)) for x in range(width)) for y in range(height))
    with open(path, "wb") as f:
        f.write(b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", width, height, 8, 2, 0, 0, 0))
                + chunk(b"IDAT", zlib.compress(raw)) + chunk(b"IEND", b""))


def tooth(x, y):
    """A bright crown shape on a dark background, as an X-ray shows it."""
    return 220 if ((x - 32) / 20.0) ** 2 + ((y - 20) / 14.0) ** 2 < 1 or (24 < x < 40 and 20 <= y < 44) else 40 + y


def photo(x, y):
    return (180 + x, 90 + y, 80)


def tone(path, hertz, seconds=0.25, rate=8000):
    with wave.open(path, "wb") as w:
        w.setnchannels(1)
        w.setsampwidth(1)
        w.setframerate(rate)
        w.writeframes(bytes(128 + int(100 * math.sin(2 * math.pi * hertz * i / rate)) for i in range(int(rate * seconds))))


folder = sys.argv[1]
here = os.path.dirname(os.path.abspath(__file__))
for sub in ("sql", "Images", "Audio", "Notes"):
    os.makedirs(os.path.join(folder, sub), exist_ok=True)
db = os.path.join(folder, "sql", "ViperData.sqlite")
if os.path.exists(db):
    os.remove(db)
with sqlite3.connect(db) as connection, open(os.path.join(here, "viperdata.sql")) as script:
    connection.executescript(script.read())

images = os.path.join(folder, "Images")
for name in ("IMG00001", "IMG00002", "IMG00003", "IMG00005", "IMG00009"):
    bmp(os.path.join(images, name + ".VNS"), 64, 48, tooth)
png(os.path.join(images, "IMG00004.VNS"), 64, 48, photo)
bmp(os.path.join(images, "IMG00008.org"), 64, 48, photo)
for name, hertz in (("AUD00001", 440), ("AUD00002", 660), ("AUD00003", 550)):
    tone(os.path.join(folder, "Audio", name + ".wav"), hertz)
with open(os.path.join(folder, "Notes", "IMG00004.txt"), "w") as f:
    f.write("Chipped cusp on the upper left molar.")
with open(os.path.join(folder, "Notes", "IMG00005.txt"), "w") as f:
    f.write("Check the contact between 3 and 4.")
print("practice data in " + folder)
