#!/usr/bin/env bash
# 不足パッケージを入れ、ローカルの PostgreSQL（127.0.0.1:5433、SSL 有効、テスト用 CA の証明書）を用意して起動し、
# 初回（または reset 指定時）にスキーマと設定行を読み込む。
#   bash db/start.sh         起動（データベースが無ければ作成）
#   bash db/start.sh reset   データベースを作り直す
#   bash db/start.sh stop    停止
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
PGBIN=/usr/lib/postgresql/15/bin
DATA=${EVRINO_PGDATA:-/tmp/evrino-pg}
PORT=5433
pg() { su postgres -s /bin/bash -c "$*"; }

if [ "${1:-}" = stop ]; then
  [ -f "$DATA/cluster/postmaster.pid" ] && pg "$PGBIN/pg_ctl -D $DATA/cluster -m fast stop" || true
  exit 0
fi

# 不足するパッケージ（プログラムとテストが使うもの）を入れる
need=""
for p in mono-complete xvfb xauth postgresql fonts-ipafont python3-aiosmtpd socat gcc; do
  dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null
fi

# pg_dump.exe・pg_restore.exe のシムを DBツールフォルダ（conf/Config.xml）に置く
install -D -m 755 -t /opt/evrino/pgbin "$here/../stubs/pg_dump.exe" "$here/../stubs/pg_restore.exe"

if [ ! -f "$DATA/cluster/PG_VERSION" ]; then
  rm -rf "$DATA"; mkdir -p "$DATA/ssl"; cd "$DATA/ssl"
  # テスト用 CA と localhost のサーバ証明書
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=Evrino Test CA" -keyout ca.key -out ca.crt 2>/dev/null
  openssl req -newkey rsa:2048 -nodes -subj "/CN=localhost" -keyout server.key -out server.csr 2>/dev/null
  printf "subjectAltName=DNS:localhost,IP:127.0.0.1\n" > san.ext
  openssl x509 -req -in server.csr -CA ca.crt -CAkey ca.key -CAcreateserial -days 3650 -extfile san.ext -out server.crt 2>/dev/null
  chmod 600 server.key
  chown -R postgres "$DATA"
  # CA をシステムと Mono に信頼させる（SslMode.VerifyFull のため）
  cp ca.crt /usr/local/share/ca-certificates/evrino-test-ca.crt
  update-ca-certificates >/dev/null 2>&1
  cert-sync /etc/ssl/certs/ca-certificates.crt >/dev/null
  pg "$PGBIN/initdb -D $DATA/cluster -U postgres --auth-local=trust --auth-host=scram-sha-256 -E UTF8 --locale=C.UTF-8" >/dev/null
fi

# 応答が無ければ、停止されずに終わった前回のサーバのロックファイル（PID が別のプロセスに再利用されうる）を消して起動する
if ! "$PGBIN/pg_isready" -q -h "$DATA" -p $PORT; then
  rm -f "$DATA/cluster/postmaster.pid" "$DATA/.s.PGSQL.$PORT.lock"
  pg "$PGBIN/pg_ctl -D $DATA/cluster -l $DATA/server.log -w start -o \"-c listen_addresses=127.0.0.1 -c port=$PORT -c unix_socket_directories=$DATA -c ssl=on -c ssl_cert_file=$DATA/ssl/server.crt -c ssl_key_file=$DATA/ssl/server.key\"" >/dev/null
fi

psql_su() { pg "psql -q -h $DATA -p $PORT -U postgres -v ON_ERROR_STOP=1 $*"; }
if [ "${1:-}" = reset ]; then
  psql_su "-c 'DROP DATABASE IF EXISTS evrino'"
fi
if [ -z "$(psql_su "-tA -c \"SELECT 1 FROM pg_database WHERE datname='evrino'\"")" ]; then
  psql_su "-c \"DO \\\$\\\$BEGIN IF NOT EXISTS (SELECT FROM pg_roles WHERE rolname='evrino') THEN CREATE ROLE evrino LOGIN PASSWORD 'evrino'; END IF; END\\\$\\\$\""
  psql_su "-c 'CREATE DATABASE evrino OWNER evrino'"
  PGPASSWORD=evrino psql -q "host=localhost port=$PORT dbname=evrino user=evrino sslmode=verify-full sslrootcert=$DATA/ssl/ca.crt" -v ON_ERROR_STOP=1 -f "$here/schema.sql" >/dev/null
fi
