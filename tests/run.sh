#!/usr/bin/env bash
# テスト一式：不足パッケージの導入とローカル DB（db/start.sh）、スタンドインの起動、ビルド、テスト実行
set -euo pipefail
cd "$(dirname "$0")/.."

bash db/start.sh reset
ssl=${EVRINO_PGDATA:-/tmp/evrino-pg}/ssl

dotnet build tests/Evrino.LabelPrint.Tests.csproj -nologo -v q
# スタンドイン：user32（exe の隣）、Web API、SMTP（DB と同じ localhost の証明書）
gcc -shared -fPIC -o tests/bin/libuser32.so stubs/user32.c
# NativeMethods は "USER32.DLL" としても読み込む（Mono はその名前で libUSER32.DLL.so を探す）
ln -sf libuser32.so tests/bin/libUSER32.DLL.so
maildir=$(mktemp -d)
python3 stubs/webapi.py --port 18080 --client-id evrino --client-secret evrino-secret &
webapi=$!
/usr/bin/python3 stubs/smtp.py --port 2525 --user evrino --password evrino --cert "$ssl/server.crt" --key "$ssl/server.key" --maildir "$maildir" &
smtp=$!
sleep 1
trap 'kill $webapi $smtp 2>/dev/null || true' EXIT
export SMTP_STUB_MAILDIR=$maildir
cd tests/bin
set +e
MONO_IOMAP=all xvfb-run -a -s "-screen 0 1280x1024x24" mono xunit.console.exe Evrino.LabelPrint.Tests.dll -noappdomain | tee xunit.out
rc=${PIPESTATUS[0]}
# 集計行（"N passed, N failed"）
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' xunit.out | tail -1 |
  awk '{ print $1 - $2 - $3 - $4 " passed, " $2 + $3 " failed, " $4 " skipped" }'
exit $rc
