#!/usr/bin/env python3
"""Stand-in for the MGBox device: a weather and GPS box on a serial port.

Opens a pseudo-terminal in raw mode, links it under /dev (default /dev/ttyUSB9) and, every second, sends the
box's NMEA-style sentences ($PXDR, $PCAL, $GPGGA, $GPGSA, $GPGSV, $PGPS), each as $...*XX with its checksum.
It obeys the commands the programs send (:calget*, :calt,N*, :devicetype*, :mg,1*, ...) and prints each
command it receives on its standard output.

    python3 mgbox_device.py [--link ttyUSB9] [--type MGBoxV2] [--firmware 2.4]
"""
import argparse
import fcntl
import math
import os
import random
import re
import select
import signal
import sys
import termios
import time
import tty

parser = argparse.ArgumentParser()
parser.add_argument("--link", default="ttyUSB9", help="name of the link under /dev")
parser.add_argument("--type", default="MGBoxV2", help="DeviceType member answered to :devicetype*")
parser.add_argument("--firmware", default="2.4")
options = parser.parse_args()

state = {"calp": 0, "calt": 0, "calh": 0, "mm": 0, "mg": 0, "gps": True}
reading = {"pressure": 101325.0, "temperature": 18.0, "humidity": 55.0, "altitude": 545.4}


def sentence(body):
    checksum = 0
    for char in body:
        checksum ^= ord(char)
    return "$%s*%02X\r\n" % (body, checksum)


def dewpoint(temperature, humidity):
    gamma = math.log(humidity / 100.0) + 17.62 * temperature / (243.12 + temperature)
    return 243.12 * gamma / (17.62 - gamma)


def pxdr():
    temperature = reading["temperature"] + state["calt"] / 10.0
    humidity = reading["humidity"] + state["calh"] / 10.0
    pressure = reading["pressure"] + state["calp"] * 10.0
    return sentence("PXDR,P,%.0f,P,0,C,%.2f,C,1,H,%.2f,P,2,C,%.2f,C,3,%s" % (
        pressure, temperature, humidity, dewpoint(temperature, humidity), options.firmware))


def pcal():
    return sentence("PCAL,P,%d,T,%d,H,%d,M,%d,G,%d" % (
        state["calp"], state["calt"], state["calh"], state["mm"], state["mg"]))


def gps():
    utc = time.strftime("%H%M%S.00", time.gmtime())
    return (sentence("GPGGA,%s,4807.0380,N,01131.0000,E,1,08,0.9,%.1f,M,46.9,M,," % (utc, reading["altitude"]))
            + sentence("GPGSA,A,3,04,05,09,12,15,21,,,,,,,2.5,1.3,2.1")
            + sentence("GPGSV,2,1,06,04,40,083,46,05,17,308,41,09,07,344,39,12,22,228,45")
            + sentence("GPGSV,2,2,06,15,60,120,38,21,33,050,40")
            + sentence("PGPS,M,0;1;2,C,1"))


def drift():
    reading["pressure"] += random.uniform(-5, 5)
    reading["temperature"] += random.uniform(-0.05, 0.05)
    reading["humidity"] = min(95.0, max(20.0, reading["humidity"] + random.uniform(-0.2, 0.2)))
    reading["altitude"] += random.uniform(-0.2, 0.2)


def obey(name, payload):
    if name == "calget":
        return pcal()
    if name in ("calt", "calp", "calh"):
        state[name] = int(float(payload))
        return pcal()
    if name == "devicetype":
        return sentence("LOG: Device Type: %s" % options.type)
    if name in ("mg", "mm"):
        state[name] = 1 if payload.strip() == "1" else 0
        return pcal()
    if name == "takereading":
        return pxdr()
    if name in ("gpsoff", "gpson"):
        state["gps"] = name == "gpson"
    return ""


master, slave = os.openpty()
tty.setraw(slave)
os.set_blocking(master, False)
link = "/dev/" + options.link
if os.path.lexists(link):
    os.remove(link)
os.symlink(os.ttyname(slave), link)


def stop(*_):
    if os.path.islink(link):
        os.remove(link)
    sys.exit(0)


signal.signal(signal.SIGTERM, stop)
signal.signal(signal.SIGINT, stop)
print("MGBox stand-in on %s (%s), type %s" % (link, os.ttyname(slave), options.type), flush=True)


def send(text):
    # Nobody reading: drop what waits so that a program opening the port gets fresh data
    waiting = fcntl.ioctl(slave, termios.FIONREAD, b"\0\0\0\0")
    if int.from_bytes(waiting, sys.byteorder) > 2048:
        termios.tcflush(slave, termios.TCIFLUSH)
    try:
        os.write(master, text.encode("ascii"))
    except BlockingIOError:
        pass


received = ""
next_tick = time.time()
while True:
    readable, _, _ = select.select([master], [], [], max(0, next_tick - time.time()))
    if readable:
        try:
            received += os.read(master, 1024).decode("ascii", "replace")
        except OSError:
            pass
        for match in re.finditer(r":([a-z]+)(?:,([^*]*))?\*", received):
            print(match.group(0), flush=True)
            send(obey(match.group(1), match.group(2) or ""))
        received = received[received.rfind("*") + 1:]
    if time.time() >= next_tick:
        next_tick += 1
        drift()
        send(pxdr() + pcal() + (gps() if state["gps"] else ""))
