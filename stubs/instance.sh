#!/bin/sh
# Stand-in installed copy of the patched product (not the product): makes FOLDER/Programs with a
# UI.exe carrying VERSION as its ProductVersion, OFS.dat, DBUpgrade.exe and OfDataImport.exe (both
# stubs/StandIn.cs), MaterialManagement.exe.config and, with "icon", a blank app.ico, then
# registers FOLDER under the Instances key of the stand-in registry. The entries named
# "Programs\app.ico" and "Programs\" serve the two Windows paths that native code opens.
# Usage: stubs/instance.sh REGISTRY_DIR FOLDER VERSION [icon]
set -e
here=$(cd "$(dirname "$0")" && pwd)
"$here/registry.sh" "$1"
mkdir -p "$2/Programs"
cd "$2"
folder=$(pwd)
echo "[assembly: System.Reflection.AssemblyInformationalVersion(\"$3\")]" > Programs/version.cs
mcs -nologo -out:Programs/UI.exe "$here/StandIn.cs" Programs/version.cs
rm Programs/version.cs
cp Programs/UI.exe Programs/DBUpgrade.exe
cp Programs/UI.exe Programs/OfDataImport.exe
: > Programs/OFS.dat
cat > Programs/MaterialManagement.exe.config <<CONFIG
<?xml version="1.0" encoding="utf-8"?>
<configuration>
  <DataService>
    <add key="PAEProductDatabase" value="" />
    <add key="PAESystemDatabase" value="" />
    <add key="ACMDataFile" value="" />
  </DataService>
</configuration>
CONFIG
if [ -n "$4" ]; then
    # A 1x1 blank icon.
    printf '\0\0\1\0\1\0\1\1\0\0\1\0\40\0\60\0\0\0\26\0\0\0\50\0\0\0\1\0\0\0\2\0\0\0\1\0\40\0\0\0\0\0\10\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0\0' > Programs/app.ico
    ln -sfn Programs/app.ico 'Programs\app.ico'
fi
ln -sfn Programs 'Programs\'
values="$1/LocalMachine/software/daldaren software/daldaren v3/instances/values.xml"
sed -i "s|</values>|<value name=\"$folder\" type=\"string\">$folder</value>\n</values>|" "$values"
