#!/usr/bin/env bash
# テスト一式：不足パッケージの導入、ローカル DB とスタンドインの起動、ビルド、テスト実行
set -euo pipefail
cd "$(dirname "$0")/.."
root=$(pwd)

need=""
for p in mono-complete xvfb xauth postgresql fonts-ipafont python3-aiosmtpd socat gcc; do
  dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null
fi

bash db/start.sh reset

dotnet build tests/Evrino.LabelPrint.Tests.csproj -nologo -v q
cd tests/bin
MONO_IOMAP=all xvfb-run -a -s "-screen 0 1280x1024x24" mono xunit.console.exe Evrino.LabelPrint.Tests.dll -noappdomain
