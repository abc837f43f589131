#!/usr/bin/env bash
# Builds every project and runs the tests under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
gcc -shared -fPIC -pthread -o stubs/360Lysdk/lib360Lysdk.so stubs/360Lysdk/360Lysdk.c
for library in shell32 user32; do
  gcc -shared -fPIC -o "stubs/win32/lib$library.so" stubs/win32/win32.c -l:libgdiplus.so.0
done
for project in SDK360Pay/src/SDK360PayTest ComLibraryForShell/example tests; do
  dotnet build "$project" -nologo -v quiet
done
# Mono's default hybrid suspend at times aborts ("Cannot transition thread ... STATE_POLL") when
# the pay SDK calls back from its own thread; preemptive suspend does not. -noappdomain: unloading
# the test AppDomain at times hung Mono, and without one nothing is shadow-copied away from the
# native stand-ins beside the assemblies.
MONO_THREADS_SUSPEND=preemptive MONO_REGISTRY_PATH="$(mktemp -d)" xvfb-run -a mono \
  ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe tests/bin/Debug/net48/Tests.dll -noappdomain
