// SqlServerStub: a stand-in for SQL Server for runs and tests here, NOT part of the product.
// The product talks to a SQL Server named instance (<machine>\ZALNERO, catalog MIA) through
// System.Data.SqlClient; SQL Server cannot be had on these machines. This program listens on
// 127.0.0.1 (with the browser also on the machine's own addresses), speaks the part of TDS 7.2
// that Mono's managed SqlClient uses (prelogin without encryption, login, SQL batch, RPC
// sp_executesql, results, errors) and answers the SQL Server Browser request (UDP 1434) for the
// instance. The work is done by SQLite (Mono.Data.Sqlite): one SQLite file per catalog in the data
// folder, created from the schema script when missing. The T-SQL constructs the code sends are
// rewritten to SQLite (TSql.cs); BACKUP/RESTORE DATABASE, backup devices and SINGLE_USER/MULTI_USER
// work on the SQLite files (Engine.cs). Logins are not checked.
//
// Usage: mono SqlServerStub.exe [--port N] [--data DIR] [--schema FILE] [--no-browser]
//   Port 0 (the default) picks a free port. The first line written to stdout is "port <N>".
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStub
{
    static class Program
    {
        static int Main(string[] args)
        {
            string port = "0";
            Engine.DataDir = "sqlstub-data";
            bool browser = true;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--port": port = args[++i]; break;
                    case "--data": Engine.DataDir = args[++i]; break;
                    case "--schema": Engine.SchemaPath = args[++i]; break;
                    case "--no-browser": browser = false; break;
                    default: Console.Error.WriteLine("unknown argument " + args[i]); return 2;
                }
            }
            System.IO.Directory.CreateDirectory(Engine.DataDir);

            // With the browser, <machine>\ZALNERO must reach the stub: Mono resolves the machine name to
            // the machine's own interface addresses, so those are listened on as well as 127.0.0.1.
            List<IPAddress> addresses = new List<IPAddress> { IPAddress.Loopback };
            if (browser)
                foreach (IPAddress a in Dns.GetHostAddresses(Environment.MachineName))
                    if (a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a)) addresses.Add(a);
            int actual = int.Parse(port);
            foreach (IPAddress a in addresses)
            {
                TcpListener listener = new TcpListener(a, actual);
                try { listener.Start(); }
                catch (SocketException e) { Console.Error.WriteLine("not listening on " + a + ": " + e.Message); continue; }
                actual = ((IPEndPoint)listener.LocalEndpoint).Port;
                Background(() =>
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        Background(() => new TdsSession(client).Run());
                    }
                });
            }
            Console.WriteLine("port " + actual);
            Console.Out.Flush();
            if (browser) StartBrowser("ZALNERO", actual);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        static void Background(ThreadStart f)
        {
            Thread t = new Thread(f);
            t.IsBackground = true;
            t.Start();
        }

        // SQL Server Resolution Protocol: CLNT_UCAST_INST (0x04) + instance name, CLNT_BCAST_EX (0x02)
        // and CLNT_UCAST_EX (0x03) are answered with SVR_RESP (0x05, length, instance description).
        static void StartBrowser(string instance, int port)
        {
            UdpClient udp;
            try { udp = new UdpClient(new IPEndPoint(IPAddress.Any, 1434)); }
            catch (SocketException e) { Console.Error.WriteLine("browser not started (UDP 1434: " + e.Message + ")"); return; }
            string text = "ServerName;" + Environment.MachineName + ";InstanceName;" + instance +
                ";IsClustered;No;Version;9.00.1399.06;tcp;" + port + ";;";
            Background(() =>
            {
                while (true)
                {
                    try
                    {
                        IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                        byte[] req = udp.Receive(ref from);
                        if (req.Length == 0) continue;
                        if (req[0] == 4)
                        {
                            string name = Encoding.ASCII.GetString(req, 1, req.Length - 1).TrimEnd('\0');
                            if (string.Compare(name, instance, StringComparison.OrdinalIgnoreCase) != 0) continue;
                        }
                        else if (req[0] != 2 && req[0] != 3) continue;
                        byte[] body = Encoding.ASCII.GetBytes(text);
                        byte[] resp = new byte[body.Length + 3];
                        resp[0] = 5;
                        resp[1] = (byte)body.Length;
                        resp[2] = (byte)(body.Length >> 8);
                        Buffer.BlockCopy(body, 0, resp, 3, body.Length);
                        udp.Send(resp, resp.Length, from);
                    }
                    catch (Exception e) { Console.Error.WriteLine("browser: " + e.Message); }
                }
            });
        }
    }
}
