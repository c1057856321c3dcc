/*
 * Checks both ways patients are searched. FindPatients builds an OData query URI. Its filter
 * compares the number fields exactly only when the text parses as a number, and matches the text
 * fields by prefix. The URI then orders, pages and asks for the total count. GetCondition builds a
 * condition for each field as an expression tree that LINQ applies to patients in memory.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Xunit;
using ZALNERO.Atlas.Adapter.DataService;
using ZALNERO.Database.AtlasDatabase;
using ZALNERO.Database.AtlasDatabase.Query;
using Patient = ZALNERO.Atlas.Adapter.DataService.Patient;

namespace Atlas.Tests
{
    public class DatabaseQueryTests
    {
        /// <summary>
        /// The service root is never contacted. The URI is unescaped so the filter can be compared
        /// as plain text.
        /// </summary>
        static string FindUri(string text, int start, int count, string orderBy)
        {
            var entities = new Entities(new Uri("http://localhost/Atlas.svc"));
            return Uri.UnescapeDataString(AtlasDatabase.FindPatients(entities, text, start, count, orderBy).ToString());
        }

        [Fact]
        public void FindFiltersNumbersExactlyAndTextByPrefixThenPagesWithTotal()
        {
            // With "42", Id and CountryId get "eq 42", and each text field gets a null check plus
            // an indexof at position 0.
            var uri = FindUri("42", 10, 5, "LastName");
            Assert.StartsWith("http://localhost/Atlas.svc/Patient()?$filter=", uri);
            Assert.Contains("(Id eq 42) or ((FirstName ne null) and (indexof(FirstName,'42') eq 0))", uri);
            Assert.Contains(" or (CountryId eq 42)", uri);
            Assert.EndsWith("&$orderby=LastName&$skip=10&$top=5&$inlinecount=allpages", uri);

            // Text that is no number leaves the number fields out of the filter.
            uri = FindUri("Sm", 0, 1, "Id");
            Assert.DoesNotContain(" eq Sm", uri);
            Assert.DoesNotContain("Id eq", uri);
            Assert.Contains("((LastName ne null) and (indexof(LastName,'Sm') eq 0))", uri);
            Assert.EndsWith("&$orderby=Id&$skip=0&$top=1&$inlinecount=allpages", uri);
        }

        [Fact]
        public void TheConditionOfEveryFieldFiltersPatientsInMemory()
        {
            // Starting from null, each call folds the condition for one more property into the
            // expression built so far.
            Expression condition = null;
            foreach (var property in typeof(Patient).GetProperties())
                condition = condition.GetCondition<Patient>(property.Name, "Sm");

            var patients = new[] { new Patient { Id = 1, LastName = "Smith" }, new Patient { Id = 2, LastName = "Asmus" } }.AsQueryable();
            // Smith starts with "Sm". Asmus holds "sm" only inside the word and in another case,
            // so only Id 1 passes.
            Assert.Equal(new[] { 1 }, patients.Where(condition).Select(p => p.Id).ToArray());
        }
    }
}
