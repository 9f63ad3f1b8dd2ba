#!/bin/sh
# Stand-in registry (not Windows): makes the folder that Mono keeps HKEY_LOCAL_MACHINE in when
# MONO_REGISTRY_PATH names it, holding the patcher's empty Instances key unless it has one.
# Usage: stubs/registry.sh REGISTRY_DIR
set -e
key="$1/LocalMachine/software/daldaren software/daldaren v3/instances"
mkdir -p "$key"
[ -f "$key/values.xml" ] || printf '<values>\n</values>\n' > "$key/values.xml"
