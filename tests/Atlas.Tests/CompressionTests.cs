using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;
using ZALNERO.Atlas.Adapter;
using ZALNERO.Atlas.Interface;
using ZALNERO.Database.AtlasDatabase;
using DataService = ZALNERO.Atlas.Adapter.DataService;

namespace Atlas.Tests
{
    // The tests that set AtlasDatabase's host share one collection, so they do not run at the same time.
    [Collection("AtlasDatabase")]
    public class CompressionTests
    {
        // The host's connection as AtlasDatabase holds it; only its data service is used here.
        internal class Host : IAtlasAdapter
        {
            public event EventHandler<IHaveChanged> DataChanged { add { } remove { } }
            public DataService.Entities Entities { get; set; }
            public ConnectionError ConnectionError { get { return ConnectionError.None; } }
            public DataService.Examiner CurrentExaminer { get { return null; } }
            public IApplicationServer Service { get { return null; } }
            public IApplication Application { get { return null; } }
            public void Disconnect() { }
        }

        // The root of a data service on a free loopback port.
        internal static string FreeRoot()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string root = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/Atlas.svc/";
            free.Stop();
            return root;
        }

        // A data service of the host at root: each request is given to answer, then closed.
        internal static HttpListener Serve(string root, Action<HttpListenerContext> answer)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(root);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); } catch (HttpListenerException) { return; } catch (ObjectDisposedException) { return; }
                    answer(context);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        // Writes the Atom entry of the entity at root + key with the given properties, as the host's data service does.
        internal static void Entry(HttpListenerContext context, string root, string key, string properties, string version)
        {
            byte[] body = Encoding.UTF8.GetBytes("<entry xmlns=\"http://www.w3.org/2005/Atom\" xmlns:d=\"http://schemas.microsoft.com/ado/2007/08/dataservices\" xmlns:m=\"http://schemas.microsoft.com/ado/2007/08/dataservices/metadata\">"
                + "<id>" + root + key + "</id><title/><updated>2024-05-01T10:00:00Z</updated><author><name/></author>"
                + "<content type=\"application/xml\"><m:properties>" + properties + "</m:properties></content></entry>");
            context.Response.ContentType = "application/atom+xml;charset=utf-8";
            context.Response.AddHeader("DataServiceVersion", version);
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        [Fact]
        public void TestDataIsStoredCompressedAndReadBackWhole()
        {
            byte[] raw = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("<test ear=\"left\">0.5;1.25;</test>", 200)));

            // A session that compresses its tests hands the flag on; the data is stored compressed.
            Test written = new Test();
            written["IsCompressed"] = true;
            written.Data = raw;
            byte[] compressed = written.GetTest.TestData;
            Assert.True(compressed.Length < raw.Length / 4);
            Assert.Equal(raw, written.Data);

            // The lookup of a test by its key answers with that test's stored TestData.
            string root = FreeRoot();
            using (HttpListener service = Serve(root, context =>
            {
                int id = int.Parse(Regex.Match(context.Request.Url.AbsolutePath, @"\((\d+)\)").Groups[1].Value);
                Entry(context, root, "Test(" + id + ")", "<d:TestData m:type=\"Edm.Binary\">" + Convert.ToBase64String(id == 1 ? compressed : raw) + "</d:TestData>", "2.0;");
            }))
            {
                typeof(AtlasDatabase).GetProperty("Adapter").SetValue(null, new Host { Entities = new DataService.Entities(new Uri(root)) });

                // A saved test reads its data once from the host: compressed data comes back whole and
                // marks the test compressed; data stored without the header comes back as it is.
                Test read = new Test(new DataService.Test { Id = 1 });
                Assert.Equal(raw, read.Data);
                Assert.True((bool)read["IsCompressed"]);
                Test plain = new Test(new DataService.Test { Id = 2 });
                Assert.Equal(raw, plain.Data);
                Assert.False((bool)plain["IsCompressed"]);

                // Renaming a read test before its first Data read still reads the stored data.
                Test renamed = new Test(new DataService.Test { Id = 1 });
                renamed.Name = "Renamed";
                Assert.Equal(raw, renamed.Data);
            }
        }
    }
}
