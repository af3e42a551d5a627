#!/usr/bin/env bash
# Installs Debian's Mono with Mono's 32-bit runtime where it is missing, then runs the arguments
# under it: tools/mono32.sh Program.exe ARGS. With no arguments it only installs.
set -euo pipefail
case "$(dpkg --print-architecture)" in
    amd64) arch=i386 ;;
    arm64) arch=armhf ;;
    *) arch=$(dpkg --print-architecture) ;;
esac
root=/opt/mono32-$arch
if [ ! -x "$root/usr/bin/mono-sgen" ] || [ ! -f "$root/config" ] || [ ! -d /usr/lib/mono/4.5/Facades ]; then
    export DEBIAN_FRONTEND=noninteractive
    dpkg --add-architecture "$arch"
    apt-get update -qq
    apt-get install -y -qq --no-install-recommends mono-devel "libc6:$arch" "libgssapi-krb5-2:$arch" "zlib1g:$arch" >/dev/null
    work=$(mktemp -d) && chmod a+rwx "$work"
    (cd "$work" && apt-get download -qq "mono-runtime-sgen:$arch" "mono-runtime-common:$arch")
    mkdir -p "$root"
    for deb in "$work"/*.deb; do dpkg -x "$deb" "$root"; done
    rm -rf "$work"
    sed "s#\$mono_libdir#$root/usr/lib#g" "$root/etc/mono/config" > "$root/config"
fi
[ $# -eq 0 ] && exit 0
MONO_CONFIG="$root/config" exec "$root/usr/bin/mono-sgen" "$@"
