#!/usr/bin/env bash
# Stand-in for the .NET Framework 2.0 csc.exe: hands its arguments on unchanged to the C# compiler
# of the installed .NET SDK, with the SDK's reference assemblies in place of the framework's own.
root=$(dirname "$(readlink -f "$(command -v dotnet)")")
refs=()
for f in "$(ls -d "$root"/packs/Microsoft.NETCore.App.Ref/*/ref/net*/ | sort -V | tail -n 1)"*.dll
do
    refs+=("-r:$f")
done
exec dotnet "$root/sdk/$(dotnet --version)/Roslyn/bincore/csc.dll" "$@" "${refs[@]}"
