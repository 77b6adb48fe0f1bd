#!/usr/bin/env python3
"""Stand-in for SQL Server: a small TDS 7.4 server for the library's tests.

It listens on 127.0.0.1 at the port given on its command line and does what Mono's SqlClient
needs and no more: pre-login without encryption, any login, the RPC that
SqlCommandBuilder.DeriveParameters sends, the RPC of a procedure of the schema file, the
sp_executesql RPC of a text command with parameters, and the transaction batches of
SqlSupport.Transaction. The data lives in an SQLite database made from the schema's CREATE TABLE
statements, held in memory while the server runs and empty at its start; each client connection
has a connection of its own to it, so a transaction and its savepoints are real. Anything else is answered with an error message.

    python3 tds_server.py --port PORT --schema src/Sql/Schema.sql
"""
import argparse
import datetime
import re
import socketserver
import sqlite3
import struct
import sys
import uuid

# Packet types and tokens of the TDS protocol.
SQL_BATCH, RPC, TABULAR_RESULT, ATTENTION, LOGIN7, PRELOGIN = 0x01, 0x03, 0x04, 0x06, 0x10, 0x12
STATUS_EOM, STATUS_RESET = 0x01, 0x08
DONE, DONEPROC, DONEINPROC = 0xFD, 0xFE, 0xFF
DONE_MORE, DONE_ERROR, DONE_COUNT, DONE_ATTN = 0x01, 0x02, 0x10, 0x20
PACKET_SIZE = 4096
COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])
SP_EXECUTESQL = 10

# Data types: TDS type, length in TYPE_INFO and the SqlDbType number DeriveParameters reads.
INTN, BITN, GUIDN, DATETIMN, NVARCHAR, BIGVARBINARY, NTEXT = 0x26, 0x68, 0x24, 0x6F, 0xE7, 0xA5, 0x63
SQL_TYPES = {
    'int': (INTN, 4, 8), 'bigint': (INTN, 8, 0), 'smallint': (INTN, 2, 16), 'bit': (BITN, 1, 2),
    'uniqueidentifier': (GUIDN, 16, 14), 'datetime': (DATETIMN, 8, 4),
    'nvarchar': (NVARCHAR, 8000, 12), 'varbinary': (BIGVARBINARY, 8000, 21),
}
EPOCH = datetime.datetime(1900, 1, 1)
DATABASE = 'file:sqlserver-stand-in?mode=memory&cache=shared'


def base_type(declared):
    return declared.split('(')[0].strip().lower()


class Schema:
    """The tables' column types and the procedures' parameters and SELECT statements."""

    def __init__(self, path):
        with open(path, encoding='utf-8') as f:
            text = re.sub(r'--[^\n]*', '', f.read())
        self.create_tables = []
        self.columns = {}      # table name (lower case) -> {column name (lower case): type}
        self.procedures = {}   # procedure name (lower case) -> ([(name, type)], [select, ...])
        for batch in re.split(r'^\s*GO\s*$', text, flags=re.M | re.I):
            batch = batch.strip()
            table = re.match(r'CREATE\s+TABLE\s+(\w+)\s*\((.*)\)\s*$', batch, re.S | re.I)
            procedure = re.match(r'CREATE\s+PROCEDURE\s+(\w+)(.*?)\bAS\s+BEGIN\b(.*)\bEND\s*$',
                                 batch, re.S | re.I)
            if table:
                columns = {}
                for line in table.group(2).split(',\n'):
                    parts = line.split()
                    columns[parts[0].lower()] = parts[1]
                self.columns[table.group(1).lower()] = columns
                sqlite_text = re.sub(r'\bint\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)', 'INTEGER', batch,
                                     flags=re.I)
                self.create_tables.append(re.sub(r'\(\s*max\s*\)', '', sqlite_text, flags=re.I))
            elif procedure:
                parameters = re.findall(r'@(\w+)\s+(\w+(?:\s*\(\s*\w+\s*\))?)', procedure.group(2))
                selects = [s.strip() for s in procedure.group(3).split(';')
                           if s.strip().upper().startswith('SELECT')]
                self.procedures[procedure.group(1).lower()] = (parameters, selects)

    def column_type(self, statement, column):
        """The declared type of a selected column of the statement's FROM table, or None."""
        table = re.search(r'\bFROM\s+(\w+)', statement, re.I)
        columns = self.columns.get(table.group(1).lower(), {}) if table else {}
        return columns.get(column.lower())


