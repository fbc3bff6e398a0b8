#!/usr/bin/env bash
# Stand-in for a Windows machine with the XNA Framework: lays DIR out as SampleCompiler expects,
# with csc.sh as the compiler, and prints the settings that point the program at it.
# Use: eval "$(stubs/localroot.sh DIR)"
set -e
stubs=$(cd "$(dirname "$0")" && pwd)
mkdir -p "$1"
dir=$(cd "$1" && pwd)
bin="$dir/root\\public\\raw\\bin\\AnyCPU"
mkdir -p "$dir/root\\private\\ue\\rsrc\\samples\\cs"
ln -sf "$stubs/csc.sh" "$dir/windir\\Microsoft.NET\\Framework\\v2.0.50727\\csc.exe"
tmp=$(mktemp -d)
for name in Microsoft.Xna.Framework Microsoft.Xna.Framework.Game
do
    # the compiler refuses a backslash in an output name: build elsewhere, then copy
    "$stubs/csc.sh" -nologo -t:library "-out:$tmp/$name.dll" "$stubs/Microsoft.Xna.Framework.cs" >&2
    cp "$tmp/$name.dll" "$bin\\$name.dll"
done
rm -rf "$tmp"
echo "export LocalRoot=$dir/root windir=$dir/windir"
