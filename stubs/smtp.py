#!/usr/bin/python3
"""SMTP サーバのスタンドイン：Debian の python3-aiosmtpd で 127.0.0.1 に立てる。

Mono の SmtpClient は STARTTLS を TLS 1.0 でしか話さないため、最小 TLSv1・"DEFAULT@SECLEVEL=0" の
コンテキストで STARTTLS を必須にし、起動時の 1 組のユーザとパスワードだけを認証して、メッセージを Maildir に残す。

  /usr/bin/python3 stubs/smtp.py --port 2525 --user evrino --password evrino --cert C --key K --maildir DIR
"""
import argparse, os, ssl, time
from aiosmtpd.controller import Controller
from aiosmtpd.handlers import Mailbox
from aiosmtpd.smtp import AuthResult

p = argparse.ArgumentParser()
p.add_argument("--port", type=int, default=2525)
p.add_argument("--user", default="evrino")
p.add_argument("--password", default="evrino")
p.add_argument("--cert", required=True)
p.add_argument("--key", required=True)
p.add_argument("--maildir", required=True)
args = p.parse_args()

context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.minimum_version = ssl.TLSVersion.TLSv1
context.set_ciphers("DEFAULT@SECLEVEL=0")
context.load_cert_chain(args.cert, args.key)

for sub in ("tmp", "new", "cur"):
    os.makedirs(os.path.join(args.maildir, sub), exist_ok=True)


def authenticator(server, session, envelope, mechanism, auth_data):
    ok = auth_data.login.decode() == args.user and auth_data.password.decode() == args.password
    return AuthResult(success=ok, handled=False)


controller = Controller(Mailbox(args.maildir), hostname="127.0.0.1", port=args.port, server_hostname="localhost",
                        tls_context=context, require_starttls=True, authenticator=authenticator,
                        auth_require_tls=True)
controller.start()
while True:
    time.sleep(3600)
