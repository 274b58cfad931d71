# Starts the stand-ins of the outside services: the backend API (http://127.0.0.1:5180/) and the
# Azure AD B2C sign-in authority (https://127.0.0.1:5443), both in stubs/JalriTia.Stubs, and puts the
# stand-in browser stubs/bin/xdg-open on PATH. Meant to be sourced by the start script before it
# launches the app:   . stubs/start-stubs.sh
# It makes a local CA and a certificate for 127.0.0.1 once (openssl, in stubs/.run/), builds and
# starts the stand-ins in the background unless they already answer, waits for both, then exports
#   PATH           stubs/bin first, so MSAL's xdg-open is the stand-in browser
#   SSL_CERT_FILE  the system CA bundle plus the local CA, so the app trusts the authority
# Log: stubs/.run/stubs.log. Stop them with: stop_stubs
# JALRITIA_SIGNIN_USER picks who the stand-in browser signs in as (default ngozi_reads, the seeded
# reader; tunde_writes is the seeded author). JALRITIA_STUBS_AccessTokenMinutes shortens the app's
# access tokens (default 15).

_stubs_dir="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
_stubs_run="$_stubs_dir/.run"
mkdir -p "$_stubs_run"

stop_stubs() {
    if [ -f "$_stubs_run/stubs.pid" ]; then
        kill "$(cat "$_stubs_run/stubs.pid")" 2>/dev/null
        rm -f "$_stubs_run/stubs.pid"
    fi
}

_stubs_answer() {
    [ "$(curl -s -o /dev/null -w '%{http_code}' http://127.0.0.1:5180/api/UserManagement/Logout)" != 000 ] &&
    [ "$(curl -s -o /dev/null -w '%{http_code}' --cacert "$_stubs_run/ca.crt" \
        https://127.0.0.1:5443/tfp/jalritia.onmicrosoft.com/B2C_1_susi/oauth2/v2.0/authorize)" != 000 ]
}

_stubs_start() {
    local log="$_stubs_run/stubs.log"
    if [ ! -f "$_stubs_run/authority.crt" ]; then
        echo "stubs: making the local CA and the certificate for 127.0.0.1" | tee -a "$log"
        openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=JalriTia stand-in CA" \
            -keyout "$_stubs_run/ca.key" -out "$_stubs_run/ca.crt" >>"$log" 2>&1 &&
        openssl req -newkey rsa:2048 -nodes -subj "/CN=127.0.0.1" \
            -keyout "$_stubs_run/authority.key" -out "$_stubs_run/authority.csr" >>"$log" 2>&1 &&
        printf 'subjectAltName=IP:127.0.0.1,DNS:localhost\nextendedKeyUsage=serverAuth\nbasicConstraints=CA:FALSE\n' \
            >"$_stubs_run/authority.ext" &&
        openssl x509 -req -in "$_stubs_run/authority.csr" -CA "$_stubs_run/ca.crt" -CAkey "$_stubs_run/ca.key" \
            -CAcreateserial -days 825 -extfile "$_stubs_run/authority.ext" -out "$_stubs_run/authority.crt" >>"$log" 2>&1 ||
            { echo "stubs: openssl failed, see $log" >&2; rm -f "$_stubs_run/authority.crt"; return 1; }
    fi
    local system_bundle=/etc/ssl/certs/ca-certificates.crt
    { [ -f "$system_bundle" ] && cat "$system_bundle"; cat "$_stubs_run/ca.crt"; } >"$_stubs_run/ca-bundle.pem"

    if _stubs_answer; then
        echo "stubs: already running"
        return 0
    fi
    echo "stubs: building (log: $log)"
    dotnet build "$_stubs_dir/JalriTia.Stubs/JalriTia.Stubs.csproj" -c Release -o "$_stubs_run/build" --nologo -v q >>"$log" 2>&1 ||
        { echo "stubs: build failed, see $log" >&2; return 1; }
    nohup dotnet "$_stubs_run/build/JalriTia.Stubs.dll" --ApiPort=5180 --AuthorityPort=5443 \
        --CertificatePath="$_stubs_run/authority.crt" --CertificateKeyPath="$_stubs_run/authority.key" >>"$log" 2>&1 &
    echo $! >"$_stubs_run/stubs.pid"
    for _ in $(seq 1 120); do
        _stubs_answer && { echo "stubs: API on http://127.0.0.1:5180/, authority on https://127.0.0.1:5443"; return 0; }
        kill -0 "$(cat "$_stubs_run/stubs.pid")" 2>/dev/null || break
        sleep 0.5
    done
    echo "stubs: the stand-ins did not answer, see $log" >&2
    return 1
}

_stubs_start || return 1 2>/dev/null || exit 1
export PATH="$_stubs_dir/bin:$PATH"
export SSL_CERT_FILE="$_stubs_run/ca-bundle.pem"
