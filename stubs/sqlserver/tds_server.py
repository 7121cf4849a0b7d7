#!/usr/bin/env python3
"""SQL Server stand-in: a small TDS 7.4 server that Mono's SqlClient accepts, serving the
stored procedures that the programs call over a sqlite data store (schema.sql, images/).

    python3 tds_server.py [--port N] [--database FILE]

Settings (address, port, data file, logins) come from settings.json beside this file; the data
file is made from schema.sql when it is missing. Standard library only.
"""
import argparse, datetime, json, os, socket, socketserver, sqlite3, struct, threading
import xml.etree.ElementTree as ET

HERE = os.path.dirname(os.path.abspath(__file__))
COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])
EPOCH = datetime.datetime(1900, 1, 1)


class SqlError(Exception):
    def __init__(self, number, klass, message):
        super().__init__(message)
        self.number, self.klass, self.message = number, klass, message


# ---------------------------------------------------------------- encoding helpers
def b_varchar(s):
    data = s.encode('utf-16-le')
    return bytes([len(s)]) + data


def us_varchar(s):
    return struct.pack('<H', len(s)) + s.encode('utf-16-le')


def done(token, status, count=0, curcmd=0xE0):
    return bytes([token]) + struct.pack('<HHQ', status, curcmd, count)


def envchange(kind, new, old):
    body = bytes([kind, len(new)]) + new + bytes([len(old)]) + old
    return b'\xE3' + struct.pack('<H', len(body)) + body


def error_token(number, klass, message, proc=''):
    body = (struct.pack('<iBB', number, 1, klass) + us_varchar(message) + b_varchar('stand-in')
            + b_varchar(proc) + struct.pack('<i', 1))
    return b'\xAA' + struct.pack('<H', len(body)) + body


def type_of(value):
    if isinstance(value, bool):
        return 'bit'
    if isinstance(value, int):
        return 'int'
    if isinstance(value, (bytes, bytearray)):
        return 'bin'
    if isinstance(value, datetime.datetime):
        return 'dt'
    return 'str'


def type_info(kind):
    return {'int': b'\x26\x04', 'bit': b'\x68\x01', 'dt': b'\x6F\x08', 'bin': b'\xA5\xFF\xFF',
            'str': b'\xE7\x40\x1F' + COLLATION}[kind]


def encode_value(kind, v):
    if kind == 'bin':
        if v is None:
            return b'\xFF' * 8
        v = bytes(v)
        return struct.pack('<Q', len(v)) + (struct.pack('<I', len(v)) + v if v else b'') + b'\0\0\0\0'
    if v is None:
        return b'\xFF\xFF' if kind == 'str' else b'\x00'
    if kind == 'int':
        return b'\x04' + struct.pack('<i', int(v))
    if kind == 'bit':
        return b'\x01' + bytes([1 if v else 0])
    if kind == 'dt':
        delta = v - EPOCH
        ticks = round((delta.seconds + delta.microseconds / 1e6) * 300)
        return b'\x08' + struct.pack('<iI', delta.days, ticks)
    data = str(v).encode('utf-16-le')
    return struct.pack('<H', len(data)) + data


def result_set(columns, rows):
    """columns: list of (name, kind); rows: list of tuples."""
    out = b'\x81' + struct.pack('<H', len(columns))
    for name, kind in columns:
        out += struct.pack('<IH', 0, 0x0009) + type_info(kind) + b_varchar(name)
    for row in rows:
        out += b'\xD1' + b''.join(encode_value(kind, v) for (_, kind), v in zip(columns, row))
    return out + done(0xFF, 0x11, len(rows), 0xC1)


