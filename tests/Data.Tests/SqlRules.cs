/*
 * Each test saves rows with SaveNew on its own connection to the shared SqlServerStub, then reads
 * them back through List or Load. Ids are compared through DataJobs.Ids. Because the stub is
 * shared by every test, searches use last names that no other test saves.
 */
using System.Data.SqlClient;
using Xunit;
using ZenveNo.WELBEVIO;

// The rules the data jobs rest on: SqlHelper's search clauses and escaping, TOP with MaxRecords,
// dates kept as yyyyMMddHHmmss text.
public class SqlRules : IClassFixture<SqlServerStub>
{
    readonly SqlServerStub db;

    public SqlRules(SqlServerStub db) { this.db = db; }

    [Fact]
    public void SearchFieldsMatchByPrefixOrAllWordsAndEscapeQuotes()
    {
        using (SqlConnection cn = db.Open())
        {
            Person both = new Person { Connection = cn, LastName = "Quist", Remarks = "hearing aid, left ear" };
            both.SaveNew();
            Person one = new Person { Connection = cn, LastName = "Quist", Remarks = "left only" };
            one.SaveNew();

            // Remarks matches only when every word appears, in any order: "left aid" finds
            // "hearing aid, left ear" but not "left only", which lacks "aid".
            Assert.Equal(new[] { both.Id }, DataJobs.Ids(new Person { Connection = cn, Remarks = "left aid" }.List()));
            // "qui" matches "Quist" as a case-insensitive prefix; the Remarks text "null" filters
            // nothing here, so both rows return in save order.
            Assert.Equal(new[] { both.Id, one.Id }, DataJobs.Ids(new Person { Connection = cn, LastName = "qui", Remarks = "null" }.List()));
            // "uist" lies inside the name but not at its start, so nothing matches.
            Assert.Empty(DataJobs.Ids(new Person { Connection = cn, LastName = "uist" }.List()));
            // Once the quotes are escaped, this is a literal name that no row has.
            Assert.Empty(DataJobs.Ids(new Person { Connection = cn, LastName = "x' OR 'a'='a" }.List()));
        }
    }

    [Fact]
    public void ExactSearchComparesTheWholeText()
    {
        using (SqlConnection cn = db.Open())
        {
            Hardware hardware = new Hardware { Connection = cn, InstrumentName = "Eclipse EP25", IsVisible = true };
            hardware.SaveNew();

            Hardware found = new Hardware { Connection = cn, InstrumentName = "Eclipse EP25" };
            found.Load();
            Assert.Equal(hardware.Id, found.Id);
        }
    }

    [Fact]
    public void MaxRecordsLimitsTheClientList()
    {
        using (SqlConnection cn = db.Open())
        {
            for (int i = 0; i < 3; i++) new Client { Connection = cn, LastName = "Topp" }.SaveNew();

            // With MaxRecords left unset, the next line gets all three rows.
            Assert.Equal(2, DataJobs.Ids(new Client { Connection = cn, LastName = "Topp", MaxRecords = 2 }.List()).Length);
            Assert.Equal(3, DataJobs.Ids(new Client { Connection = cn, LastName = "Topp" }.List()).Length);
        }
    }

    [Fact]
    public void DatesAreStoredAsTextAndReadBackAndSearchedByDay()
    {
        using (SqlConnection cn = db.Open())
        {
            Person person = new Person { Connection = cn, LastName = "Datum", BirthDate = "12/24/1975 13:45:10" };
            person.SaveNew();

            // 12/24/1975 13:45:10 is stored as the digits 1975 12 24 13 45 10.
            Assert.Equal("19751224134510", new SqlCommand("SELECT fld_birthdate FROM t_person WHERE fld_id = " + person.Id, cn).ExecuteScalar());
            Person loaded = new Person { Connection = cn, Id = person.Id };
            loaded.Load();
            Assert.Equal("12/24/1975 13:45:10", loaded.BirthDate);
            // An UpdateDate that was never set reads back as the minimum date.
            Assert.Equal("01/01/0001 00:00:00", loaded.UpdateDate);
            // A midnight search date finds the 13:45 row, so dates are matched by day.
            Assert.Equal(new[] { person.Id }, DataJobs.Ids(new Person { Connection = cn, LastName = "Datum", BirthDate = "12/24/1975 00:00:00" }.List()));
        }
    }
}
