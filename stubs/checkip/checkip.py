#!/usr/bin/python3
# Stand-in for the public "current IP address" page that class_InformationGet.p_str_Get_WAN_IP downloads
# (http://checkip.dyndns.org/). The URL in the code stays: the run names this program as the HTTP proxy
# (http_proxy=http://127.0.0.1:3128, which the .NET WebClient honours under Mono), and it answers every GET
# as that page does, with the address the request came from.
# usage: stubs/checkip/checkip.py [port]      (listens on 127.0.0.1, port 3128 unless given)
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        body = ("<html><head><title>Current IP Check</title></head><body>Current IP Address: %s</body></html>"
                % self.client_address[0]).encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/html")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


HTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 3128), Handler).serve_forever()
