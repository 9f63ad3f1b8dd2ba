#!/bin/sh
# Stand-in patch files (not a real patch): fills OUT_DIR with stubs/trypatch and, under the names
# its PatchInfoFile.ini gives, the stand-in program of stubs/StandIn.cs. Build the patcher with
# them: dotnet build src -p:PatchFilesDir=OUT_DIR
# Usage: stubs/trypatch.sh OUT_DIR
set -e
here=$(cd "$(dirname "$0")" && pwd)
mkdir -p "$1"
cp "$here"/trypatch/* "$1"
mcs -nologo -out:"$1/RTPatch.exe" "$here/StandIn.cs"
for name in PAESetup.exe ThirdParty.exe ThirdParty2.exe; do
    cp "$1/RTPatch.exe" "$1/$name"
done
