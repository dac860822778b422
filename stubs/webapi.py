#!/usr/bin/env python3
"""Web API のスタンドイン：127.0.0.1 で、コードが呼ぶ 2 つのエンドポイントだけを受ける小さな HTTP サーバ。

  POST /oauth/token  フォーム（grant_type, client_id, client_secret, scope）を起動時のクライアントと照合し、
                     毎回新しい access_token と expires_in を返す。違えば 401 とエラー本文。
  POST /api/orders   自分が発行したトークン（Bearer）の JSON だけを受ける。トークン無し・不明は 401、JSON でなければ 400。

  python3 stubs/webapi.py --port 18080 --client-id evrino --client-secret evrino-secret
"""
import argparse, json, secrets
from http.server import HTTPServer, BaseHTTPRequestHandler
from urllib.parse import parse_qs

args = None
tokens = set()


class Handler(BaseHTTPRequestHandler):
    def reply(self, status, body):
        data = json.dumps(body).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8")
        if self.path == "/oauth/token":
            form = {k: v[0] for k, v in parse_qs(body).items()}
            if (form.get("grant_type") != "client_credentials" or form.get("client_id") != args.client_id
                    or form.get("client_secret") != args.client_secret):
                return self.reply(401, {"error": "invalid_client", "error_description": "client authentication failed"})
            token = secrets.token_hex(16)
            tokens.add(token)
            return self.reply(200, {"access_token": token, "token_type": "Bearer",
                                    "expires_in": args.expires_in, "scope": form.get("scope", "")})
        if self.path == "/api/orders":
            auth = self.headers.get("Authorization", "")
            if not auth.startswith("Bearer ") or auth[7:] not in tokens:
                return self.reply(401, {"code": "401", "message": "invalid token", "data": None})
            try:
                order = json.loads(body)
            except ValueError:
                return self.reply(400, {"code": "400", "message": "body is not JSON", "data": None})
            return self.reply(200, {"code": "200", "message": "OK", "data": order})
        self.reply(404, {"code": "404", "message": "not found", "data": None})


if __name__ == "__main__":
    p = argparse.ArgumentParser()
    p.add_argument("--port", type=int, default=18080)
    p.add_argument("--client-id", default="evrino")
    p.add_argument("--client-secret", default="evrino-secret")
    p.add_argument("--expires-in", type=int, default=3600)
    args = p.parse_args()
    HTTPServer(("127.0.0.1", args.port), Handler).serve_forever()
