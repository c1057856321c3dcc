/*
 * Saves a new examiner against a local HTTP listener that plays the host's data service.
 * Reflection sets AtlasDatabase's static Adapter, Permissions and Log, so every right is granted
 * and log calls do nothing. The listener answers any request that is not a POST, and the first
 * POST, with status 500. A later POST gets 201, a Location header and an Atom entry whose Id is 7.
 * The test checks that a failed save leaves the examiner unsaved, and that saving again posts once
 * more and takes its id from the reply.
 */
using System;
using System.Net;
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
            int posts = 0;
            string root = CompressionTests.FreeRoot();
            // The first insert fails on the host; the next one stores the examiner as Examiner(7).
            HttpListener service = CompressionTests.Serve(root, context =>
            {
                // Because || short-circuits, posts counts only POSTs, so the first POST is the one
                // that fails.
                if (context.Request.HttpMethod != "POST" || ++posts == 1)
                    context.Response.StatusCode = 500;
                else
                {
                    context.Response.StatusCode = 201;
                    context.Response.AddHeader("Location", root + "Examiner(7)");
                    CompressionTests.Entry(context, root, "Examiner(7)", "<d:Id m:type=\"Edm.Int32\">7</d:Id>", "1.0;");
                }
            });

            using (service)
            {
                typeof(AtlasDatabase).GetProperty("Adapter").SetValue(null, new CompressionTests.Host { Entities = new DataService.Entities(new Uri(root)) });
                typeof(AtlasDatabase).GetProperty("Permissions").SetValue(null, new AllRights());
                typeof(AtlasDatabase).GetProperty("Log").SetValue(null, new NoLog());

                Examiner examiner = new Examiner { Name = "Eva Ek" };
                Assert.Null(examiner.Clinic);

                // The 500 reply comes back out of Save as an exception.
                Assert.ThrowsAny<Exception>(() => examiner.Save());
                Assert.False(examiner.IsSaved);
                examiner.Save();
                Assert.True(examiner.IsSaved);
                // Two POSTs, the failed one and the retry, show that the retry inserted the
                // examiner again rather than treating it as saved.
                Assert.Equal(2, posts);
                // The id is read from the entry the host returned with its 201.
                Assert.Equal(7, examiner.Id);
            }
        }
    }
}
