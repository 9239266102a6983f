// Replacement for the company's SQL Server (not the real one): a TDS 7.4 listener on 127.0.0.1
// that speaks the part of the protocol System.Data.SqlClient uses (PRELOGIN without encryption,
// LOGIN7, SQL batches, RPC sp_executesql, transaction manager requests, attention, pooled-session
// reset) and runs the statements on SQLite (Storage.cs) after rewriting them (TSql.cs).
// Any login and password are accepted; Initial Catalog picks (and on first use creates) the catalog.
// Not supported: encryption/TLS, integrated security, MARS, stored procedures other than
// sp_executesql (others answer "Could not find stored procedure"), Prepare (sp_prepexec),
// output parameters, parameters other than nvarchar, savepoints, bulk copy, distributed
// transactions, interrupting a running statement on attention (it is acknowledged after the
// statement ends), T-SQL control flow (DECLARE, IF, EXEC, USE, BEGIN/COMMIT TRAN, temp tables).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// Accepts loopback connections on one thread and gives each connection its own session thread,
    /// with a spid counted up from 51. A session reads whole multi-packet messages and answers each
    /// by its packet type with one reply token stream, split into packets of the negotiated size.
    /// Any open transaction stays on a connection the session holds until commit, rollback, reset
    /// or disconnect. Stop closes every session socket so that blocked reads fail, then waits up to
    /// two seconds per thread.
    /// </summary>
    public sealed class TdsServer : IDisposable
    {
        readonly Storage storage;
        TcpListener listener;
        Thread acceptThread;
        readonly ConcurrentDictionary<int, Session> sessions = new ConcurrentDictionary<int, Session>();
        readonly ConcurrentDictionary<int, Thread> threads = new ConcurrentDictionary<int, Thread>();
        int nextSpid = 50;
        volatile bool stopping;
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS

        /// <summary>Log line sink (connections, errors); null for silence.</summary>
        public Action<string> Log { get; set; }

        public TdsServer(string dataFolder) { storage = new Storage(dataFolder); }

        public string DataFolder => storage.Folder;

        /// <summary>Loads a sample or seed file (sections "-- catalog: NAME").</summary>
        public void Load(string sqlFile) => storage.Load(sqlFile);

        /// <summary>Starts listening on 127.0.0.1:port (0: any free port) and returns the port.</summary>
        public int Start(int port)
        {
            stopping = false;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start(200);
            int actual = ((IPEndPoint)listener.LocalEndpoint).Port;
            acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "tds-accept-" + actual };
            acceptThread.Start();
            return actual;
        }

        public void Stop()
        {
            stopping = true;
            try { listener?.Stop(); } catch (Exception) { }
            foreach (var s in sessions.Values) s.Close();
            acceptThread?.Join(2000);
            foreach (var t in threads.Values) t.Join(2000);
            storage.ClearPools();
        }

        public void Dispose() => Stop();

        void AcceptLoop()
        {
            while (!stopping)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { if (stopping) return; continue; }
                int spid = Interlocked.Increment(ref nextSpid);
                var s = new Session(this, client, spid);
                sessions[spid] = s;
                var t = new Thread(() => { try { s.Run(); } finally { sessions.TryRemove(spid, out _); threads.TryRemove(spid, out _); } })
                { IsBackground = true, Name = "tds-session-" + spid };
                threads[spid] = t;
                t.Start();
            }
        }

        // =====================================================================================
        sealed class Session
        {
            // packet types
            const byte PT_BATCH = 1, PT_RPC = 3, PT_REPLY = 4, PT_ATTENTION = 6, PT_TM = 14, PT_LOGIN7 = 16, PT_PRELOGIN = 18;
            // DONE status bits
            const ushort DONE_FINAL = 0, DONE_MORE = 1, DONE_ERROR = 2, DONE_COUNT = 0x10, DONE_ATTN = 0x20;

            readonly TdsServer server;
            readonly TcpClient client;
            readonly NetworkStream net;
            readonly int spid;
            int packetSize = 4096;
            string catalog;
            SqliteConnection txConn;     // open while a transaction is active
            SqliteTransaction tx;
            long txId, txCounter;

            public Session(TdsServer server, TcpClient client, int spid)
            {
                this.server = server; this.client = client; this.spid = spid;
                client.NoDelay = true;
                net = client.GetStream();
            }

            public void Close()
            {
                try { client.Close(); } catch (Exception) { }
            }

            public void Run()
            {
                try
                {
                    while (true)
                    {
                        var msg = ReadMessage();
                        if (msg == null) break;
                        var (type, status, payload) = msg.Value;
                        if ((status & 0x08) != 0) ResetSession(keepTransaction: (status & 0x10) != 0);
                        switch (type)
                        {
                            case PT_PRELOGIN: Send(PreLoginReply()); break;
                            case PT_LOGIN7: if (!Login(payload)) return; break;
                            case PT_BATCH: Batch(payload); break;
                            case PT_RPC: Rpc(payload); break;
                            case PT_TM: TransactionRequest(payload); break;
                            case PT_ATTENTION: { var w = new TokenWriter(); w.Done(0xFD, DONE_ATTN, 0, 0); Send(w); break; }
                            default: { var w = new TokenWriter(); w.Error(4002, "The incoming tabular data stream (TDS) protocol stream is incorrect. Packet type " + type + " is not supported.", 16); w.Done(0xFD, DONE_ERROR, 0, 0); Send(w); break; }
                        }
                    }
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
                catch (SocketException) { }
                catch (Exception e) { server.Log?.Invoke("session " + spid + ": " + e); }
                finally
                {
                    EndTransaction(commit: false);
                    Close();
                }
            }

            // ------------------------------------------------------------ packets

            (byte, byte, byte[])? ReadMessage()
            {
                var body = new MemoryStream();
                byte type = 0, firstStatus = 0;
                bool first = true;
                var header = new byte[8];
                while (true)
                {
                    if (!ReadExactly(header, 8)) return null;
                    int len = (header[2] << 8) | header[3];
                    if (len < 8) throw new IOException("bad packet length");
                    var data = new byte[len - 8];
                    if (!ReadExactly(data, data.Length)) return null;
                    if (first) { type = header[0]; firstStatus = header[1]; first = false; }
                    else if (header[0] == PT_ATTENTION) { body.SetLength(0); type = PT_ATTENTION; }
                    body.Write(data, 0, data.Length);
                    if ((header[1] & 0x01) != 0) return (type, firstStatus, body.ToArray());
                }
            }

            bool ReadExactly(byte[] buf, int count)
            {
                int got = 0;
                while (got < count)
                {
                    int n = net.Read(buf, got, count - got);
                    if (n <= 0) return false;
                    got += n;
                }
                return true;
            }

            void Send(TokenWriter w) => Send(w.ToArray());

            void Send(byte[] data)
            {
                int max = packetSize - 8, offset = 0;
                byte packetId = 1;
                var buf = new MemoryStream();
                do
                {
                    int n = Math.Min(max, data.Length - offset);
                    bool last = offset + n >= data.Length;
                    int len = n + 8;
                    buf.WriteByte(PT_REPLY);
                    buf.WriteByte((byte)(last ? 1 : 0));
                    buf.WriteByte((byte)(len >> 8)); buf.WriteByte((byte)len);
                    buf.WriteByte((byte)(spid >> 8)); buf.WriteByte((byte)spid);
                    buf.WriteByte(packetId++); buf.WriteByte(0);
                    buf.Write(data, offset, n);
                    offset += n;
                } while (offset < data.Length);
                net.Write(buf.GetBuffer(), 0, (int)buf.Length);
                net.Flush();
            }

            // ------------------------------------------------------------ PRELOGIN, LOGIN7

            static byte[] PreLoginReply()
            {
                // options: VERSION, ENCRYPTION (NOT_SUP), INSTOPT, THREADID, MARS
                var opts = new (byte token, byte[] data)[]
                {
                    (0, new byte[] { 16, 0, 0x10, 0x00, 0, 0 }),
                    (1, new byte[] { 2 }),
                    (2, new byte[] { 0 }),
                    (3, new byte[0]),
                    (4, new byte[] { 0 }),
                };
                var ms = new MemoryStream();
                int offset = opts.Length * 5 + 1;
                foreach (var o in opts)
                {
                    ms.WriteByte(o.token);
                    ms.WriteByte((byte)(offset >> 8)); ms.WriteByte((byte)offset);
                    ms.WriteByte((byte)(o.data.Length >> 8)); ms.WriteByte((byte)o.data.Length);
                    offset += o.data.Length;
                }
                ms.WriteByte(0xFF);
                foreach (var o in opts) ms.Write(o.data, 0, o.data.Length);
                return ms.ToArray();
            }

            bool Login(byte[] p)
            {
                // The password field is never read, so every login succeeds whatever its
                // credentials, whereas SQL Server checks them and answers error 18456 when they
                // are wrong.
                int requested = BitConverter.ToInt32(p, 8);
                string Field(int at)
                {
                    int off = BitConverter.ToUInt16(p, at), len = BitConverter.ToUInt16(p, at + 2);
                    return len == 0 ? "" : Encoding.Unicode.GetString(p, off, len * 2);
                }
                string user = Field(40), db = Field(68);
                if (db.Length == 0) db = "master";
                var w = new TokenWriter();
                try
                {
                    // SQL Server refuses a login whose Initial Catalog does not exist, but here an
                    // unknown name is created on the spot, so a misspelt name gives a fresh empty
                    // catalog instead of a failure.
                    server.storage.PathOf(db); // creates the catalog on first use
                }
                catch (Exception e)
                {
                    var t = Storage.ToTds(e);
                    w.Error(t.Number, t.Message, 14);
                    w.Error(18456, "Login failed for user '" + user + "'.", 14);
                    w.Done(0xFD, DONE_ERROR, 0, 0);
                    Send(w);
                    return false;
                }
                catalog = db;
                w.EnvChange(1, db, "master");
                w.EnvChangeBytes(7, Collation, new byte[0]);
                w.EnvChange(2, "us_english", "");
                w.LoginAck();
                int size = requested <= 0 ? 4096 : Math.Clamp(requested, 512, 32767);
                w.EnvChange(4, size.ToString(), "4096");
                w.Done(0xFD, DONE_FINAL, 0, 0);
                Send(w);
                packetSize = size;
                return true;
            }

            void ResetSession(bool keepTransaction)
            {
                // In SQL Server the reset flag also restores SET options, drops temporary tables
                // and clears other session state; here a reset only rolls back an open
                // transaction, and does nothing when the keep-transaction bit is set as well.
                if (!keepTransaction) EndTransaction(commit: false);
            }

            // ------------------------------------------------------------ requests

            static int SkipAllHeaders(byte[] p)
            {
                if (p.Length < 4) return 0;
                int total = BitConverter.ToInt32(p, 0);
                return total >= 4 && total <= p.Length ? total : 0;
            }

            void Batch(byte[] p)
            {
                int start = SkipAllHeaders(p);
                string sql = Encoding.Unicode.GetString(p, start, p.Length - start);
                var w = new TokenWriter();
                Execute(sql, null, w, inProc: false);
                Send(w);
            }

            void Rpc(byte[] p)
            {
                var r = new Reader(p, SkipAllHeaders(p));
                var w = new TokenWriter();
                while (r.More)
                {
                    string proc;
                    int nameLen = r.UShort();
                    if (nameLen == 0xFFFF) { int id = r.UShort(); proc = id < ProcNames.Length ? ProcNames[id] : "#" + id; }
                    else proc = r.Chars(nameLen);
                    r.UShort(); // option flags
                    var args = new List<KeyValuePair<string, object>>();
                    while (r.More && r.Peek() != 0x80 && r.Peek() != 0xFF && r.Peek() != 0xFE)
                    {
                        string name = r.Chars(r.Byte());
                        r.Byte(); // status flags; output parameters are not supported
                        object value;
                        try { value = r.TypedValue(); }
                        catch (NotSupportedException e)
                        {
                            w.Error(8016, e.Message, 16); w.Done(0xFE, DONE_ERROR, 0, 0); Send(w); return;
                        }
                        args.Add(new KeyValuePair<string, object>(name, value));
                    }
                    bool moreRpcs = r.More;
                    if (moreRpcs) r.Byte();
                    string pn = proc.StartsWith("sys.", StringComparison.OrdinalIgnoreCase) ? proc.Substring(4) : proc;
                    bool isExec = string.Equals(pn, "sp_executesql", StringComparison.OrdinalIgnoreCase) && args.Count >= 1 && args[0].Value is string;
                    if (isExec && args[0].Value is string stmt)
                    {
                        var parms = new List<KeyValuePair<string, object>>();
                        // The declaration list in the second argument is never read, so its types
                        // are not applied and a malformed or mismatched list raises no error,
                        // though SQL Server would reject it.
                        for (int i = 2; i < args.Count; i++)
                            parms.Add(new KeyValuePair<string, object>(args[i].Key.StartsWith("@") ? args[i].Key : "@" + args[i].Key, TSql.NormalizeText((string)args[i].Value)));
                        bool ok = Execute(stmt, parms, w, inProc: true);
                        if (ok) w.ReturnStatus(0);
                        w.Done(0xFE, (ushort)((ok ? 0 : DONE_ERROR) | (moreRpcs ? DONE_MORE : 0)), 0, 0);
                    }
                    else
                    {
                        w.Error(2812, "Could not find stored procedure '" + proc + "'.", 16);
                        w.Done(0xFE, (ushort)(DONE_ERROR | (moreRpcs ? DONE_MORE : 0)), 0, 0);
                    }
                }
                Send(w);
            }

            static readonly string[] ProcNames =
            {
                "#0", "sp_cursor", "sp_cursoropen", "sp_cursorprepare", "sp_cursorexecute", "sp_cursorprepexec", "sp_cursorunprepare", "sp_cursorfetch",
                "sp_cursoroption", "sp_cursorclose", "sp_executesql", "sp_prepare", "sp_execute", "sp_prepexec", "sp_prepexecrpc", "sp_unprepare",
            };

            /// <summary>Runs a batch; writes result sets and DONE/DONEINPROC tokens. In a batch the last
            /// DONE is final; inside an RPC the caller writes DONEPROC. Returns false on error.</summary>
            bool Execute(string sql, List<KeyValuePair<string, object>> parms, TokenWriter w, bool inProc)
            {
                byte doneToken = inProc ? (byte)0xFF : (byte)0xFD;
                SqliteConnection conn = null;
                bool ownConn = false;
                int written = 0;
                try
                {
                    var names = new List<string>();
                    if (parms != null) foreach (var kv in parms) names.Add(kv.Key);
                    foreach (string stmt in TSql.Translate(sql, names).Statements)
                    {
                        if (conn == null)
                        {
                            if (tx != null) conn = txConn;
                            else { conn = server.storage.Open(catalog); ownConn = true; }
                        }
                        var res = Storage.Run(conn, stmt, parms, conn == txConn ? tx : null);
                        if (res.Names != null) w.Results(res);
                        bool count = res.Count >= 0 && res.CurCmd != 0;
                        w.Done(doneToken, (ushort)(DONE_MORE | (count ? DONE_COUNT : 0)), res.CurCmd, count ? res.Count : 0);
                        written++;
                    }
                    if (!inProc)
                    {
                        if (written == 0) w.Done(0xFD, DONE_FINAL, 0, 0);
                        else w.ClearLastDoneMore();
                    }
                    return true;
                }
                catch (Exception e)
                {
                    // The first failing statement ends the rest of the batch, and results already
                    // written stay in the reply. SQL Server instead ends only the statement for
                    // many errors, such as a constraint violation, and runs the remaining
                    // statements unless XACT_ABORT is on.
                    var t = Storage.ToTds(e);
                    if (!(e is TdsException) && !(e is SqliteException)) server.Log?.Invoke("session " + spid + ": " + e);
                    w.Error(t.Number, t.Message, t.Class);
                    if (!inProc) w.Done(0xFD, DONE_ERROR, 0, 0);
                    return false;
                }
                finally
                {
                    if (ownConn && conn != null) conn.Dispose();
                }
            }

            // ------------------------------------------------------------ transactions

            void TransactionRequest(byte[] p)
            {
                var r = new Reader(p, SkipAllHeaders(p));
                int request = r.UShort();
                var w = new TokenWriter();
                try
                {
                    switch (request)
                    {
                        case 5: // TM_BEGIN_XACT
                            // The isolation level byte and the transaction name are read and
                            // dropped, so every transaction runs as a SQLite immediate transaction
                            // whatever level the client asked for, unlike SQL Server, which
                            // applies the requested level.
                            r.Byte(); r.Chars(r.Byte());
                            Begin(w);
                            break;
                        case 7: // TM_COMMIT_XACT
                        case 8: // TM_ROLLBACK_XACT
                        {
                            r.Chars(r.Byte());
                            bool beginNew = r.More && (r.Byte() & 1) != 0;
                            if (tx == null)
                                throw new TdsException(request == 7 ? 3902 : 3903, request == 7
                                    ? "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION."
                                    : "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
                            long old = txId;
                            EndTransaction(commit: request == 7);
                            w.EnvChangeBytes((byte)(request == 7 ? 9 : 10), new byte[0], BitConverter.GetBytes(old));
                            if (beginNew) Begin(w);
                            break;
                        }
                        default:
                            throw new TdsException(8525, "Distributed transactions are not supported by this server.");
                    }
                    w.Done(0xFD, DONE_FINAL, 0, 0);
                }
                catch (Exception e)
                {
                    var t = Storage.ToTds(e);
                    w.Error(t.Number, t.Message, t.Class);
                    w.Done(0xFD, DONE_ERROR, 0, 0);
                }
                Send(w);
            }

            void Begin(TokenWriter w)
            {
                if (tx != null) throw new TdsException(3902, "A transaction is already active on this session.");
                var c = server.storage.Open(catalog);
                try { tx = c.BeginTransaction(deferred: false); } // BEGIN IMMEDIATE: writers wait for each other, as row locks would make them
                catch (Exception) { c.Dispose(); throw; }
                txConn = c;
                txId = ((long)spid << 32) | (uint)++txCounter;
                w.EnvChangeBytes(8, BitConverter.GetBytes(txId), new byte[0]);
            }

            void EndTransaction(bool commit)
            {
                if (tx == null) return;
                try { if (commit) tx.Commit(); else tx.Rollback(); }
                catch (Exception) when (!commit) { }
                finally
                {
                    tx.Dispose(); tx = null;
                    txConn.Dispose(); txConn = null;
                }
            }
        }

        // =====================================================================================
        /// <summary>Reads the client's request: little-endian numbers, UCS-2 text, typed RPC values.</summary>
        sealed class Reader
        {
            readonly byte[] p;
            int pos;
            public Reader(byte[] p, int pos) { this.p = p; this.pos = pos; }
            public bool More => pos < p.Length;
            public byte Peek() => p[pos];
            public byte Byte() => p[pos++];
            public int UShort() { int v = BitConverter.ToUInt16(p, pos); pos += 2; return v; }
            public int Int() { int v = BitConverter.ToInt32(p, pos); pos += 4; return v; }
            public long Long() { long v = BitConverter.ToInt64(p, pos); pos += 8; return v; }
            public byte[] Bytes(int n) { var b = new byte[n]; Buffer.BlockCopy(p, pos, b, 0, n); pos += n; return b; }
            public string Chars(int n) { string s = Encoding.Unicode.GetString(p, pos, n * 2); pos += n * 2; return s; }

            byte[] Plp()
            {
                ulong total = (ulong)Long();
                if (total == ulong.MaxValue) return null;
                var ms = new MemoryStream();
                while (true)
                {
                    int chunk = Int();
                    if (chunk == 0) break;
                    ms.Write(p, pos, chunk); pos += chunk;
                }
                return ms.ToArray();
            }

            /// <summary>TYPE_INFO followed by the value: nvarchar, as the app's values all are.</summary>
            public object TypedValue()
            {
                byte t = Byte();
                switch (t)
                {
                    case 0xE7:
                    {
                        int max = UShort();
                        Bytes(5); // collation
                        byte[] data;
                        if (max == 0xFFFF) data = Plp();
                        else { int len = UShort(); data = len == 0xFFFF ? null : Bytes(len); }
                        return data == null ? null : Encoding.Unicode.GetString(data);
                    }
                    default:
                        throw new NotSupportedException("Parameter type 0x" + t.ToString("X2") + " is not supported by this server.");
                }
            }
        }

        // =====================================================================================
        /// <summary>Builds the token stream of one reply.</summary>
        sealed class TokenWriter
        {
            readonly MemoryStream ms = new MemoryStream();
            int lastDone = -1;

            public byte[] ToArray() => ms.ToArray();
            void B(byte v) => ms.WriteByte(v);
            void U16(int v) { B((byte)v); B((byte)(v >> 8)); }
            void I32(int v) => ms.Write(BitConverter.GetBytes(v), 0, 4);
            void I64(long v) => ms.Write(BitConverter.GetBytes(v), 0, 8);
            void Raw(byte[] b) => ms.Write(b, 0, b.Length);
            void BVarChar(string s) { if (s.Length > 255) s = s.Substring(0, 255); B((byte)s.Length); Raw(Encoding.Unicode.GetBytes(s)); }

            public void EnvChange(byte type, string newValue, string oldValue)
            {
                B(0xE3);
                U16(1 + 1 + newValue.Length * 2 + 1 + oldValue.Length * 2);
                B(type); BVarChar(newValue); BVarChar(oldValue);
            }

            public void EnvChangeBytes(byte type, byte[] newValue, byte[] oldValue)
            {
                B(0xE3);
                U16(1 + 1 + newValue.Length + 1 + oldValue.Length);
                B(type); B((byte)newValue.Length); Raw(newValue); B((byte)oldValue.Length); Raw(oldValue);
            }

            public void LoginAck()
            {
                const string prog = "SQL Server stand-in";
                B(0xAD);
                U16(1 + 4 + 1 + prog.Length * 2 + 4);
                B(1);                                   // interface: T-SQL
                Raw(new byte[] { 0x74, 0x00, 0x00, 0x04 }); // TDS 7.4
                BVarChar(prog);
                Raw(new byte[] { 16, 0, 0x10, 0x00 });   // version 16.0.4096
            }

            public void Error(int number, string message, byte cls)
            {
                const string srv = "STANDIN";
                if (message.Length > 4000) message = message.Substring(0, 4000);
                B(0xAA);
                U16(4 + 1 + 1 + 2 + message.Length * 2 + 1 + srv.Length * 2 + 1 + 4);
                // Every error carries state 1 and, below, line number 1, whereas SQL Server
                // reports the state that was raised and the line of the failing statement within
                // the batch.
                I32(number); B(1); B(cls);
                U16(message.Length); Raw(Encoding.Unicode.GetBytes(message));
                BVarChar(srv); BVarChar("");
                I32(1);
            }

            public void ReturnStatus(int value) { B(0x79); I32(value); }

            public void Done(byte token, ushort status, ushort curCmd, long count)
            {
                lastDone = (int)ms.Position;
                B(token); U16(status); U16(curCmd); I64(count);
            }

            /// <summary>Makes the last DONE written the final one of the reply.</summary>
            public void ClearLastDoneMore()
            {
                if (lastDone < 0) return;
                var buf = ms.GetBuffer();
                buf[lastDone + 1] = (byte)(buf[lastDone + 1] & ~1);
            }

            public void Results(StatementResult r)
            {
                int n = r.Names.Length;
                var big = new bool[n];
                for (int c = 0; c < n; c++)
                {
                    if (r.Types[c] == ColType.NVarChar)
                        foreach (var row in r.Rows) { if (row[c] != null && Storage.Coerce(row[c], ColType.NVarChar) is string s && s.Length > 4000) { big[c] = true; break; } }
                    if (r.Types[c] == ColType.VarBinary)
                        foreach (var row in r.Rows) { if (row[c] is byte[] b && b.Length > 8000) { big[c] = true; break; } }
                }
                B(0x81); U16(n);
                for (int c = 0; c < n; c++)
                {
                    // Every column is described as nullable with no user type and the one fixed
                    // collation, and text or binary columns as 8000-byte or max types chosen by
                    // the data in the rows, whereas SQL Server describes the declared type, length
                    // and nullability of the source column.
                    I32(0);      // user type
                    U16(0x0001); // nullable
                    switch (r.Types[c])
                    {
                        case ColType.Int: B(0x26); B(4); break;
                        case ColType.BigInt: B(0x26); B(8); break;
                        case ColType.Float: B(0x6D); B(8); break;
                        case ColType.Bit: B(0x68); B(1); break;
                        case ColType.DateTime: B(0x6F); B(8); break;
                        case ColType.NVarChar: B(0xE7); U16(big[c] ? 0xFFFF : 8000); Raw(Collation); break;
                        case ColType.VarBinary: B(0xA5); U16(big[c] ? 0xFFFF : 8000); break;
                    }
                    BVarChar(r.Names[c] ?? "");
                }
                foreach (var row in r.Rows)
                {
                    B(0xD1);
                    for (int c = 0; c < n; c++)
                    {
                        object v = Storage.Coerce(row[c], r.Types[c]);
                        switch (r.Types[c])
                        {
                            case ColType.Int: if (v == null) B(0); else { B(4); I32((int)v); } break;
                            case ColType.BigInt: if (v == null) B(0); else { B(8); I64((long)v); } break;
                            case ColType.Float: if (v == null) B(0); else { B(8); Raw(BitConverter.GetBytes((double)v)); } break;
                            case ColType.Bit: if (v == null) B(0); else { B(1); B((byte)((bool)v ? 1 : 0)); } break;
                            case ColType.DateTime:
                                if (v == null) B(0);
                                else
                                {
                                    var d = (DateTime)v;
                                    B(8); I32((d.Date - new DateTime(1900, 1, 1)).Days);
                                    Raw(BitConverter.GetBytes((uint)Math.Round(d.TimeOfDay.Ticks / (TimeSpan.TicksPerMillisecond * 10 / 3.0))));
                                }
                                break;
                            case ColType.NVarChar: Var(v == null ? null : Encoding.Unicode.GetBytes((string)v), big[c]); break;
                            case ColType.VarBinary: Var((byte[])v, big[c]); break;
                        }
                    }
                }
            }

            void Var(byte[] data, bool plp)
            {
                if (!plp) { if (data == null) U16(0xFFFF); else { U16(data.Length); Raw(data); } return; }
                if (data == null) { I64(-1); return; }
                I64(data.Length);
                if (data.Length > 0) { I32(data.Length); Raw(data); }
                I32(0);
            }
        }
    }
}