class SqlError(Exception):
    def __init__(self, number, message):
        Exception.__init__(self, message)
        self.number = number


class Writer:
    """Builds a token stream."""

    def __init__(self):
        self.data = bytearray()

    def add(self, fmt, *values):
        self.data += struct.pack('<' + fmt, *values)

    def b_varchar(self, text):
        encoded = text.encode('utf-16-le')
        self.add('B', len(text))
        self.data += encoded

    def us_varchar(self, text):
        self.add('H', len(text))
        self.data += text.encode('utf-16-le')

    def done(self, token, status, count=0):
        self.add('BHHQ', token, status, 0, count)

    def envchange(self, kind, new, old):
        body = Writer()
        body.add('B', kind)
        if kind == 7:
            body.add('B', len(new))
            body.data += new
            body.add('B', 0)
        else:
            body.b_varchar(new)
            body.b_varchar(old)
        self.add('BH', 0xE3, len(body.data))
        self.data += body.data

    def error(self, number, message):
        body = Writer()
        body.add('iBB', number, 1, 16)
        body.us_varchar(message)
        body.b_varchar('sqlserver-stand-in')
        body.b_varchar('')
        body.add('i', 1)
        self.add('BH', 0xAA, len(body.data))
        self.data += body.data

    def result_set(self, columns, rows):
        """columns: [(name, sql type)]; rows: lists of Python values."""
        self.add('BH', 0x81, len(columns))
        for name, sql_type in columns:
            tds, length, _ = SQL_TYPES[base_type(sql_type)]
            self.add('IH', 0, 0x0001)
            if tds in (NVARCHAR, BIGVARBINARY):
                self.add('BH', tds, length)
                if tds == NVARCHAR:
                    self.data += COLLATION
            else:
                self.add('BB', tds, length)
            self.b_varchar(name)
        for row in rows:
            self.add('B', 0xD1)
            for (name, sql_type), value in zip(columns, row):
                self.value(base_type(sql_type), value)

    def value(self, sql_type, value):
        tds, length, _ = SQL_TYPES[sql_type]
        if tds in (NVARCHAR, BIGVARBINARY):
            if value is None:
                self.add('H', 0xFFFF)
                return
            data = str(value).encode('utf-16-le') if tds == NVARCHAR else bytes(value)
            self.add('H', len(data))
            self.data += data
            return
        if value is None:
            self.add('B', 0)
        elif tds == INTN:
            self.add('B' + {2: 'h', 4: 'i', 8: 'q'}[length], length, int(value))
        elif tds == BITN:
            self.add('BB', 1, 1 if value else 0)
        elif tds == GUIDN:
            self.add('B', 16)
            self.data += uuid.UUID(str(value)).bytes_le
        elif tds == DATETIMN:
            moment = value if isinstance(value, datetime.datetime) else datetime.datetime.fromisoformat(str(value))
            days = (moment.date() - EPOCH.date()).days
            midnight = datetime.datetime.combine(moment.date(), datetime.time())
            ticks = round((moment - midnight).total_seconds() * 300)
            self.add('BiI', 8, days, ticks)


