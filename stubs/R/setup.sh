#!/usr/bin/env bash
# Stand-in for an R installation (R is a host program and is not rebuilt): lays out an R home holding the stand-in
# Rcmd.exe (stubs/Rcmd) and an empty library, writes the registry value through which SetupHelper finds it (Mono
# keeps HKEY_LOCAL_MACHINE in files under $MONO_REGISTRY_PATH, default /etc/mono/registry), and puts the package
# templates (small hand-made package zips and Rserv.cfg) into the R folder beside SetupHelper.exe.
# Usage: stubs/R/setup.sh R-HOME [FOLDER-OF-SetupHelper.exe]   (the default folder is the repository's bin/)
set -eu
here=$(cd "$(dirname "$0")" && pwd)
mkdir -p "$1/bin/x64" "$1/library"
rhome=$(cd "$1" && pwd)
out=${2:-$here/../../bin}
[ -f "$here/../Rcmd/bin/Rcmd.exe" ] || dotnet build "$here/../Rcmd/Rcmd.csproj" >/dev/null
cp "$here/../Rcmd/bin/Rcmd.exe" "$rhome/bin/x64/Rcmd.exe"
mkdir -p "$out/R"
cp "$here"/templates/* "$out/R/"
key="${MONO_REGISTRY_PATH:-/etc/mono/registry}/LocalMachine/software/r-core/r64/4.2.1"
mkdir -p "$key"
printf '<values><value name="InstallPath" type="string">%s</value></values>\n' "$rhome" > "$key/values.xml"
