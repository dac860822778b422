/*
 * user32.dll のスタンドイン（Windows は再現しない）：Mono が exe と同じフォルダの libuser32.so として読み込む。
 * コードが呼ぶ ExitWindowsEx・ShowWindow・SetForegroundWindow の呼び出しと引数を
 * 環境変数 USER32_STUB_LOG のファイル（未設定なら /tmp/user32-stub.log）に 1 行ずつ追記し、成功を返す。
 * ビルド：gcc -shared -fPIC -o libuser32.so user32.c
 */
#include <stdio.h>
#include <stdlib.h>
#include <stdint.h>

static void record(const char *name, long a, long b)
{
    const char *path = getenv("USER32_STUB_LOG");
    FILE *f = fopen(path ? path : "/tmp/user32-stub.log", "a");
    if (!f) return;
    fprintf(f, "%s %ld %ld\n", name, a, b);
    fclose(f);
}

int ExitWindowsEx(unsigned int flags, int reason) { record("ExitWindowsEx", flags, reason); return 1; }
int ShowWindow(intptr_t hwnd, int cmdShow) { record("ShowWindow", (long)hwnd, cmdShow); return 1; }
int SetForegroundWindow(intptr_t hwnd) { record("SetForegroundWindow", (long)hwnd, 0); return 1; }
