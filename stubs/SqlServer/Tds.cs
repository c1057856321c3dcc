// SqlServerStub (stand-in for SQL Server, not part of the product): the TDS side of a
// connection - packets, PRELOGIN, LOGIN7, SQL batch, RPC sp_executesql, Attention, transaction
// manager requests (SqlTransaction's begin, commit, rollback) - and the tokens
// written back (LOGINACK, ENVCHANGE, COLMETADATA, ROW, DONE, ERROR). Protocol layout: [MS-TDS];
// the reply is TDS 7.2 (SQL Server 2005), the oldest version Mono's SqlClient accepts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStub
{
    enum Wire { Int, Bit, NVarChar, NText, Image, Guid }

    sealed class Column
    {
        public string Name;
        public Wire Type;
    }

    sealed class TdsSession
    {
        readonly TcpClient client;
        readonly Stream net;
        readonly DbSession db = new DbSession();
        int packetSize = 4096;

        public TdsSession(TcpClient client)
        {
            this.client = client;
            net = client.GetStream();
        }

        public void Run()
        {
            try
            {
                byte type;
                byte[] msg;
                while ((msg = Read(out type)) != null) Handle(type, msg);
            }
            catch (Exception) { }
            finally
            {
                lock (Engine.Gate) db.Close();
                client.Close();
            }
        }

        byte[] Read(out byte type)
        {
            type = 0;
            MemoryStream ms = new MemoryStream();
            byte[] head = new byte[8];
            while (true)
            {
                if (!Fill(head, 8)) return null;
                type = head[0];
                if (ms.Length == 0 && (head[1] & 0x18) != 0) lock (Engine.Gate) db.Reset();
                int len = (head[2] << 8 | head[3]) - 8;
                byte[] body = new byte[len];
                if (!Fill(body, len)) return null;
                ms.Write(body, 0, len);
                if ((head[1] & 1) != 0) return ms.ToArray();
            }
        }

        bool Fill(byte[] buf, int len)
        {
            for (int got = 0, n; got < len; got += n)
                if ((n = net.Read(buf, got, len - got)) <= 0) return false;
            return true;
        }

        void Send(byte type, byte[] data)
        {
            int max = packetSize - 8, id = 1;
            for (int off = 0; off < data.Length || off == 0; off += max)
            {
                int n = Math.Min(max, data.Length - off);
                bool last = off + n >= data.Length;
                byte[] p = new byte[n + 8];
                p[0] = type;
                p[1] = (byte)(last ? 1 : 0);
                p[2] = (byte)((n + 8) >> 8);
                p[3] = (byte)(n + 8);
                p[6] = (byte)id++;
                Buffer.BlockCopy(data, off, p, 8, n);
                net.Write(p, 0, p.Length);
                if (last) break;
            }
            net.Flush();
        }

        void Handle(byte type, byte[] msg)
        {
            Out w = new Out(this);
            switch (type)
            {
                // The client's PRELOGIN is not read, and the same reply always goes back with
                // encryption not supported. SQL Server answers from the client's options and can
                // negotiate encryption.
                case 0x12: Send(4, PreloginReply()); return;
                case 0x10: Login(msg, w); break;
                case 0x01:
                    {
                        int skip = BitConverter.ToInt32(msg, 0);
                        string sql = Encoding.Unicode.GetString(msg, skip, msg.Length - skip);
                        lock (Engine.Gate) db.Execute(sql, null, w);
                        break;
                    }
                case 0x03: Rpc(msg, w); break;
                // Attention only gets a DONE with ATTN, because each request here has already run
                // to its end before the next packet is read. SQL Server cancels the request still
                // running.
                case 0x06: w.Done(0x20, 0, false); break;
                case 0x0E:
                    // Transaction manager request: its type follows ALL_HEADERS.
                    lock (Engine.Gate) db.Transaction(BitConverter.ToUInt16(msg, BitConverter.ToInt32(msg, 0)), w);
                    break;
                default: throw new InvalidDataException("packet type " + type);
            }
            Send(4, w.Finish());
        }

        // VERSION, ENCRYPTION = ENCRYPT_NOT_SUP, INSTOPT, THREADID, MARS, terminator.
        static byte[] PreloginReply()
        {
            byte[][] values = { new byte[] { 9, 0, 0x05, 0x77, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            MemoryStream ms = new MemoryStream();
            int off = values.Length * 5 + 1;
            for (int i = 0; i < values.Length; i++)
            {
                ms.Write(new byte[] { (byte)i, (byte)(off >> 8), (byte)off, 0, (byte)values[i].Length }, 0, 5);
                off += values[i].Length;
            }
            ms.WriteByte(0xFF);
            foreach (byte[] v in values) ms.Write(v, 0, v.Length);
            return ms.ToArray();
        }

        void Login(byte[] m, Out w)
        {
            int size = BitConverter.ToInt32(m, 8);
            if (size >= 512 && size <= 32767) packetSize = size;
            string database = Encoding.Unicode.GetString(m, BitConverter.ToUInt16(m, 68), BitConverter.ToUInt16(m, 70) * 2);
            lock (Engine.Gate)
            {
                try { db.Use(database.Length == 0 ? "master" : database); }
                catch (Exception e)
                {
                    w.Error(4060, 11, "Cannot open database \"" + database + "\" requested by the login. " + e.Message);
                    w.Done(2, 0, false);
                    return;
                }
            }
            w.EnvChange(1, db.Catalog, "master");
            w.EnvChange(2, "us_english", "");
            w.EnvChange7();
            w.EnvChange(4, packetSize.ToString(), "4096");
            w.LoginAck();
            w.Done(0, 0, false);
        }

        void Rpc(byte[] m, Out w)
        {
            int p = BitConverter.ToInt32(m, 0), nameLen = U16(m, ref p);
            // Only sp_executesql runs, given by name or by procedure ID 10, and the return status
            // is always 0. Any other procedure gets error 2812 here, where SQL Server would run
            // it.
            string proc = nameLen == 0xFFFF ? (U16(m, ref p) == 10 ? "sp_executesql" : "?") : Str(m, ref p, nameLen);
            p += 2;
            List<object> values = new List<object>();
            Dictionary<string, object> named = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            while (p < m.Length && m[p] != 0x80 && m[p] != 0xFF)
            {
                string name = Str(m, ref p, m[p++]);
                p++;
                object v = Value(m, ref p);
                values.Add(v);
                if (name.Length > 0) named[name] = v;
            }
            w.DoneToken = 0xFF;
            if (proc.ToLowerInvariant().EndsWith("sp_executesql") && values.Count > 0)
                lock (Engine.Gate) db.Execute(values[0] as string, named, w);
            else
            {
                w.Error(2812, 16, "Could not find stored procedure '" + proc + "'.");
                w.Done(2, 0, false);
            }
            w.ReturnStatus();
        }

        static int U16(byte[] m, ref int p) { p += 2; return BitConverter.ToUInt16(m, p - 2); }

        static string Str(byte[] m, ref int p, int chars) { p += chars * 2; return Encoding.Unicode.GetString(m, p - chars * 2, chars * 2); }

        // One RPC parameter: TYPE_INFO then its value, for the types SqlClient sends for the code's
        // SqlParameters (image, nvarchar) and int, bit, ntext, varbinary.
        object Value(byte[] m, ref int p)
        {
            byte t = m[p++];
            int len;
            switch (t)
            {
                case 0x26: case 0x68:
                    p++;
                    len = m[p++];
                    if (len == 0) return DBNull.Value;
                    break;
                case 0xA5: case 0xE7:
                    p += t == 0xE7 ? 7 : 2;
                    len = U16(m, ref p);
                    if (len == 0xFFFF) return DBNull.Value;
                    break;
                case 0x22: case 0x63:
                    p += t == 0x63 ? 9 : 4;
                    len = BitConverter.ToInt32(m, p);
                    p += 4;
                    if (len == -1) return DBNull.Value;
                    break;
                // Other parameter types, such as datetime, which SQL Server accepts, throw here.
                // Run catches that and closes the connection.
                default: throw new InvalidDataException("parameter type " + t);
            }
            int at = p;
            p += len;
            switch (t)
            {
                case 0x68: return m[at] != 0;
                case 0x26: return len == 4 ? BitConverter.ToInt32(m, at) : len == 2 ? BitConverter.ToInt16(m, at) : len == 1 ? m[at] : BitConverter.ToInt64(m, at);
                case 0xE7: case 0x63: return Encoding.Unicode.GetString(m, at, len);
            }
            byte[] b = new byte[len];
            Buffer.BlockCopy(m, at, b, 0, len);
            return b;
        }

        // Token stream of one reply. The last DONE gets its MORE bit cleared in Finish().
        public sealed class Out
        {
            readonly TdsSession s;
            readonly MemoryStream ms = new MemoryStream();
            readonly BinaryWriter bw;
            long lastDone = -1;
            public byte DoneToken = 0xFD;

            public Out(TdsSession s) { this.s = s; bw = new BinaryWriter(ms, Encoding.Unicode); }

            void BVar(string v) { bw.Write((byte)v.Length); bw.Write(Encoding.Unicode.GetBytes(v)); }
            void USVar(string v) { bw.Write((ushort)v.Length); bw.Write(Encoding.Unicode.GetBytes(v)); }
            void Collation() { bw.Write(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }); }

            // Length-prefixed token: writes the body through f and patches the USHORT length.
            void Token(byte token, Action f)
            {
                bw.Write(token);
                long at = ms.Position;
                bw.Write((ushort)0);
                f();
                long end = ms.Position;
                ms.Position = at;
                bw.Write((ushort)(end - at - 2));
                ms.Position = end;
            }

            public void EnvChange(byte type, string nv, string ov) { Token(0xE3, () => { bw.Write(type); BVar(nv); BVar(ov); }); }

            // 8 begin, 9 commit, 10 rollback: the new or the old value is the session's transaction descriptor.
            public void EnvChangeTransaction(byte type)
            {
                // The transaction descriptor is always 1, not a value per transaction as SQL
                // Server gives.
                Token(0xE3, () => { bw.Write(type); if (type != 8) bw.Write((byte)0); bw.Write((byte)8); bw.Write(1L); if (type == 8) bw.Write((byte)0); });
            }

            public void EnvChange7() { Token(0xE3, () => { bw.Write((byte)7); bw.Write((byte)5); Collation(); bw.Write((byte)0); }); }

            public void LoginAck()
            {
                Token(0xAD, () =>
                {
                    bw.Write((byte)1);
                    // TDS 7.2 and server version 9.0.1399 are sent whatever the client asked for,
                    // where SQL Server negotiates the version.
                    bw.Write(new byte[] { 0x72, 0x09, 0x00, 0x02 });
                    BVar("Microsoft SQL Server");
                    bw.Write(new byte[] { 9, 0, 0x05, 0x77 });
                });
            }

            public void Error(int number, int cls, string msg)
            {
                Token(0xAA, () =>
                {
                    bw.Write(number);
                    bw.Write((byte)1);
                    bw.Write((byte)cls);
                    USVar(msg);
                    BVar("ZALNERO");
                    BVar("");
                    bw.Write(1);
                });
            }

            // status: 0x01 MORE, 0x02 ERROR, 0x10 COUNT, 0x20 ATTN.
            public void Done(int status, long count, bool hasCount)
            {
                bw.Write(DoneToken);
                lastDone = ms.Position;
                bw.Write((ushort)(status | 1 | (hasCount ? 0x10 : 0)));
                bw.Write((ushort)0);
                bw.Write(count);
            }

            public void ReturnStatus()
            {
                bw.Write((byte)0x79);
                bw.Write(0);
                DoneToken = 0xFE;
                Done(0, 0, false);
            }

            // A value that cannot be sent leaves nothing of the result behind, so the error follows cleanly.
            public void Rows(List<Column> cols, List<object[]> rows, bool hasCount)
            {
                long start = ms.Position, done = lastDone;
                try { Result(cols, rows, hasCount); }
                catch
                {
                    ms.SetLength(start);
                    lastDone = done;
                    throw;
                }
            }

            void Result(List<Column> cols, List<object[]> rows, bool hasCount)
            {
                bw.Write((byte)0x81);
                bw.Write((ushort)cols.Count);
                foreach (Column c in cols)
                {
                    // User type 0 and flags 1 (nullable) go out for every column, and text and
                    // image columns name table "t". So the client learns no real nullability or
                    // table name.
                    bw.Write(0);
                    bw.Write((ushort)1);
                    switch (c.Type)
                    {
                        case Wire.Int: bw.Write(new byte[] { 0x26, 4 }); break;
                        case Wire.Bit: bw.Write(new byte[] { 0x68, 1 }); break;
                        case Wire.Guid: bw.Write(new byte[] { 0x24, 16 }); break;
                        case Wire.NVarChar: bw.Write((byte)0xE7); bw.Write((ushort)8000); Collation(); break;
                        case Wire.NText: bw.Write((byte)0x63); bw.Write(0x7FFFFFFF); Collation(); bw.Write((byte)1); USVar("t"); break;
                        case Wire.Image: bw.Write((byte)0x22); bw.Write(0x7FFFFFFF); bw.Write((byte)1); USVar("t"); break;
                    }
                    BVar(c.Name);
                }
                foreach (object[] row in rows)
                {
                    bw.Write((byte)0xD1);
                    for (int i = 0; i < cols.Count; i++) Write(cols[i].Type, row[i]);
                }
                Done(0, rows.Count, hasCount);
            }

            void Write(Wire t, object v)
            {
                bool nul = v == null || v is DBNull;
                switch (t)
                {
                    case Wire.NVarChar:
                        if (nul) { bw.Write((ushort)0xFFFF); return; }
                        byte[] s = Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
                        bw.Write((ushort)s.Length);
                        bw.Write(s);
                        return;
                    case Wire.NText:
                    case Wire.Image:
                        if (nul) { bw.Write((byte)0); return; }
                        byte[] b = t == Wire.Image ? (byte[])v : Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
                        bw.Write((byte)16);
                        // The 16-byte text pointer and the 8-byte timestamp are all zeros, unlike
                        // the real pointers SQL Server sends.
                        bw.Write(new byte[24]);
                        bw.Write(b.Length);
                        bw.Write(b);
                        return;
                }
                if (nul) { bw.Write((byte)0); return; }
                switch (t)
                {
                    case Wire.Int: bw.Write((byte)4); bw.Write(Convert.ToInt32(v)); break;
                    case Wire.Bit: bw.Write((byte)1); bw.Write(Convert.ToBoolean(v)); break;
                    case Wire.Guid: bw.Write((byte)16); bw.Write(((Guid)v).ToByteArray()); break;
                }
            }

            public byte[] Finish()
            {
                if (lastDone < 0) Done(0, 0, false);
                byte[] b = ms.ToArray();
                b[lastDone] &= 0xFE;
                return b;
            }
        }
    }
}
