#!/usr/bin/env bash
# Starts SDK.exe the way a user runs it on this machine, against the stand-ins in stubs/:
# builds the program and the stand-ins, starts the REST stand-in on 127.0.0.1 (it keeps running
# between starts so that a licence request can be accepted; "--fresh" restarts it on new data from
# the seed), installs the sample framework into Firmware/ and the stand-in tools into Externals/
# beside SDK.exe, points SDK.exe.config at the stand-in and runs SDK.exe on $DISPLAY (or under
# xvfb-run when there is no display). "--stop" only stops the REST stand-in.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
run="$root/.run"
port="${REST_PORT:-18733}"
bin="$root/src/bin/Debug/net48"
export MONO_IOMAP=all DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1
mkdir -p "$run"

stop_server() {
    if [ -f "$run/rest.pid" ]; then
        kill "$(cat "$run/rest.pid")" 2>/dev/null || true
        rm -f "$run/rest.pid"
    fi
}
case "${1:-}" in
    --stop) stop_server; exit 0 ;;
    --fresh) stop_server; rm -rf "$run/rest-data" ;;
esac

for project in src/SDK.csproj stubs/RestServer stubs/BuildTools stubs/FrameworkInstaller; do
    dotnet build -nologo -v quiet "$root/$project" >/dev/null
done

if ! (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
    nohup mono "$root/stubs/RestServer/bin/Debug/net48/RestServer.exe" "$port" "$root/stubs/RestServer/seed" "$run/rest-data" >"$run/rest.log" 2>&1 &
    echo $! >"$run/rest.pid"
    for _ in $(seq 50); do (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.2; done
fi
echo "REST stand-in: http://127.0.0.1:$port/enableApi/ (data and outbox in $run/rest-data)"

mono "$root/stubs/FrameworkInstaller/bin/Debug/net48/FrameworkInstaller.exe" "$root/stubs/framework/SampleMC" "$bin/Firmware"
mkdir -p "$bin/Externals"
cp -r "$root/stubs/Externals/." "$bin/Externals/"
sed -i "s|key=\"RestApiBaseAddress\" value=\"[^\"]*\"|key=\"RestApiBaseAddress\" value=\"http://127.0.0.1:$port/enableApi/\"|" "$bin/SDK.exe.config"
echo "Keil path to enter in Settings: $root/stubs/Keil"

cd "$bin"
if [ -n "${DISPLAY:-}" ]; then
    mono SDK.exe
else
    xvfb-run -a mono SDK.exe
fi