# ---------------------------------------------------------------- decoding the client's requests
class Reader:
    def __init__(self, data, pos=0):
        self.data, self.pos = data, pos

    def take(self, n):
        chunk = self.data[self.pos:self.pos + n]
        self.pos += n
        return chunk

    def u8(self):
        return self.take(1)[0]

    def u16(self):
        return struct.unpack('<H', self.take(2))[0]

    def u32(self):
        return struct.unpack('<I', self.take(4))[0]

    def plp(self):
        total = struct.unpack('<Q', self.take(8))[0]
        if total == 0xFFFFFFFFFFFFFFFF:
            return None
        data = b''
        while True:
            n = self.u32()
            if n == 0:
                return data
            data += self.take(n)

    def value(self):
        """Reads TYPE_INFO and the value of one RPC parameter."""
        t = self.u8()
        if t in (0x26, 0x68, 0x6F, 0x6D, 0x6C, 0x6A):
            if t in (0x6C, 0x6A):
                self.take(3)
            else:
                self.u8()
            n = self.u8()
            raw = self.take(n)
            if n == 0:
                return None
            if t == 0x26:
                return int.from_bytes(raw, 'little', signed=True)
            if t == 0x68:
                return raw[0] != 0
            if t == 0x6F:
                days, ticks = struct.unpack('<iI', raw) if n == 8 else (struct.unpack('<H', raw[:2])[0], struct.unpack('<H', raw[2:])[0] * 18000)
                return EPOCH + datetime.timedelta(days=days, seconds=ticks / 300)
            if t == 0x6D:
                return struct.unpack('<d' if n == 8 else '<f', raw)[0]
            return raw
        if t in (0xE7, 0xA7, 0xEF, 0xAF, 0xA5, 0xAD):
            maxlen = self.u16()
            if t in (0xE7, 0xA7, 0xEF, 0xAF):
                self.take(5)
            raw = self.plp() if maxlen == 0xFFFF else None
            if maxlen != 0xFFFF:
                n = self.u16()
                raw = None if n == 0xFFFF else self.take(n)
            if raw is None or t in (0xA5, 0xAD):
                return raw
            return raw.decode('utf-16-le' if t in (0xE7, 0xEF) else 'latin-1')
        raise SqlError(8016, 16, 'Parameter type 0x%02X is not served by the stand-in' % t)


def skip_all_headers(r):
    r.take(r.u32() - 4)


