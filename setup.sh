#!/usr/bin/env bash
# Installs, as root, what the machine needs to build, test and run the game:
# a virtual display (Xvfb), SDL2, OpenAL, Mesa, FreeImage and ffmpeg for the content pipeline,
# the DejaVu fonts that the .spritefont files name, and the .NET local tools (mgcb).
set -euo pipefail
cd "$(dirname "$0")"
export DEBIAN_FRONTEND=noninteractive
apt-get update
apt-get install -y --no-install-recommends xvfb xauth libsdl2-2.0-0 libopenal-dev \
    libgl1-mesa-dri libfreeimage-dev fonts-dejavu-core ffmpeg
# mgcb looks for its audio tools under these names
ln -sf /usr/bin/ffmpeg /usr/local/bin/mgcb-ffmpeg
ln -sf /usr/bin/ffprobe /usr/local/bin/mgcb-ffprobe
dotnet tool restore
