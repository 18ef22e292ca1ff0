#!/usr/bin/env python3
"""Stand-in for the firmware update server: lays out, for each device type's base name, its version file
(<Base>FirmwareVersionStandard), its firmware zip holding a small valid Intel HEX file (<Base>FirmwareDownloadStandard)
and that zip's MD5 (<Base>FirmwareVersionStandardMD5), and serves them on 127.0.0.1.

    python3 serve.py [--port 8765] [--version 2.5] [--bad-md5]
"""
import argparse
import functools
import hashlib
import http.server
import io
import tempfile
import zipfile

BASES = ["MBox", "MGBox", "MGBoxV2", "MGBoxV2_2109", "MGBoxV2_2307", "MGPBox", "MGPBox_2204"]

parser = argparse.ArgumentParser()
parser.add_argument("--port", type=int, default=8765)
parser.add_argument("--version", default="2.5")
parser.add_argument("--bad-md5", action="store_true", help="serve a wrong MD5 file")
options = parser.parse_args()


def hex_record(address, data):
    record = bytes([len(data), address >> 8, address & 0xFF, 0]) + data
    return ":%s%02X" % (record.hex().upper(), (-sum(record)) & 0xFF)


def firmware():
    lines = [hex_record(address, bytes((address + i) & 0xFF for i in range(16))) for address in range(0, 256, 16)]
    return "\n".join(lines + [":00000001FF"]) + "\n"


folder = tempfile.mkdtemp(prefix="mgbox-update-")
for base in BASES:
    archive = io.BytesIO()
    with zipfile.ZipFile(archive, "w") as zip_file:
        zip_file.writestr(base + "_" + options.version + ".hex", firmware())
    content = archive.getvalue()
    with open("%s/%sFirmwareDownloadStandard" % (folder, base), "wb") as f:
        f.write(content)
    with open("%s/%sFirmwareVersionStandard" % (folder, base), "w") as f:
        f.write(options.version)
    with open("%s/%sFirmwareVersionStandardMD5" % (folder, base), "w") as f:
        f.write("0" * 32 if options.bad_md5 else hashlib.md5(content).hexdigest())

print("Update server on http://127.0.0.1:%d/ serving version %s from %s" % (options.port, options.version, folder), flush=True)
handler = functools.partial(http.server.SimpleHTTPRequestHandler, directory=folder)
http.server.ThreadingHTTPServer(("127.0.0.1", options.port), handler).serve_forever()