class Reader:
    """Reads a client message."""

    def __init__(self, data):
        self.data = data
        self.pos = 0

    def take(self, fmt):
        values = struct.unpack_from('<' + fmt, self.data, self.pos)
        self.pos += struct.calcsize('<' + fmt)
        return values[0] if len(values) == 1 else values

    def raw(self, n):
        chunk = bytes(self.data[self.pos:self.pos + n])
        self.pos += n
        return chunk

    def text(self, chars):
        return self.raw(chars * 2).decode('utf-16-le')

    def skip_all_headers(self):
        total = self.take('I')
        self.pos += total - 4

    def at_end(self):
        return self.pos >= len(self.data)

    def plp(self):
        total = self.take('Q')
        if total == 0xFFFFFFFFFFFFFFFF:
            return None
        chunks = bytearray()
        while True:
            size = self.take('I')
            if size == 0:
                return bytes(chunks)
            chunks += self.raw(size)

    def parameter(self):
        """One RPC parameter: (name, value)."""
        name = self.text(self.take('B'))
        self.take('B')
        tds = self.take('B')
        if tds in (INTN, BITN, GUIDN, DATETIMN):
            self.take('B')
            size = self.take('B')
            if size == 0:
                return name, None
            data = self.raw(size)
            if tds == INTN:
                return name, int.from_bytes(data, 'little', signed=True)
            if tds == BITN:
                return name, data[0] != 0
            if tds == GUIDN:
                return name, str(uuid.UUID(bytes_le=data))
            days, ticks = struct.unpack('<iI', data)
            moment = EPOCH + datetime.timedelta(days=days, milliseconds=round(ticks * 10 / 3))
            return name, moment.isoformat(sep=' ', timespec='milliseconds')
        if tds in (NVARCHAR, BIGVARBINARY):
            max_length = self.take('H')
            if tds != BIGVARBINARY:
                self.raw(5)
            if max_length == 0xFFFF:
                data = self.plp()
            else:
                size = self.take('H')
                data = None if size == 0xFFFF else self.raw(size)
        elif tds == NTEXT:
            self.take('I')
            self.raw(5)
            size = self.take('i')
            data = None if size == -1 else self.raw(size)
        else:
            raise SqlError(8016, 'The incoming RPC has a parameter of an unsupported type 0x%02X.' % tds)
        if data is None or tds == BIGVARBINARY:
            return name, data
        return name, data.decode('utf-16-le')


