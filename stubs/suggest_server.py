"""Stand-in for the five suggestion services that MainForm.search() asks (Google, Yahoo, Bing,
Youtube, Ask.com), which can't be reached from here. Run it as the program's HTTP proxy:

    python3 stubs/suggest_server.py 8099
    http_proxy=http://127.0.0.1:8099 mono SEO_Keyword_Generator.exe

For each request it reads the host, the path and the query word, and answers with the phrases
of phrases.txt that start with that word (case-insensitive, at most 10), in the shape that the
provider's branch of search() parses. Any other host or path gets 404.
"""
import os
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "phrases.txt")) as f:
    PHRASES = [line.strip() for line in f if line.strip()]


def quoted(texts):
    return ",".join('"%s"' % t for t in texts)


def google(word, found):
    return '["%s",[%s]]' % (word, quoted(found))


def yahoo(word, found):
    return "<m>%s</m>" % "".join('<s k="%s"/>' % p for p in found)


def bing(word, found):
    return "sa_inst.setData([%s]);" % ",".join('{"Txt":"%s"}' % p for p in found)


def ask(word, found):
    spans = ['<span class=\\"suggest\\">%s</span>%s' % (word, p[len(word):]) for p in found]
    return "suggestCallBack([%s]);" % quoted(spans)


SERVICES = {
    ("clients1.google.com", "/complete/search"): ("q", google),
    ("sugg.search.yahoo.com", "/gossip-us-fp/"): ("command", yahoo),
    ("api.bing.com", "/qsonhs.aspx"): ("q", bing),
    ("suggestqueries.google.com", "/complete/search"): ("q", google),
    ("ss.ask.com", "/query"): ("q", ask),
}


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        host = (url.hostname or self.headers.get("Host", "")).split(":")[0]
        service = SERVICES.get((host, url.path))
        if service is None:
            self.send_error(404)
            return
        name, answer = service
        word = parse_qs(url.query).get(name, [""])[0]
        found = [p for p in PHRASES if p.lower().startswith(word.lower())][:10]
        body = answer(word, found).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
