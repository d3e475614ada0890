#!/usr/bin/env bash
# Builds the program, then runs it as a user would: each case in a fresh folder holding a config.ini
# and a driver folder, with the stand-ins in stubs/ first on PATH.
repo=$(cd "$(dirname "$0")/.." && pwd)
dotnet build "$repo/src" -c Release || exit 1
export PATH="$repo/stubs:$PATH"
passed=0 failed=0

run() { dotnet "$repo/src/bin/Release/net10.0/AddPrinter.dll"; }
fresh() { cd "$(mktemp -d)" && mkdir -p "$1" && printf '%s\n' "${@:2}" > config.ini; }
result() {
  if [ "$2" = 0 ]; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL: $1"; fi
}

# The job, with a driver folder of files only, a name with a space, a key set twice and a line that is no key.
fresh "HP 1020" '[printer]' 'dir=HP 1020' 'inf=HP 1020\hp1020.inf' 'printName=Old' \
  'printName=Front=Desk 2' 'printModel=HP LaserJet 1020'
echo inf > "HP 1020/hp1020.inf"; echo dll > "HP 1020/hp1020.dll"
run
[ "$(cat 'C:\HP 1020/hp1020.inf' 'C:\HP 1020/hp1020.dll')" = "inf
dll" ] && diff spooler.log - <<'EOF_LOG'
Spooler start=auto
Spooler started
installed printer "Front=Desk 2" model "HP LaserJet 1020" driver C:\HP 1020\hp1020.inf port lpt1:
printed test page on "Front=Desk 2"
EOF_LOG
result "job: copy the driver, start the spooler, install the printer, print its test page" $?

# A second run, after a file at the top and one in a subfolder changed, copies both anew.
fresh drv/sub 'dir=drv' 'inf=drv\printer.inf' 'printName=P' 'printModel=M'
echo old > drv/printer.inf; echo old > drv/sub/unidrv.dll
run
echo new > drv/printer.inf; echo new > drv/sub/unidrv.dll
run
[ "$(cat 'C:\drv/printer.inf' 'C:\drv/sub/unidrv.dll')" = "new
new" ] && [ "$(grep -c 'printed test page on "P"' spooler.log)" = 2 ]
result "copy: a second run replaces the files at the top and in subfolders" $?

# An absolute driver folder is copied under C:\ without its root, as a relative one would be.
fresh drv/sub; abs=${PWD#/}; printf '%s\n' "dir=$PWD/drv" "inf=$abs/drv/printer.inf" 'printName=P' 'printModel=M' > config.ini
echo inf > drv/printer.inf; echo dll > drv/sub/unidrv.dll
run
[ "$(cat "C:\\$abs/drv/printer.inf" "C:\\$abs/drv/sub/unidrv.dll")" = "inf
dll" ] && grep -qF "driver C:\\$abs/drv/printer.inf port" spooler.log
result "copy: an absolute driver folder lands under C:\\ like a relative one" $?

echo "$passed passed, $failed failed"
[ "$failed" = 0 ]