class Handler(socketserver.BaseRequestHandler):

    def setup(self):
        self.db = sqlite3.connect(DATABASE, uri=True, isolation_level=None, timeout=10)
        self.trancount = 0

    def finish(self):
        self.db.close()

    def receive(self):
        """One whole client message: (type, status of its first packet, payload), or None."""
        payload, first_status, kind = bytearray(), None, None
        while True:
            header = self.read_exactly(8)
            if header is None:
                return None
            kind, status, length = header[0], header[1], struct.unpack('>H', header[2:4])[0]
            if first_status is None:
                first_status = status
            body = self.read_exactly(length - 8)
            if body is None:
                return None
            payload += body
            if status & STATUS_EOM:
                return kind, first_status, payload

    def read_exactly(self, n):
        data = bytearray()
        while len(data) < n:
            chunk = self.request.recv(n - len(data))
            if not chunk:
                return None
            data += chunk
        return data

    def send(self, data, kind=TABULAR_RESULT):
        data = bytes(data)
        chunk_size = PACKET_SIZE - 8
        for start in range(0, max(len(data), 1), chunk_size):
            chunk = data[start:start + chunk_size]
            last = start + chunk_size >= len(data)
            header = struct.pack('>BBHHBB', kind, STATUS_EOM if last else 0, len(chunk) + 8, 0, 1, 0)
            self.request.sendall(header + chunk)

    def handle(self):
        while True:
            message = self.receive()
            if message is None:
                return
            kind, status, payload = message
            if status & STATUS_RESET:
                self.rollback_all()
            if kind == PRELOGIN:
                self.send(self.prelogin())
            elif kind == LOGIN7:
                self.send(self.login())
            elif kind == ATTENTION:
                out = Writer()
                out.done(DONE, DONE_ATTN)
                self.send(out.data)
            else:
                out = Writer()
                try:
                    if kind == SQL_BATCH:
                        reader = Reader(payload)
                        reader.skip_all_headers()
                        self.batch(reader.text((len(payload) - reader.pos) // 2), out)
                    elif kind == RPC:
                        self.rpc(Reader(payload), out)
                    else:
                        raise SqlError(4002, 'The incoming message type 0x%02X is not supported.' % kind)
                except Exception as e:
                    out.error(getattr(e, 'number', 50000), str(e))
                    out.done(DONEPROC if kind == RPC else DONE, DONE_ERROR)
                self.send(out.data)

    @staticmethod
    def prelogin():
        options = [(0x00, bytes([13, 0, 0x0F, 0xA0, 0, 0])), (0x01, bytes([2])), (0x02, bytes([0])),
                   (0x03, b''), (0x04, bytes([0]))]
        offset = len(options) * 5 + 1
        table, data = bytearray(), bytearray()
        for token, value in options:
            table += struct.pack('>BHH', token, offset + len(data), len(value))
            data += value
        return table + bytes([0xFF]) + data

    @staticmethod
    def login():
        out = Writer()
        out.envchange(1, 'master', '')
        out.envchange(7, COLLATION, b'')
        out.envchange(4, str(PACKET_SIZE), str(PACKET_SIZE))
        ack = Writer()
        ack.add('B', 1)
        ack.data += bytes([0x74, 0x00, 0x00, 0x04])
        ack.b_varchar('Microsoft SQL Server')
        ack.data += bytes([13, 0, 0x0F, 0xA0])
        out.add('BH', 0xAD, len(ack.data))
        out.data += ack.data
        out.done(DONE, 0)
        return out.data

    # Transactions ---------------------------------------------------------------------------

    def rollback_all(self):
        if self.trancount:
            self.db.execute('ROLLBACK')
            self.trancount = 0

    def batch(self, text, out):
        """The transaction statements: begin, save, commit and rollback of a named transaction,
        and the @@trancount guard."""
        words = re.findall(r'@@\w+|[\w]+|>|<|=', text.lower())
        self.statements(words, out)
        out.done(DONE, 0)

    def statements(self, words, out):
        while words:
            word = words.pop(0)
            if word in ('begin', 'save', 'commit', 'rollback') and words and words[0] in ('tran', 'transaction'):
                words.pop(0)
                name = words.pop(0) if words and words[0] not in ('begin', 'save', 'commit', 'rollback', 'end') else ''
                self.transaction(word, name)
            elif word == 'if' and words[:4] == ['@@trancount', '>', '0', 'begin']:
                del words[:4]
                block = words[:words.index('end')]
                del words[:len(block) + 1]
                if self.trancount > 0:
                    self.statements(block, out)
            else:
                raise SqlError(102, "Incorrect syntax near '%s'." % word)

    def transaction(self, verb, name):
        if verb == 'begin':
            if self.trancount == 0:
                self.db.execute('BEGIN')
            self.trancount += 1
        elif self.trancount == 0:
            if verb == 'save':
                raise SqlError(628, 'Cannot issue SAVE TRANSACTION when there is no BEGIN TRANSACTION.')
            if verb == 'commit':
                raise SqlError(3902, 'The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.')
            raise SqlError(3903, 'The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.')
        elif verb == 'save':
            self.db.execute('SAVEPOINT "%s"' % name)
        elif verb == 'commit':
            self.trancount -= 1
            if self.trancount == 0:
                self.db.execute('COMMIT')
        else:
            try:
                self.db.execute('ROLLBACK TO "%s"' % name)
            except sqlite3.OperationalError:
                self.rollback_all()

    # Remote procedure calls -----------------------------------------------------------------

    def rpc(self, reader, out):
        reader.skip_all_headers()
        length = reader.take('H')
        name = 'sp_executesql' if length == 0xFFFF and reader.take('H') == SP_EXECUTESQL else (
            None if length == 0xFFFF else reader.text(length))
        reader.take('H')
        parameters = []
        while not reader.at_end():
            parameters.append(reader.parameter())
        if name is None:
            raise SqlError(2812, 'Could not find the requested system procedure.')
        procedure = name.split('.')[-1].strip('[]').lower()
        if procedure == 'sp_executesql':
            values = dict((n.lstrip('@'), v) for n, v in parameters[2:])
            self.execute(parameters[0][1], values, out)
        elif procedure == 'sp_procedure_params_100_managed':
            self.procedure_parameters(dict(parameters).get('@procedure_name', ''), out)
        elif procedure in self.server.schema.procedures:
            declared, selects = self.server.schema.procedures[procedure]
            values = dict((n.lstrip('@'), v) for n, v in parameters)
            for select in selects:
                self.execute(select, dict((p, values.get(p)) for p, _ in declared), out)
        else:
            raise SqlError(2812, "Could not find stored procedure '%s'." % name)
        out.add('Bi', 0x79, 0)
        out.done(DONEPROC, 0)

    def procedure_parameters(self, procedure, out):
        """The rows DeriveParameters reads: @RETURN_VALUE first, then the declared parameters."""
        entry = self.server.schema.procedures.get(procedure.split('.')[-1].strip('[]').lower())
        rows = []
        if entry:
            rows.append(['@RETURN_VALUE', 4, SQL_TYPES['int'][2], None, 10, 0])
            for name, declared in entry[0]:
                size = re.search(r'\(\s*(\w+)\s*\)', declared)
                length = (0 if size.group(1).lower() == 'max' else int(size.group(1))) if size else None
                rows.append(['@' + name, 1, SQL_TYPES[base_type(declared)][2], length, 0, 0])
        out.result_set([('PARAMETER_NAME', 'nvarchar'), ('PARAMETER_TYPE', 'smallint'),
                        ('MANAGED_DATA_TYPE', 'smallint'), ('CHARACTER_MAXIMUM_LENGTH', 'int'),
                        ('NUMERIC_PRECISION', 'smallint'), ('NUMERIC_SCALE', 'smallint')], rows)
        out.done(DONEINPROC, DONE_MORE | DONE_COUNT, len(rows))

    def execute(self, statement, values, out):
        """Runs one statement on SQLite; a SELECT answers with a result set typed from the
        schema's columns, or from its values where the schema does not name the column."""
        cursor = self.db.execute(statement, values)
        if cursor.description is None:
            out.done(DONEINPROC, DONE_MORE | DONE_COUNT, max(cursor.rowcount, 0))
            return
        rows = cursor.fetchall()
        columns = []
        for i, description in enumerate(cursor.description):
            declared = self.server.schema.column_type(statement, description[0])
            if declared is None:
                sample = next((row[i] for row in rows if row[i] is not None), None)
                declared = ('bigint' if isinstance(sample, int) and abs(sample) > 0x7FFFFFFF else 'int'
                            if isinstance(sample, int) else 'varbinary' if isinstance(sample, bytes) else 'nvarchar')
            columns.append((description[0], declared))
        out.result_set(columns, rows)
        out.done(DONEINPROC, DONE_MORE | DONE_COUNT, len(rows))


class Server(socketserver.ThreadingTCPServer):
    daemon_threads = True
    allow_reuse_address = True


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument('--port', type=int, required=True)
    parser.add_argument('--schema', required=True)
    args = parser.parse_args()
    schema = Schema(args.schema)
    database = sqlite3.connect(DATABASE, uri=True)
    for statement in schema.create_tables:
        database.execute(statement)
    database.commit()
    server = Server(('127.0.0.1', args.port), Handler)
    server.schema = schema
    print('listening on 127.0.0.1:%d' % args.port, flush=True)
    server.serve_forever()

if __name__ == '__main__':
    sys.exit(main())
