#!/bin/sh
# Builds the kernel32 stand-in (libkernel32.so beside this script).
cd "$(dirname "$0")" && cc -shared -fPIC -o libkernel32.so kernel32.c
