#!/usr/bin/env python3
"""Stand-in for the web site that Cactus talks to, on 127.0.0.1.

  client_ping      registers a client (an empty id gets a new one) or reports a known one
  client_polling   records the client's subscription and hands out the next line of the
                   notices file, each line once per client
  client-update    describes and serves the installer named on the command line

Every other path answers a small page. What each request did is printed, and the clients
are kept in a file, so a restarted site still knows them."""
import argparse, http.server, json, os, urllib.parse

args = argparse.ArgumentParser(description=__doc__, formatter_class=argparse.RawDescriptionHelpFormatter)
args.add_argument('--port', type=int, default=8765)
args.add_argument('--poll', type=int, default=60, help='poll interval handed to clients, in seconds')
args.add_argument('--notices', default='notices.txt', help='one notice a line; append to it while running')
args.add_argument('--clients', default='clients.json', help='where the clients are kept')
args.add_argument('--installer', help='the file offered as the update')
args.add_argument('--version', default='1.0.0.1', help='the version of that file')
args = args.parse_args()

# id -> {'unsubscribed': bool, 'next': index of the next notice line}
clients = json.load(open(args.clients)) if os.path.exists(args.clients) else {}
length = os.path.getsize(args.installer) if args.installer else None


def save():
    with open(args.clients, 'w') as f:
        json.dump(clients, f)


def notices():
    if not os.path.exists(args.notices):
        return []
    with open(args.notices, encoding='utf-8') as f:
        return [line.strip() for line in f if line.strip()]


class Site(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        url = urllib.parse.urlsplit(self.path)
        query = dict(urllib.parse.parse_qsl(url.query, keep_blank_values=True))
        if url.path == '/client_ping':
            self.ping(query.get('id', ''))
        elif url.path == '/client_polling':
            self.poll(query)
        elif url.path.startswith('/client-update/win/'):
            self.update(url.path[len('/client-update/win/'):])
        else:
            self.send(200, 'text/html', b'<html><body>%s</body></html>' % url.path.encode())

    def ping(self, id):
        if id == '':
            id = str(len(clients) + 1)
            clients[id] = {'unsubscribed': False, 'next': 0}
            save()
            print('new client', id, flush=True)
        if id not in clients:
            return self.json({'id': int(id) if id.isdigit() else 0, 'error': 'unknown "id": %s' % id})
        self.json({'id': int(id), 'poll': args.poll, 'unsubscribed': clients[id]['unsubscribed']})

    def poll(self, query):
        client = clients.get(query.get('id'))
        if client is None:
            return self.json({'poll': 'error', 'error': 'unknown "id"'})
        client['unsubscribed'] = query.get('unsubscribed') == 'True'
        lines, notification = notices(), None
        if client['unsubscribed']:
            client['next'] = len(lines)  # what comes while unsubscribed is not sent later
        elif query.get('allowNotice') == 'True' and client['next'] < len(lines):
            notification = lines[client['next']]
            client['next'] += 1
        save()
        print('client', query.get('id'), 'unsubscribed' if client['unsubscribed'] else 'subscribed',
              'notice:', notification, flush=True)
        self.json({'poll': 'ok', 'notification': notification})

    def update(self, name):
        if not args.installer:
            return self.send(404, 'text/plain', b'no update')
        link = os.path.basename(args.installer)
        if name == 'update.json':
            return self.json({'Version': args.version, 'Link': link, 'Length': length})
        if name != link or not os.path.exists(args.installer):
            return self.send(404, 'text/plain', b'no such file')
        with open(args.installer, 'rb') as f:
            self.send(200, 'application/octet-stream', f.read(), {'Content-Disposition': 'attachment; filename="%s"' % link})

    def json(self, value):
        self.send(200, 'application/json; charset=utf-8', json.dumps(value).encode())

    def send(self, status, type, body, headers={}):
        self.send_response(status)
        self.send_header('Content-Type', type)
        self.send_header('Content-Length', str(len(body)))
        for name, value in headers.items():
            self.send_header(name, value)
        self.end_headers()
        self.wfile.write(body)


http.server.ThreadingHTTPServer(('127.0.0.1', args.port), Site).serve_forever()