# ---------------------------------------------------------------- the stored procedures
class Procedures:
    """Each procedure: (parameter names, function(db, params) -> (result sets, output values))."""

    def __init__(self):
        self.table = {}
        mes = ['@pSystemCode']
        self.add('MES.usp_SmartApp_GetDateTime', ['@pUtcOffset'], self.get_datetime)
        self.add('MES.usp_SmartApp_DoMakeMeasureData', ['@pSystemCode', '@pTerminalID', '@pFileName', '@pUtcOffset',
                                                        '@pData', '@pProcessDateTime'], self.make_measure_data)
        for name, params, func in [
                ('usp_SmartApp_GetCompanyInfo', [], self.company),
                ('usp_SmartApp_GetTerminalInfo', ['@pTerminalID'], self.terminal_info),
                ('usp_SmartApp_GetModelWorkOpElement', ['@pTerminalID', '@pBarcode'], self.model_op_element)]:
            self.add(name, params, func)
            self.add('MES.' + name, mes + params, func)
        for name, params, func in [
                ('usp_SmartApp_GetWorkCenterInfo', ['@pCompanyCode', '@pWorkCenterCode'], self.work_center),
                ('usp_SmartApp_GetLineInfo', ['@pWorkCenterCode'], self.lines),
                ('usp_SmartApp_GetTerminalList', ['@pWorkCenterCode', '@pLineCode'], self.terminals)]:
            self.add(name, params, func)
            self.add('MES.' + name, params, func)
        version = ['@pSystemCode', '@pPlatform', '@pProgramName', '@pFileListXml']
        self.add('usp_DoCheckNewVersion', version + ['@pTableName', '@pHasNewVersion'], self.check_new_version)
        self.add('usp_GetProgramInfo', version, self.program_info)

    def add(self, name, params, func):
        self.table[name.lower()] = (name, params, func)

    def call(self, db, name, params):
        if name.lower() not in self.table:
            raise SqlError(2812, 16, "Could not find stored procedure '%s'." % name)
        name, expected, func = self.table[name.lower()]
        for p in params:
            if p.lower() not in [e.lower() for e in expected]:
                raise SqlError(8145, 16, '%s is not a parameter for procedure %s.' % (p, name))
        for e in expected:
            if e.lower() not in [p.lower() for p in params]:
                raise SqlError(201, 16, "Procedure or function '%s' expects parameter '%s', which was not supplied."
                               % (name, e))
        return func(db, {k.lower(): v for k, v in params.items()})

    @staticmethod
    def query(db, sql, args=(), kinds=None):
        cur = db.execute(sql, args)
        names = [d[0] for d in cur.description]
        rows = cur.fetchall()
        columns = []
        for i, name in enumerate(names):
            kind = (kinds or {}).get(name)
            if kind is None:
                kind = next((type_of(r[i]) for r in rows if r[i] is not None), 'str')
            columns.append((name, kind))
        return columns, rows

    def get_datetime(self, db, p):
        now = datetime.datetime.utcnow() + datetime.timedelta(minutes=p['@putcoffset'] or 0)
        return [([('Now', 'dt')], [(now.replace(microsecond=0),)])], {}

    def make_measure_data(self, db, p):
        if not (p['@pdata'] or '').strip():
            raise SqlError(50000, 15, 'Measure data is empty.')
        if not p['@pterminalid']:
            raise SqlError(50000, 16, 'Terminal is not given.')
        db.execute('INSERT INTO MeasureData (SystemCode, TerminalID, FileName, UtcOffset, Data, ProcessDateTime, '
                   'ReceivedAt) VALUES (?, ?, ?, ?, ?, ?, ?)',
                   (p['@psystemcode'], p['@pterminalid'], p['@pfilename'], p['@putcoffset'], p['@pdata'],
                    str(p['@pprocessdatetime']), datetime.datetime.utcnow().isoformat()))
        return [1], {}

    def company(self, db, p):
        return [self.query(db, 'SELECT CompanyCode, CompanyName FROM Company WHERE ? IS NULL OR SystemCode = ?',
                           (p.get('@psystemcode'), p.get('@psystemcode')))], {}

    def work_center(self, db, p):
        return [self.query(db, 'SELECT CompanyCode, WorkCenterCode, WorkCenterName FROM WorkCenter '
                               'WHERE CompanyCode = ? AND WorkCenterCode = ?',
                           (p['@pcompanycode'], p['@pworkcentercode']))], {}

    def lines(self, db, p):
        return [self.query(db, 'SELECT LineCode, LineName FROM Line WHERE WorkCenterCode = ? ORDER BY LineCode',
                           (p['@pworkcentercode'],))], {}

    def terminals(self, db, p):
        return [self.query(db, 'SELECT TerminalID, TerminalName, LineCode FROM Terminal '
                               'WHERE WorkCenterCode = ? AND LineCode = ? ORDER BY TerminalID',
                           (p['@pworkcentercode'], p['@plinecode']))], {}

    def terminal_info(self, db, p):
        return [self.query(db, 'SELECT t.TerminalID, t.TerminalName, t.LineCode, l.LineName, t.WorkCenterCode '
                               'FROM Terminal t LEFT JOIN Line l ON l.LineCode = t.LineCode '
                               'WHERE t.TerminalID = ? AND (? IS NULL OR t.SystemCode = ?)',
                           (p['@pterminalid'], p.get('@psystemcode'), p.get('@psystemcode')))], {}

    def model_op_element(self, db, p):
        found = db.execute('SELECT MaterialCode FROM Terminal WHERE TerminalID = ? AND (? IS NULL OR SystemCode = ?)',
                           (p['@pterminalid'], p.get('@psystemcode'), p.get('@psystemcode'))).fetchone()
        material = found[0] if found else None
        if found and p['@pbarcode']:
            scanned = db.execute('SELECT MaterialCode FROM Barcode WHERE Barcode = ?', (p['@pbarcode'],)).fetchone()
            material = scanned[0] if scanned else None
            if scanned:
                db.execute('UPDATE Terminal SET MaterialCode = ? WHERE TerminalID = ?', (material, p['@pterminalid']))
        elements = self.query(db, 'SELECT e.MaterialCode, m.MaterialName, e.OpRouteCode, e.OpElementCode, e.SplitQty '
                                  'FROM OpElement e JOIN Material m ON m.MaterialCode = e.MaterialCode '
                                  'WHERE e.MaterialCode = ? ORDER BY e.Seq', (material,), {'SplitQty': 'int'})
        documents = self.query(db, 'SELECT d.OpRouteCode, d.OpElementCode, d.DocumentDesc, d.ImageFile AS FileContents, '
                                   'd.AzureFileName, d.AzureContainer, d.AzureDirectory FROM OpDocument d '
                                   'JOIN OpElement e ON e.OpRouteCode = d.OpRouteCode AND e.OpElementCode = d.OpElementCode '
                                   'WHERE e.MaterialCode = ? ORDER BY e.Seq, d.Seq', (material,), {'FileContents': 'bin'})
        rows = [r[:3] + (self.image(r[3]),) + r[4:] for r in documents[1]]
        return [elements, (documents[0], rows)], {}

    @staticmethod
    def image(name):
        if name is None:
            return None
        with open(os.path.join(HERE, 'images', name), 'rb') as f:
            return f.read()

    @staticmethod
    def program_files(db, p):
        return db.execute('SELECT FileName, Version FROM ProgramFile WHERE SystemCode = ? AND Platform = ? '
                          'AND ProgramName = ? ORDER BY FileName',
                          (p['@psystemcode'], p['@pplatform'], p['@pprogramname'])).fetchall()

    def has_new_version(self, db, p, table='/ProgramInfo/FileList'):
        sent = set()
        if (p['@pfilelistxml'] or '').strip():
            root = ET.fromstring(p['@pfilelistxml'])
            path = '/'.join(table.strip('/').split('/')[1:])
            for item in root.findall(path):
                sent.add(((item.findtext('FileName') or ''), (item.findtext('Version') or '')))
        files = self.program_files(db, p)
        return bool(files) and not set(files) <= sent

    def check_new_version(self, db, p):
        return [], {'@pHasNewVersion': ('bit', self.has_new_version(db, p, p['@ptablename'] or '/ProgramInfo/FileList'))}

    def program_info(self, db, p):
        info = ([('SystemCode', 'str'), ('Platform', 'str'), ('ProgramName', 'str'), ('HasNewVersion', 'bit')],
                [(p['@psystemcode'], p['@pplatform'], p['@pprogramname'], self.has_new_version(db, p))])
        return [info, ([('FileName', 'str'), ('Version', 'str')], self.program_files(db, p))], {}


