#!/usr/bin/env python3
"""Mail sink for runs and tests, a stand-in for a mail server: a minimal SMTP server on 127.0.0.1 that accepts
every mail and writes it, decoded, to DIR/<time>.txt as "To:", "Subject:", a blank line and the body.
Usage: mailsink.py PORT DIR"""
import email, email.policy, os, socketserver, sys, time

class Session(socketserver.StreamRequestHandler):
    def reply(self, line):
        self.wfile.write((line + "\r\n").encode())

    def handle(self):
        self.reply("220 mailsink")
        for line in self.rfile:
            command = line.decode("latin-1").strip().upper()
            if command.startswith("DATA"):
                self.reply("354 end with .")
                data = b""
                for line in self.rfile:
                    if line.rstrip(b"\r\n") == b".":
                        break
                    data += line[1:] if line.startswith(b"..") else line
                mail = email.message_from_bytes(data, policy=email.policy.default)
                text = "To: %s\nSubject: %s\n\n%s" % (mail["To"], mail["Subject"], mail.get_body(("html", "plain")).get_content())
                with open(os.path.join(sys.argv[2], "%d.txt" % time.time_ns()), "w", encoding="utf-8") as f:
                    f.write(text)
                self.reply("250 OK")
            elif command.startswith("QUIT"):
                self.reply("221 bye")
                return
            else:
                self.reply("250 OK")

os.makedirs(sys.argv[2], exist_ok=True)
socketserver.ThreadingTCPServer.allow_reuse_address = True
socketserver.ThreadingTCPServer(("127.0.0.1", int(sys.argv[1])), Session).serve_forever()
