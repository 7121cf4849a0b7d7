#!/usr/bin/env python3
"""Uploads to the Azure Blob storage stand-in (Azurite) the blobs that the SQL Server stand-in's
Azure rows name: container and directory lower-cased, as the display program asks for them.
A row without an image file is left out, so its blob is missing. Standard library only."""
import base64, datetime, hashlib, hmac, os, sqlite3, urllib.error, urllib.request

HERE = os.path.dirname(os.path.abspath(__file__))
DATA = os.path.join(HERE, '..', 'sqlserver')
ACCOUNT = 'devstoreaccount1'
# The emulator's published development key.
KEY = base64.b64decode('Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==')
ENDPOINT = os.environ.get('AZURITE_BLOB', 'http://127.0.0.1:10000')


def request(method, path, query='', body=b'', headers=None):
    headers = dict(headers or {}, **{'Content-Type': 'application/octet-stream'})
    headers.update({'x-ms-date': datetime.datetime.utcnow().strftime('%a, %d %b %Y %H:%M:%S GMT'), 'x-ms-version': '2019-07-07'})
    canonical_headers = ''.join('%s:%s\n' % (k, headers[k]) for k in sorted(headers) if k.startswith('x-ms-'))
    resource = '/%s/%s%s' % (ACCOUNT, ACCOUNT, path)
    if query:
        resource += ''.join('\n%s:%s' % tuple(p.split('=')) for p in sorted(query.split('&')))
    sign = '\n'.join([method, '', '', str(len(body)) if body else '', '', headers.get('Content-Type', ''), '', '', '', '', '', '',
                      canonical_headers + resource])
    signature = base64.b64encode(hmac.new(KEY, sign.encode(), hashlib.sha256).digest()).decode()
    headers['Authorization'] = 'SharedKey %s:%s' % (ACCOUNT, signature)
    url = '%s/%s%s%s' % (ENDPOINT, ACCOUNT, path, '?' + query if query else '')
    try:
        urllib.request.urlopen(urllib.request.Request(url, data=body, method=method, headers=headers))
    except urllib.error.HTTPError as e:
        if e.code != 409:  # the container is there already
            raise


def main():
    db = sqlite3.connect(':memory:')
    with open(os.path.join(DATA, 'schema.sql')) as f:
        db.executescript(f.read())
    rows = db.execute('SELECT AzureContainer, AzureDirectory, AzureFileName, ImageFile FROM OpDocument '
                      'WHERE AzureFileName IS NOT NULL AND ImageFile IS NOT NULL').fetchall()
    for container in sorted({r[0].lower() for r in rows}):
        request('PUT', '/' + container, 'restype=container')
    for container, directory, name, image in rows:
        with open(os.path.join(DATA, 'images', image), 'rb') as f:
            data = f.read()
        request('PUT', '/%s/%s/%s' % (container.lower(), directory.lower(), name), body=data,
                headers={'x-ms-blob-type': 'BlockBlob'})
    print('Seeded %d blobs' % len(rows))


if __name__ == '__main__':
    main()
