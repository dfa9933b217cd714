#!/usr/bin/env bash
# Stand-in of the company's API server: installs and starts MariaDB, loads schema.sql, creates the
# server's user, points apiserver.example at 127.0.0.1 and starts the server on 127.0.0.1:63313.
# Run as root (e.g. `bash stubs/servidor/iniciar.sh`); running it again changes nothing.
set -euo pipefail
AQUI="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
LOG="$AQUI/servidor.log"
URL="http://127.0.0.1:63313/api/geral"
export DEBIAN_FRONTEND=noninteractive DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1

# 1. Pacotes (só os que faltam).
faltam=()
[ -x /usr/sbin/mariadbd ] || faltam+=(mariadb-server)
command -v curl >/dev/null || faltam+=(curl)
if [ ${#faltam[@]} -gt 0 ]; then
    echo "instalando ${faltam[*]}..."
    apt-get update -qq </dev/null >/dev/null
    apt-get install -y -qq "${faltam[@]}" </dev/null >/dev/null
fi

# 2. MariaDB no ar (sem systemd: script de init; se falhar, mysqld_safe em segundo plano).
if ! mariadb-admin ping >/dev/null 2>&1; then
    service mariadb start </dev/null >/dev/null 2>&1 || true
    for _ in $(seq 30); do mariadb-admin ping >/dev/null 2>&1 && break; sleep 1; done
fi
if ! mariadb-admin ping >/dev/null 2>&1; then
    mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
    setsid nohup mysqld_safe </dev/null >/tmp/mariadb.log 2>&1 &
    for _ in $(seq 30); do mariadb-admin ping >/dev/null 2>&1 && break; sleep 1; done
    mariadb-admin ping >/dev/null 2>&1 || { echo "MariaDB não subiu"; tail -20 /tmp/mariadb.log; exit 1; }
fi

# 3. Esquema e usuário do servidor (idempotentes).
mariadb < "$AQUI/schema.sql"
mariadb -e "CREATE USER IF NOT EXISTS 'servidor'@'localhost' IDENTIFIED BY 'servidor123';
            GRANT ALL PRIVILEGES ON empresa_db.* TO 'servidor'@'localhost';"

# 4. Nome do servidor usado pelo app.
grep -qE '^127\.0\.0\.1[[:space:]]+apiserver\.example([[:space:]]|$)' /etc/hosts \
    || echo '127.0.0.1 apiserver.example' >> /etc/hosts

# 5. Servidor: compila e sobe em segundo plano só se nada atende na porta.
responde() {
    curl -s -m 5 -H 'Content-Type: application/json' \
        -d "{\"tipo\":\"LERDADOS\",\"comando\":\"$(printf 'SELECT 1 AS ok' | base64)\",\"nomebd\":\"empresa_db\"}" "$URL"
}
if ! curl -s -m 5 -o /dev/null -X POST "$URL"; then
    echo "compilando e subindo o servidor (log: $LOG)..."
    if ! dotnet build "$AQUI/servidor.csproj" -c Release -nodeReuse:false -p:UseSharedCompilation=false \
            </dev/null >"$LOG" 2>&1; then
        tail -30 "$LOG"; exit 1
    fi
    cd "$AQUI"
    setsid nohup dotnet bin/Release/net10.0/servidor.dll </dev/null >>"$LOG" 2>&1 &
fi
for _ in $(seq 60); do
    if responde | grep -q '"erro":""'; then echo "servidor atende em $URL"; exit 0; fi
    sleep 1
done
echo "o servidor não atendeu em 60 s:"; responde || true; echo; tail -30 "$LOG" 2>/dev/null; exit 1