# ---------------------------------------------------------------- the connection
class Session(socketserver.BaseRequestHandler):
    def setup(self):
        self.db = sqlite3.connect(self.server.database, timeout=10, isolation_level=None, check_same_thread=False)
        self.transaction = None

    def finish(self):
        if self.transaction:
            self.db.execute('ROLLBACK')
        self.db.close()

    def read_message(self):
        data, kind, status = b'', None, 0
        while True:
            header = self.recv(8)
            if header is None:
                return None, None, 0
            kind, status, length = header[0], header[1], struct.unpack('>H', header[2:4])[0]
            data += self.recv(length - 8) or b''
            if status & 0x01:
                return kind, data, status

    def recv(self, n):
        buf = b''
        while len(buf) < n:
            chunk = self.request.recv(n - len(buf))
            if not chunk:
                return None
            buf += chunk
        return buf

    def send(self, payload, kind=0x04):
        size = 4096 - 8
        chunks = [payload[i:i + size] for i in range(0, len(payload), size)] or [b'']
        for i, chunk in enumerate(chunks):
            last = i == len(chunks) - 1
            self.request.sendall(struct.pack('>BBHHBB', kind, 1 if last else 0, len(chunk) + 8, 0, i + 1, 0) + chunk)

    def handle(self):
        while True:
            kind, data, status = self.read_message()
            if kind is None:
                return
            if status & 0x08 and self.transaction:
                self.db.execute('ROLLBACK')
                self.transaction = None
            if kind == 0x12:
                self.prelogin()
            elif kind == 0x10:
                if not self.login(data):
                    return
            elif kind == 0x03:
                self.rpc(data)
            elif kind == 0x0E:
                self.transaction_request(data)
            elif kind == 0x06:
                self.send(done(0xFD, 0x20))
            else:
                self.send(error_token(40000, 16, 'The stand-in serves stored procedures only.') + done(0xFD, 0x02))

    def prelogin(self):
        options = [(0, bytes([15, 0, 0x07, 0xD0, 0, 0])), (1, b'\x02'), (2, b'\x00'), (3, b'\0\0\0\0'), (4, b'\x00')]
        offset, head, body = 5 * len(options) + 1, b'', b''
        for token, value in options:
            head += struct.pack('>BHH', token, offset + len(body), len(value))
            body += value
        self.send(head + b'\xFF' + body)

    def login(self, data):
        def field(pos):
            off, n = struct.unpack('<HH', data[pos:pos + 4])
            return data[off:off + n * 2]
        user = field(40).decode('utf-16-le')
        password = bytes((((b ^ 0xA5) << 4) | ((b ^ 0xA5) >> 4)) & 0xFF for b in field(44)).decode('utf-16-le')
        if self.server.logins.get(user) != password or not user:
            self.send(error_token(18456, 14, "Login failed for user '%s'." % user) + done(0xFD, 0x02, 0, 0))
            return False
        ack = bytes([1]) + bytes([0x74, 0, 0, 0x04]) + b_varchar('SQL Server stand-in') + bytes([15, 0, 0, 1])
        self.send(envchange(7, COLLATION, b'') + b'\xAD' + struct.pack('<H', len(ack)) + ack + done(0xFD, 0, 0, 0))
        return True

    def rpc(self, data):
        r = Reader(data)
        skip_all_headers(r)
        n = r.u16()
        name = r.take(n * 2).decode('utf-16-le')
        r.u16()
        params, outputs = {}, []
        try:
            while r.pos < len(data):
                pname = r.take(r.u8() * 2).decode('utf-16-le')
                flags = r.u8()
                params[pname] = r.value()
                if flags & 0x01:
                    outputs.append(pname)
            sets, out_values = self.server.procedures.call(self.db, name, params)
        except SqlError as e:
            self.send(error_token(e.number, e.klass, e.message, name) + done(0xFE, 0x02))
            return
        except Exception as e:  # a fault of the stand-in itself shows as a server error
            self.send(error_token(50000, 16, 'Stand-in failure: %s' % e, name) + done(0xFE, 0x02))
            return
        payload = b''
        for s in sets:
            payload += done(0xFF, 0x11, s) if isinstance(s, int) else result_set(*s)
        payload += b'\x79' + struct.pack('<i', 0)
        for i, pname in enumerate(outputs):
            kind, v = out_values.get(pname, ('bit', None))
            payload += (b'\xAC' + struct.pack('<H', i) + b_varchar(pname) + b'\x01' + struct.pack('<IH', 0, 0x0009)
                        + type_info(kind) + encode_value(kind, v))
        self.send(payload + done(0xFE, 0x00))

    def transaction_request(self, data):
        r = Reader(data)
        skip_all_headers(r)
        request = r.u16()
        descriptor = struct.pack('<Q', id(self) & 0xFFFFFFFF)
        if request == 5:
            self.db.execute('BEGIN')
            self.transaction = descriptor
            self.send(envchange(8, descriptor, b'') + done(0xFD, 0))
        elif request in (7, 8):
            if self.transaction:
                self.db.execute('COMMIT' if request == 7 else 'ROLLBACK')
            self.transaction = None
            self.send(envchange(9 if request == 7 else 10, b'', descriptor) + done(0xFD, 0))
        else:
            self.send(error_token(40001, 16, 'Transaction request %d is not served.' % request) + done(0xFD, 0x02))


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


def main():
    with open(os.path.join(HERE, 'settings.json')) as f:
        settings = json.load(f)
    parser = argparse.ArgumentParser()
    parser.add_argument('--port', type=int, default=settings['port'])
    parser.add_argument('--database', default=os.path.join(HERE, settings['database']))
    args = parser.parse_args()
    if not os.path.exists(args.database):
        db = sqlite3.connect(args.database)
        with open(os.path.join(HERE, 'schema.sql')) as f:
            db.executescript(f.read())
        db.commit()
        db.close()
    server = Server((settings['host'], args.port), Session)
    server.database, server.logins, server.procedures = args.database, settings['logins'], Procedures()
    print('SQL Server stand-in on %s:%d, data in %s' % (settings['host'], args.port, args.database), flush=True)
    server.serve_forever()


if __name__ == '__main__':
    main()
