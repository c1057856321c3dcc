using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;
using ZALNERO.Atlas.Interface;
using ZALNERO.Database.AtlasDatabase;
using DataService = ZALNERO.Atlas.Adapter.DataService;

namespace Atlas.Tests
{
    [Collection("AtlasDatabase")]
    public class ExaminerTests
    {
        class AllRights : IPermissions
        {
            public Crud GetPermission(PermissionObject obj) { return Crud.Create | Crud.Read | Crud.Update | Crud.Delete; }
            public bool HasRead(PermissionObject obj) { return true; }
            public bool HasCreate(PermissionObject obj) { return true; }
            public bool HasUpdate(PermissionObject obj) { return true; }
            public bool HasDelete(PermissionObject obj) { return true; }
            public bool HasCurrentUserPermissionGroup() { return true; }
        }

        class NoLog : IDbLog
        {
            public void Info(Crud operation, PermissionObject referenceObject, string message, params object[] args) { }
            public void Info(Crud operation, PermissionObject referenceObject, int objectId, string message, params object[] args) { }
        }

        [Fact]
        public void ANewExaminerHasNoClinicAndIsInsertedWhenSavedAgainAfterAFailure()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string root = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/Atlas.svc/";
            free.Stop();
            int posts = 0;
            HttpListener service = new HttpListener();
            service.Prefixes.Add(root);
            service.Start();
            // The first insert fails on the host; the next one stores the examiner as Examiner(7).
            new Thread(() =>
            {
                while (service.IsListening)
                {
                    HttpListenerContext context;
                    try { context = service.GetContext(); } catch (HttpListenerException) { return; } catch (ObjectDisposedException) { return; }
                    if (context.Request.HttpMethod != "POST" || ++posts == 1)
                        context.Response.StatusCode = 500;
                    else
                    {
                        byte[] body = Encoding.UTF8.GetBytes("<entry xmlns=\"http://www.w3.org/2005/Atom\" xmlns:d=\"http://schemas.microsoft.com/ado/2007/08/dataservices\" xmlns:m=\"http://schemas.microsoft.com/ado/2007/08/dataservices/metadata\">"
                            + "<id>" + root + "Examiner(7)</id><title/><updated>2024-05-01T10:00:00Z</updated><author><name/></author>"
                            + "<content type=\"application/xml\"><m:properties><d:Id m:type=\"Edm.Int32\">7</d:Id></m:properties></content></entry>");
                        context.Response.StatusCode = 201;
                        context.Response.ContentType = "application/atom+xml;charset=utf-8";
                        context.Response.AddHeader("DataServiceVersion", "1.0;");
                        context.Response.AddHeader("Location", root + "Examiner(7)");
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();

            using (service)
            {
                typeof(AtlasDatabase).GetProperty("Adapter").SetValue(null, new CompressionTests.Host { Entities = new DataService.Entities(new Uri(root)) });
                typeof(AtlasDatabase).GetProperty("Permissions").SetValue(null, new AllRights());
                typeof(AtlasDatabase).GetProperty("Log").SetValue(null, new NoLog());

                Examiner examiner = new Examiner { Name = "Eva Ek" };
                Assert.Null(examiner.Clinic);

                Assert.ThrowsAny<Exception>(() => examiner.Save());
                Assert.False(examiner.IsSaved);
                examiner.Save();
                Assert.True(examiner.IsSaved);
                Assert.Equal(2, posts);
                Assert.Equal(7, examiner.Id);
            }
        }
    }
}
